/*
 * Keeps a list of UserData, with userIndex choosing the current one. Every accessor goes through
 * GetCurrentUserData, so one of the two loaders must run first. Gem and slot counts are stored as
 * text and go through int.Parse and ToString on each change. Storage, gift and achievement updates
 * merge by id: a changed entry replaces the one with the same id or is appended. Gift merges also
 * re-sort the box, and the Plutus methods reach ItemPackManager through the parent object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// Holds the signed-in account (from the login result in SERVER mode, from the Resource_User table
/// in CLIENT mode) and applies the gem, storage, gift and achievement changes the services report.
/// </summary>
public class UserDataManager : MonoBehaviour
{
	public List<UserData> _list = new List<UserData>();
	/// <summary>
	/// Index into _list of the current account; both loaders reset it to 0.
	/// </summary>
	public int userIndex;

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		// GetElementsByTagName finds USER elements at any depth. New users are appended to
		// whatever _list already holds, so userIndex 0 may then point at an older entry.
		foreach (XmlNode _element in _xmlDocument.GetElementsByTagName("USER"))
		{
			UserData userData = new UserData();
			userData._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			userData._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			// The display id name starts equal to NAME until SetUserIDName changes it.
			userData._userIDName = userData._name;
			userData._status = GameDataUtility.getAttributeFromXmlNode(_element, "STATUS", string.Empty);
			userData._maxCharacterSlot = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_CHARACTER_SLOT", "0");
			userData._maxStorageSlot = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_STORAGE_SLOT", "0");
			userData._maxEnergy = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_ENERGY", "0");
			userData._lastUpdateEnergy = GameDataUtility.getAttributeFromXmlNode(_element, "LAST_UPDATE_ENERGY", string.Empty);
			userData._gem = GameDataUtility.getAttributeFromXmlNode(_element, "GEM", "0");
			_list.Add(userData);
		}
		userIndex = 0;
		yield return null;
	}

	/// <summary>
	/// A login replaces whatever account was held before.
	/// </summary>
	public void createAndAddToListWithLoginData(LoginResultData loginData, bool isReview)
	{
		UserData userData = new UserData();
		userData._id = loginData.getUserId().ToString();
		userData._name = loginData.getUsername();
		userData._userIDName = loginData.getUsername();
		userData._gem = loginData.getGem().ToString();
		userData._socialType = loginData.getSocialType();
		userData._maxStorageSlot = loginData.getMaxStorageSlot().ToString();
		userData._maxCharacterSlot = loginData.getMaxCharacterSlot().ToString();
		userData._serverTime = loginData.getServerTime();
		userData._isReview = isReview;
		if (loginData.getAchievementList() != null)
		{
			foreach (object achievement in loginData.getAchievementList())
			{
				// Each element must be a Quest; any other object throws InvalidCastException here,
				// before the held account is cleared.
				userData._achievementList.Add((com.pelroFen.chaosSphere.common.networkObject.Quest)achievement);
			}
		}
		// The old account is dropped only after the new one is fully built.
		ClearUserdataList();
		_list.Add(userData);
		userIndex = 0;
	}

	public void ClearUserdataList()
	{
		_list.Clear();
		userIndex = 0;
	}

	public UserData GetCurrentUserData()
	{
		// Throws ArgumentOutOfRangeException when _list is empty or userIndex is past its end.
		return _list[userIndex];
	}

	public void SetUserIDName(string userIDName)
	{
		GetCurrentUserData()._userIDName = userIDName;
	}

	#region Gem
	public void editGemAmount(int gem)
	{
		GetCurrentUserData()._gem = gem.ToString();
	}

	public void AddGem(int gem)
	{
		// Example: _gem is "120", so AddGem(30) stores "150". A _gem that is not an integer makes
		// int.Parse throw.
		editGemAmount(int.Parse(GetCurrentUserData()._gem) + gem);
	}

	public bool CanMinusGem(int gem)
	{
		return int.Parse(GetCurrentUserData()._gem) >= gem;
	}

	public void MinusGem(int gem)
	{
		// No floor is applied, so callers check CanMinusGem first; MinusGem(50) on "30" stores
		// "-20".
		editGemAmount(int.Parse(GetCurrentUserData()._gem) - gem);
	}
	#endregion

	public void editMaxCharacterSlot(int maxCharacterSlot)
	{
		GetCurrentUserData()._maxCharacterSlot = maxCharacterSlot.ToString();
	}

	#region Storage
	public void editStorageMaxSlot(int maxStorageSlot)
	{
		GetCurrentUserData()._maxStorageSlot = maxStorageSlot.ToString();
	}

	public int GetNumberItemInStorage()
	{
		return GetCurrentUserData()._storageList.Count;
	}

	public bool CheckAvailableStorageSlot()
	{
		// With 20 stored items and _maxStorageSlot "20", this is false.
		return GetNumberItemInStorage() < int.Parse(GetCurrentUserData()._maxStorageSlot);
	}

	/// <summary>
	/// The lowest storage id from 1 up that no stored item uses.
	/// </summary>
	public long FindEmptySlotId()
	{
		long slotId = 1;
		// Example: stored ids 1, 2 and 4 give 3; an empty storage gives 1.
		while (GetCurrentUserData()._storageList.Exists(x => x.getStorageId() == slotId))
		{
			slotId++;
		}
		return slotId;
	}

	public Storage Get_EquipsphereStorageItemofCurrentUser(string storageId)
	{
		// Matching uses the id's text, so "07" does not find id 7.
		return GetCurrentUserData()._storageList.Find(x => x.getStorageId().ToString() == storageId);
	}

	/// <summary>
	/// Each changed storage slot replaces the slot of the same id; an amount of 0 empties it.
	/// </summary>
	public void editUserStorageWithChangedStorageList(List<Storage> changedStorageList)
	{
		List<Storage> storageList = GetCurrentUserData()._storageList;
		foreach (Storage changed in changedStorageList)
		{
			// Example: changed slot 5 with amount 0 removes slot 5, or does nothing if slot 5 is
			// absent; amount 3 replaces slot 5 or appends it.
			int index = storageList.FindIndex(x => x.getStorageId() == changed.getStorageId());
			if (changed.getAmount() <= 0)
			{
				if (index >= 0)
				{
					storageList.RemoveAt(index);
				}
			}
			else if (index >= 0)
			{
				storageList[index] = changed;
			}
			else
			{
				storageList.Add(changed);
			}
		}
	}
	#endregion

	#region Gift
	/// <summary>
	/// Changed gifts replace the gifts of the same id or join the box.
	/// </summary>
	public void editUserGiftWithChangedGiftList(IList changedGiftList)
	{
		if (changedGiftList == null)
		{
			return;
		}
		List<Gift> giftList = GetCurrentUserData()._giftList;
		// foreach casts each element to Gift, so a list holding any other type throws.
		foreach (Gift changed in changedGiftList)
		{
			int index = giftList.FindIndex(x => x.getGiftId() == changed.getGiftId());
			if (index >= 0)
			{
				giftList[index] = changed;
			}
			else
			{
				giftList.Add(changed);
			}
		}
		// The sort runs only after a non-null list is merged; the early return above leaves the
		// order as it was.
		SortGiftbox();
	}

	public void removeUserGiftWithChangedGiftList(List<Gift> changedGiftList)
	{
		foreach (Gift changed in changedGiftList)
		{
			// Removes every gift with that id; removal keeps the remaining order, so the box stays
			// sorted.
			GetCurrentUserData()._giftList.RemoveAll(x => x.getGiftId() == changed.getGiftId());
		}
	}

	/// <summary>
	/// Gifts that expire first come first; gifts without an expiry date go last, newest id first.
	/// </summary>
	public void SortGiftbox()
	{
		GetCurrentUserData()._giftList.Sort((a, b) => {
			bool aNoExpiry = string.IsNullOrEmpty(a.getExpiryDate());
			bool bNoExpiry = string.IsNullOrEmpty(b.getExpiryDate());
			if (aNoExpiry != bNoExpiry)
			{
				// Example: a has no expiry and b has one, so this returns 1 and a goes after b.
				return aNoExpiry ? 1 : -1;
			}
			// Expiry dates compare as text, so the order follows time only when every date is
			// written at fixed width with the most significant part first. Example: on equal
			// dates, gift id 12 comes before gift id 8.
			int byDate = string.CompareOrdinal(a.getExpiryDate(), b.getExpiryDate());
			return byDate != 0 ? byDate : b.getGiftId().CompareTo(a.getGiftId());
		});
	}
	#endregion

	#region Plutus
	public void SetPlutusDay(int plutusDay)
	{
		GetCurrentUserData().plutusDay = plutusDay;
	}

	public void SetPlustusItemPackId(int itemPackId)
	{
		GetCurrentUserData().plutusItemPackId = itemPackId;
	}

	/// <summary>
	/// Buying the Plutus pack starts its daily rewards: the day count becomes the number of days
	/// in the pack, and the answer tells the shop to announce it.
	/// </summary>
	public bool SetPlutusDayWithItemPackId(int itemPackId)
	{
		// Only the pack stored by SetPlustusItemPackId starts the daily rewards; any other id
		// leaves plutusDay unchanged.
		if (itemPackId != GetCurrentUserData().plutusItemPackId)
		{
			return false;
		}
		ItemPackManager itemPack_manager = transform.parent.GetComponentInChildren<ItemPackManager>();
		ItemPack itemPack = itemPack_manager._list.Find(x => x._id == itemPackId.ToString());
		if (itemPack == null)
		{
			return false;
		}
		// Example: a pack with 30 entries in _itemInPackList sets plutusDay to 30.
		GetCurrentUserData().plutusDay = itemPack._itemInPackList.Count;
		return true;
	}
	#endregion

	#region Achievement
	public void editPlayerCharacterAchievementWithAchievementList(List<com.pelroFen.chaosSphere.common.networkObject.Quest> achievementList)
	{
		// The passed list itself is stored, not a copy, so later edits through
		// editPlayerCharacterAchievementWithAchievement change the caller's list too.
		GetCurrentUserData()._achievementList = achievementList;
	}

	public void editPlayerCharacterAchievementWithAchievement(com.pelroFen.chaosSphere.common.networkObject.Quest achievement)
	{
		List<com.pelroFen.chaosSphere.common.networkObject.Quest> achievementList = GetCurrentUserData()._achievementList;
		// Matched by quest id: an existing entry is replaced in place, and a new one is appended
		// at the end.
		int index = achievementList.FindIndex(x => x.getQuestId() == achievement.getQuestId());
		if (index >= 0)
		{
			achievementList[index] = achievement;
		}
		else
		{
			achievementList.Add(achievement);
		}
	}
	#endregion
}
