/*
 * Plain holder for one account's values, filled by UserDataManager from a USER row or a login
 * result. Numeric values are kept as text and start at "0", so UserDataManager's int.Parse calls
 * work on a fresh object. The lists start empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// The signed-in account: gems, storage, gifts and achievements shared by all its characters.
/// </summary>
public class UserData
{
	public string _id = string.Empty;
	public string _name = string.Empty;
	public string _userIDName = string.Empty;
	public string _status = string.Empty;
	public string _gem = "0";
	public string _maxCharacterSlot = "0";
	public string _maxStorageSlot = "0";
	public string _maxEnergy = "0";
	public string _lastUpdateEnergy = string.Empty;
	public string _socialType = string.Empty;
	public string _serverTime = string.Empty;
	public bool _isReview;
	public List<Storage> _storageList = new List<Storage>();
	public List<Gift> _giftList = new List<Gift>();
	public List<com.pelroFen.chaosSphere.common.networkObject.Quest> _achievementList = new List<com.pelroFen.chaosSphere.common.networkObject.Quest>();
	public bool resetGiftbox;
	public int plutusDay;
	public int plutusItemPackId;
	public Sprite FBProfileSprite;
}
