/*
 * Keeps every character as its own GameObject under this manager, with stats held as text in
 * Status components on child objects. Table readers parse XML rows into new characters, while the
 * edit methods copy the server's network objects into existing ones. Most edits act on
 * GetCurrentPlayerCharacter, so characterIndex must point into _playerList before they are called.
 * The table managers it reads (skills, talents, items, inventory, status effects, conditions,
 * crafts) are found as siblings through Manager<T>. baseStatusList holds the table base status of
 * characters read with a STATUS row, and CalculateStatusWithEquipment rebuilds the current status
 * from it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Xml;
using com.pelroFen.chaosSphere.common.networkObject;
using NetworkQuest = com.pelroFen.chaosSphere.common.networkObject.Quest;

/// <summary>
/// The central store of characters: the player's characters (the current one at characterIndex),
/// the legend hero of the tutorial battle, friends being visited, PvP enemies and the monsters of
/// the Resource_Monster table. Characters are built from the content tables (CLIENT mode) or from
/// the server's network objects (SERVER mode), and every change the services report is applied
/// here. Numbers are kept as text, as Character holds them.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	public List<PlayerCharacter> _playerList = new List<PlayerCharacter>();
	/// <summary>
	/// The first entry is the hero read from the legend table. A second entry exists only while a
	/// player character waits out the tutorial battle.
	/// </summary>
	public List<PlayerCharacter> legendList = new List<PlayerCharacter>();
	public List<PlayerCharacter> friendList = new List<PlayerCharacter>();
	public List<PlayerCharacter> _pvpEnemyList = new List<PlayerCharacter>();
	/// <summary>
	/// Grows each time the monster table is read; nothing in this class clears it.
	/// </summary>
	public List<MonsterCharacter> _monsterList = new List<MonsterCharacter>();
	/// <summary>
	/// Index into _playerList read by GetCurrentPlayerCharacter; the legend swap also writes into
	/// _playerList at this index.
	/// </summary>
	public int characterIndex;

	/// <summary>
	/// Base status of each table-built player character, before equipment and talents.
	/// </summary>
	private Dictionary<PlayerCharacter, Status> baseStatusList = new Dictionary<PlayerCharacter, Status>();

	/// <summary>
	/// The table managers are siblings under Game_System_Manager.
	/// </summary>
	private T Manager<T>() where T : Component
	{
		// GetComponentInChildren searches the parent object and all its descendants and returns
		// the first match. Without includeInactive it skips inactive objects, so this works once
		// Game_System_Manager is active. With one manager of each type under that object, the
		// first match is the only one.
		return transform.parent.GetComponentInChildren<T>();
	}

	#region Create
	/// <summary>
	/// Built once: the public string fields of Status, which NewStatus copies one by one. Fields of
	/// any other type are never copied.
	/// </summary>
	private static readonly FieldInfo[] STATUS_FIELDS = System.Array.FindAll(typeof(Status).GetFields(), x => x.FieldType == typeof(string));

	/// <summary>
	/// A status of its own object (cloning a component clones its whole object), every stat "0"
	/// unless copied from source.
	/// </summary>
	private Status NewStatus(Transform parent, Status source)
	{
		// Example: a source with _hp "120" and an empty _def gives a new status with _hp "120" and
		// _def "0"; with no source, every field is "0".
		GameObject statusObject = new GameObject("Status");
		statusObject.transform.parent = parent;
		Status status = statusObject.AddComponent<Status>();
		foreach (FieldInfo field in STATUS_FIELDS)
		{
			string value = source == null ? null : (string)field.GetValue(source);
			field.SetValue(status, string.IsNullOrEmpty(value) ? "0" : value);
		}
		return status;
	}

	private Status NewStatusWithXmlNode(Transform parent, XmlNode statusNode)
	{
		// StatusManager parses the node into a Status of its own. The copy under parent turns
		// empty values into "0", and the parsed object is destroyed (Unity does so at the end of
		// the frame), leaving only the copy.
		Status parsed = Manager<StatusManager>().createWithXmlNode(statusNode);
		Status status = NewStatus(parent, parsed);
		Destroy(parsed.gameObject);
		return status;
	}

	private PlayerCharacter NewPlayerCharacter(string id)
	{
		// Parented under this manager. Each field set here is a default that table or server data
		// may overwrite, and _status starts as an all-zero Status on a child of the character.
		GameObject characterObject = new GameObject("PlayerCharacter-" + id);
		characterObject.transform.parent = transform;
		PlayerCharacter character = characterObject.AddComponent<PlayerCharacter>();
		character._id = id;
		character._name = string.Empty;
		character._lv = "1";
		character._lv_job = "1";
		character._exp = "0";
		character._exp_job = "0";
		character._gold = "0";
		character._commandSphere = 5;
		character._status = NewStatus(characterObject.transform, null);
		return character;
	}

	private InventoryItem NewInventoryItem(string itemId, string slotId, bool equipStatus)
	{
		GameObject itemObject = new GameObject("InventoryItem-" + itemId);
		itemObject.transform.parent = transform;
		InventoryItem item = itemObject.AddComponent<InventoryItem>();
		item._item_id = itemId;
		item._slot_id = slotId;
		// _upgrade_id is the last two characters of the item id, so "10305" gives "05"; an id
		// shorter than two characters gives "0".
		item._upgrade_id = itemId.Length >= 2 ? itemId.Substring(itemId.Length - 2) : "0";
		item._amount = "1";
		item._equipStatus = equipStatus;
		return item;
	}

	/// <summary>
	/// Reads CHARACTER rows: ID NAME LV LV_JOB EXP EXP_JOB JOB GENDER SKILL_POINT GOLD CURRENT_ENERGY
	/// MAX_ENERGY MAX_INV MAX_BAG COMMAND_SPHERE, a STATUS child (the base status), and an
	/// INVENTORY_LIST (slots as InventoryManager reads them) or an EQUIP_LIST of worn item ids.
	/// </summary>
	private List<PlayerCharacter> createPlayerCharacterListWithXml(string _xml)
	{
		// Null or empty text yields an empty list without parsing.
		List<PlayerCharacter> characterList = new List<PlayerCharacter>();
		if (string.IsNullOrEmpty(_xml))
		{
			return characterList;
		}
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		// GetElementsByTagName finds CHARACTER elements at any depth, so a single row's own
		// OuterXml (as createAndAddPlayerCharacterToListWithJob passes it) reads the same as a
		// whole table.
		foreach (XmlNode _element in _xmlDocument.GetElementsByTagName("CHARACTER"))
		{
			PlayerCharacter character = NewPlayerCharacter(GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty));
			character._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			character._lv = GameDataUtility.getAttributeFromXmlNode(_element, "LV", "1");
			character._lv_job = GameDataUtility.getAttributeFromXmlNode(_element, "LV_JOB", "1");
			character._exp = GameDataUtility.getAttributeFromXmlNode(_element, "EXP", "0");
			character._exp_job = GameDataUtility.getAttributeFromXmlNode(_element, "EXP_JOB", "0");
			character._job = GameDataUtility.getAttributeFromXmlNode(_element, "JOB", string.Empty);
			character._gender = GameDataUtility.getAttributeFromXmlNode(_element, "GENDER", string.Empty);
			character._skill_point = GameDataUtility.getAttributeFromXmlNode(_element, "SKILL_POINT", "0");
			character._gold = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD", "0");
			character._current_energy = GameDataUtility.getAttributeFromXmlNode(_element, "CURRENT_ENERGY", "0");
			character._max_energy = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_ENERGY", "0");
			character._max_inventory_slot = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_INV", "0");
			character._max_bag_slot = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_BAG", "0");
			// Parsed as an integer: a missing attribute gives 5, and text that is not a number
			// throws FormatException.
			character._commandSphere = int.Parse(GameDataUtility.getAttributeFromXmlNode(_element, "COMMAND_SPHERE", "5"));
			foreach (XmlNode child in _element.ChildNodes)
			{
				if (child.Name == "STATUS")
				{
					// Two objects are kept. The parsed base goes into baseStatusList untouched,
					// and _status is a separate copy, so CalculateStatusWithEquipment can always
					// start again from the base.
					Status baseStatus = NewStatusWithXmlNode(character.transform, child);
					baseStatusList[character] = baseStatus;
					character._status = NewStatus(character.transform, baseStatus);
				}
				else if (child.Name == "INVENTORY_LIST")
				{
					InventoryManager inventory_manager = Manager<InventoryManager>();
					// The same INVENTORY_LIST text is read three times, once per kind, so each
					// list takes only its own slots. Every item is then moved under this manager
					// rather than its character.
					character._inventoryItemList = inventory_manager.createListWithXml(child.OuterXml, InventoryManager.InventoryType.inventory);
					character._equipmentItemList = inventory_manager.createListWithXml(child.OuterXml, InventoryManager.InventoryType.equip);
					character._bagItemList = inventory_manager.createListWithXml(child.OuterXml, InventoryManager.InventoryType.bag);
					character._inventoryItemList.Concat(character._equipmentItemList).Concat(character._bagItemList).ToList().ForEach(x => x.transform.parent = transform);
				}
				else if (child.Name == "EQUIP_LIST")
				{
					foreach (XmlNode item in child.ChildNodes)
					{
						string itemId = GameDataUtility.getAttributeFromXmlNode(item, "ID", string.Empty);
						if (itemId != string.Empty)
						{
							// Slot ids number the worn items from "1" in row order, counting only
							// non-empty ids; each item is marked worn with amount 1.
							character._equipmentItemList.Add(NewInventoryItem(itemId, (character._equipmentItemList.Count + 1).ToString(), true));
						}
					}
				}
			}
			characterList.Add(character);
		}
		return characterList;
	}

	/// <summary>
	/// The whole table is read before the single yield, so the coroutine only spends one frame
	/// after adding.
	/// </summary>
	public IEnumerator createAndAddPlayerCharacterToListWithXml_WithWait(string _xml)
	{
		_playerList.AddRange(createPlayerCharacterListWithXml(_xml));
		yield return null;
	}

	public IEnumerator createAndAddLegendCharacterToListWithXml(string _xml)
	{
		legendList.AddRange(createPlayerCharacterListWithXml(_xml));
		yield return null;
	}

	/// <summary>
	/// Reads MONSTER rows: ID NAME TYPE VALUE LV ELEMENT EXP EXP_JOB GOLD, SKILL_LIST (skill ids
	/// separated by commas), a STATUS child and DROP_ITEM children @ID AMOUNT PERCENT (the percent
	/// is a weight among the drops).
	/// </summary>
	public IEnumerator createAndAddMonsterCharacterToListWithXml(string _xml)
	{
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		SkillManager skill_manager = Manager<SkillManager>();
		foreach (XmlNode _element in _xmlDocument.GetElementsByTagName("MONSTER"))
		{
			string id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			GameObject monsterObject = new GameObject("MonsterCharacter-" + id);
			monsterObject.transform.parent = transform;
			MonsterCharacter monster = monsterObject.AddComponent<MonsterCharacter>();
			monster._id = id;
			monster._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			monster._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			monster._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			monster._lv = GameDataUtility.getAttributeFromXmlNode(_element, "LV", "1");
			// Monsters have no separate job level; it copies LV.
			monster._lv_job = monster._lv;
			monster._element = GameDataUtility.getAttributeFromXmlNode(_element, "ELEMENT", string.Empty);
			monster._exp = GameDataUtility.getAttributeFromXmlNode(_element, "EXP", "0");
			monster._exp_job = GameDataUtility.getAttributeFromXmlNode(_element, "EXP_JOB", "0");
			monster._gold = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD", "0");
			// The all-zero status stays for a monster with no STATUS child; one with a STATUS
			// child gets a parsed status in its place.
			monster._status = NewStatus(monsterObject.transform, null);
			// SKILL_LIST is split on commas and each id trimmed, so "101, 102" looks up "101" and
			// "102". Ids with no matching skill in SkillManager are skipped.
			foreach (string skillId in GameDataUtility.getAttributeFromXmlNode(_element, "SKILL_LIST", string.Empty).Split(','))
			{
				Skill skill = skill_manager._list.Find(x => x._id == skillId.Trim());
				if (skill != null)
				{
					monster._skillList.Add(skill);
				}
			}
			foreach (XmlNode child in _element.ChildNodes)
			{
				if (child.Name == "STATUS")
				{
					monster._status = NewStatusWithXmlNode(monsterObject.transform, child);
				}
				else if (child.Name == "DROP_ITEM")
				{
					DropItem dropItem = new DropItem();
					dropItem._item_id = GameDataUtility.getAttributeFromXmlNode(child, "ID", "0");
					dropItem._amount = GameDataUtility.getAttributeFromXmlNode(child, "AMOUNT", "0");
					dropItem._percent = GameDataUtility.getAttributeFromXmlNode(child, "PERCENT", "0");
					monster._dropItemList.Add(dropItem);
				}
			}
			_monsterList.Add(monster);
		}
		yield return null;
	}

	/// <summary>
	/// The server's character list replaces the local one; each entry holds what the character
	/// select shows (worn weapon, armor, accessory and costume).
	/// </summary>
	public void createAndAddPlayerCharacterToListWithDisplayCharacter(List<DisplayCharacter> characterList)
	{
		// The whole list is replaced; characterIndex is not changed and now indexes the new
		// entries.
		_playerList.Clear();
		foreach (DisplayCharacter displayCharacter in characterList)
		{
			PlayerCharacter character = NewPlayerCharacter(displayCharacter.getCharacterId().ToString());
			character._name = displayCharacter.getName();
			character._gender = displayCharacter.getGender();
			character._job = displayCharacter.getJob();
			character._lv = displayCharacter.getLevel().ToString();
			// An id of 0 means an empty slot and is skipped. Slot ids follow the kept items in
			// order, so weapon 101, armor 0 and accessory 305 give slots "1" and "2".
			int[] equipment = { displayCharacter.getWeaponId(), displayCharacter.getArmorId(), displayCharacter.getAccessoryId(), displayCharacter.getCostumeId() };
			foreach (int itemId in equipment)
			{
				if (itemId != 0)
				{
					character._equipmentItemList.Add(NewInventoryItem(itemId.ToString(), (character._equipmentItemList.Count + 1).ToString(), true));
				}
			}
			_playerList.Add(character);
		}
	}

	/// <summary>
	/// A newly created character; its data arrives when it is chosen.
	/// </summary>
	public void createAndAddPlayerCharacterToListWithCharacterId(string characterId)
	{
		// Only the id is set; everything else keeps the NewPlayerCharacter defaults.
		_playerList.Add(NewPlayerCharacter(characterId));
	}

	/// <summary>
	/// CLIENT mode: a character made in the camp starts as the Character table's rows do (their
	/// level, gold, energy, slots and status), under the next id, wearing the first weapon of its job.
	/// </summary>
	public void createAndAddPlayerCharacterToListWithJob(string name, string gender, string job)
	{
		XmlDocument table = new XmlDocument();
		table.LoadXml(transform.parent.GetComponent<Load_Resource_Manager>().Get_XmlValue("Load_Resource_Character"));
		// Only the table's first CHARACTER row serves as the template, and it must have a STATUS
		// child for the InnerXml rewrite below.
		XmlElement row = (XmlElement)table.GetElementsByTagName("CHARACTER")[0];
		// The next id is one above the highest numeric id held. With no characters, DefaultIfEmpty
		// gives 0, so the first id is "1"; an id that is not a number makes int.Parse throw.
		row.SetAttribute("ID", (_playerList.Select(x => int.Parse(x._id)).DefaultIfEmpty().Max() + 1).ToString());
		row.SetAttribute("NAME", name);
		row.SetAttribute("GENDER", gender);
		row.SetAttribute("JOB", job);
		// The row keeps only its STATUS child and gains an EQUIP_LIST with the first ItemManager
		// item whose type is "weapon" and whose subtype equals the job. The edited row is then
		// read like any table row, so the new character also gets a baseStatusList entry.
		row.InnerXml = row["STATUS"].OuterXml + "<EQUIP_LIST><ITEM ID=\"" + Manager<ItemManager>()._list.Find(x => x._type == "weapon" && x._subType == job)._id + "\" /></EQUIP_LIST>";
		_playerList.AddRange(createPlayerCharacterListWithXml(row.OuterXml));
	}

	public void removePlayerCharacterWithCharacterId(string characterId)
	{
		// Removes every character with that id; characterIndex is left as it is.
		_playerList.RemoveAll(x => x._id == characterId);
	}

	private PlayerCharacter createPlayerCharacterWithCharacterData(CharacterData characterData)
	{
		// Used for friends and PvP enemies. Their status comes straight from the server and they
		// get no baseStatusList entry, so CalculateStatusWithEquipment leaves them as given.
		PlayerCharacter character = NewPlayerCharacter(characterData.getCharacterId().ToString());
		character._name = characterData.getName();
		character._lv = characterData.getLevel().ToString();
		character._lv_job = characterData.getJobLevel().ToString();
		character._gender = characterData.getGender();
		character._job = characterData.getJob();
		editPlayerCharacterStatus(character._status, characterData.getBaseStatus(),
			characterData.getFireSphereRate(), characterData.getWaterSphereRate(), characterData.getEarthSphereRate(),
			characterData.getWindSphereRate(), characterData.getDarkSphereRate(), characterData.getLightSphereRate(),
			characterData.getHpCrystalRate(), (int)characterData.getHpCrystalCount(), characterData.getMpCrystalRate(),
			(int)characterData.getMpCrystalCount(), characterData.getTrapResist());
		// The equipment goes to this new character, not to the current one.
		editPlayerCharacterEquipmentWithCharacterInventoryList(characterData.getEquipmentInventoryList(), true, character);
		editPlayerCharacterLearnedSkillWithLearnedSkillList(character, characterData.getLearnedSkillList());
		editPlayerCharacterBuffDataWithActiveStatusEffectList(characterData.getActiveStatusEffectList(), character, true);
		return character;
	}

	/// <summary>
	/// A visited friend replaces an earlier copy of the same friend.
	/// </summary>
	public void createAndAddFriendToListWithCharacterData(List<CharacterData> characterList)
	{
		foreach (CharacterData characterData in characterList)
		{
			// Matched on id text, so visiting the same friend twice leaves one entry, the newer
			// one.
			friendList.RemoveAll(x => x._id == characterData.getCharacterId().ToString());
			friendList.Add(createPlayerCharacterWithCharacterData(characterData));
		}
	}

	public IEnumerator createAndAddFriendToListWithCharacterData_WithWait(List<CharacterData> characterList)
	{
		createAndAddFriendToListWithCharacterData(characterList);
		yield return null;
	}

	/// <summary>
	/// The enemies of the coming fight replace the earlier ones.
	/// </summary>
	public void createAndAddPvPEnemyToListWithCharacter(List<PvpCharacter> characterList)
	{
		// Cleared first, so the list holds exactly the characters of the latest call.
		_pvpEnemyList.Clear();
		foreach (PvpCharacter pvpCharacter in characterList)
		{
			PlayerCharacter enemy = createPlayerCharacterWithCharacterData(pvpCharacter.getCharacterData());
			enemy._pvpRank = pvpCharacter.getPvpRank().ToString();
			enemy._pvpScore = pvpCharacter.getPvpScore().ToString();
			enemy._currentPlayMode = "pvp";
			_pvpEnemyList.Add(enemy);
		}
	}

	public IEnumerator createAndAddPvPEnemyToListWithCharacter_WithWait(List<PvpCharacter> characterList)
	{
		createAndAddPvPEnemyToListWithCharacter(characterList);
		yield return null;
	}
	#endregion

	#region Find
	public PlayerCharacter GetCurrentPlayerCharacter()
	{
		// There is no range check: with characterIndex outside _playerList, this method and every
		// method built on it throws ArgumentOutOfRangeException.
		return _playerList[characterIndex];
	}

	public PlayerCharacter GetLegendCharacter()
	{
		// The legend hero is always the first entry; an empty list throws.
		return legendList[0];
	}

	public PlayerCharacter GetPvPEnemyCharacter(string characterId)
	{
		// Null when no enemy has that id.
		return _pvpEnemyList.Find(x => x._id == characterId);
	}

	public int GetCharacterAmount()
	{
		return _playerList.Count;
	}

	public int GetCommandSphereAmount()
	{
		return GetCurrentPlayerCharacter()._commandSphere;
	}

	public bool CheckClearStage(string stageId)
	{
		return GetCurrentPlayerCharacter()._clearStageList.Contains(stageId);
	}

	/// <summary>
	/// The last digit of a stage id is its time of day (0 day, 1 night).
	/// </summary>
	public bool CheckClearStageBothDayAndNight(string stageId)
	{
		// The last character is dropped and both endings are tried, so "12340" checks "12340" and
		// "12341". An empty id makes Substring throw.
		string baseStageId = stageId.Substring(0, stageId.Length - 1);
		return CheckClearStage(baseStageId + "0") && CheckClearStage(baseStageId + "1");
	}

	public bool CheckIsFriend(int characterId)
	{
		// Compares numeric ids of the brief characters in the current character's friend list.
		return GetCurrentPlayerCharacter()._currentFriendList.Exists(x => x.getBriefCharacter().getCharacterId() == characterId);
	}

	private Item Get_Item(InventoryItem inventoryItem)
	{
		// Only a missing reference counts as no item.
		return ReferenceEquals(inventoryItem, null) ? null : Manager<ItemManager>().Find_Item(inventoryItem._item_id);
	}

	/// <summary>
	/// The worn item of a type (weapon, armor, accessory, costume); spheres are worn inside items
	/// and are not counted.
	/// </summary>
	public InventoryItem Get_EquipmentInvItemofSpecificCharacter(string type, PlayerCharacter character)
	{
		// Returns the first worn slot whose item type matches regardless of case, so "Weapon"
		// matches "weapon". Slots whose item ItemManager cannot find are passed over.
		return character._equipmentItemList.Find(x => {
			Item item = Get_Item(x);
			return item != null && item._type.ToLower() == type.ToLower();
		});
	}

	public InventoryItem Get_EquipmentInvItemofCurrentCharacter(string type)
	{
		return Get_EquipmentInvItemofSpecificCharacter(type, GetCurrentPlayerCharacter());
	}

	public Item Get_EquipmentItemofSpecificPlayerCharacter(string type, PlayerCharacter character)
	{
		return Get_Item(Get_EquipmentInvItemofSpecificCharacter(type, character));
	}

	public Item Get_EquipmentItemofCurrentCharacter(string type)
	{
		return Get_EquipmentItemofSpecificPlayerCharacter(type, GetCurrentPlayerCharacter());
	}

	public InventoryItem Get_EquipsphereInvItemofSpecificCharacter(string slotId, PlayerCharacter character)
	{
		// Matches on slot id only, whatever the item type.
		return character._equipmentItemList.Find(x => x._slot_id == slotId);
	}

	/// <summary>
	/// The highest-level item of a type that the character may wear and does not wear yet, if it
	/// beats the worn one; null when nothing better is carried.
	/// </summary>
	public InventoryItem Get_BestEquipmentofCurrentCharacter(string type)
	{
		ConditionManager condition_manager = Manager<ConditionManager>();
		Item worn = Get_EquipmentItemofCurrentCharacter(type);
		InventoryItem best = null;
		// Starts from the worn item's level, or from int.MinValue when nothing is worn so that any
		// match can win. Example: worn level 10, carried levels 8, 12 and 15, where 15 fails its
		// conditions. 8 is skipped, 12 becomes best, and 15 is checked and rejected, so the 12 is
		// returned. An item only equal in level to the current best is never picked.
		int bestLevel = worn == null ? int.MinValue : int.Parse(worn._lv);
		foreach (InventoryItem inventoryItem in GetCurrentPlayerCharacter()._inventoryItemList)
		{
			Item item = Get_Item(inventoryItem);
			if (item == null || item._type.ToLower() != type.ToLower() || int.Parse(item._lv) <= bestLevel)
			{
				continue;
			}
			// Only the result "success" accepts the item; any other answer from
			// CheckAllConditionGroup rejects it.
			if (condition_manager.CheckAllConditionGroup(item._conditionList) == "success")
			{
				best = inventoryItem;
				bestLevel = int.Parse(item._lv);
			}
		}
		return best;
	}

	/// <summary>
	/// True when a refine recipe's conditions are met (they name the equipment and materials it
	/// needs) and its price can be paid.
	/// </summary>
	public bool CheckCanRefineCurrentEquipment()
	{
		ConditionManager condition_manager = Manager<ConditionManager>();
		// True as soon as any refine recipe passes both checks. The gold check runs first, and the
		// condition check is skipped when it fails.
		return Manager<CraftManager>()._list.Exists(x => x._type == "refine" && CanMinusGold(x._price)
			&& condition_manager.CheckAllConditionGroup(x.craft_condition_list) == "success");
	}
	#endregion

	#region Legend
	/// <summary>
	/// The tutorial battle is fought by the legend hero: it takes the current character's place,
	/// and the character waits as the second legend entry until it is swapped back. Swapping back
	/// when nothing is swapped does nothing.
	/// </summary>
	public void SwapLegendCharacterWithCurrentCharacter(bool toLegend)
	{
		// Swapping in appends the current character as legendList[1], and its slot in _playerList
		// now holds the hero. A second swap-in does nothing while one is in effect.
		if (toLegend && !CheckIsSwapToLegend())
		{
			legendList.Add(GetCurrentPlayerCharacter());
			_playerList[characterIndex] = legendList[0];
		}
		else if (!toLegend && CheckIsSwapToLegend())
		{
			// The hero's actual position in _playerList is used, so the waiting character returns
			// to that slot even if characterIndex has moved. characterIndex is used only when the
			// hero is not found. legendList then drops back to the hero alone.
			int index = _playerList.IndexOf(legendList[0]);
			_playerList[index >= 0 ? index : characterIndex] = legendList[1];
			legendList.RemoveAt(1);
		}
	}

	public bool CheckIsSwapToLegend()
	{
		// Assumes legendList holds only the hero whenever no swap is in effect.
		return legendList.Count > 1;
	}
	#endregion

	#region Currency
	public void AddGoldProcess(int gold)
	{
		// Gold is text: it is parsed, added to and written back, so a negative amount subtracts.
		// Gold that is not a number throws FormatException.
		GetCurrentPlayerCharacter()._gold = (int.Parse(GetCurrentPlayerCharacter()._gold) + gold).ToString();
	}

	public bool CanMinusGold(int gold)
	{
		return int.Parse(GetCurrentPlayerCharacter()._gold) >= gold;
	}

	/// <summary>
	/// Subtracts without a check of its own; CanMinusGold answers whether the amount is there.
	/// </summary>
	public void MinusGoldProcess(int gold)
	{
		AddGoldProcess(-gold);
	}

	public bool CanMinusPVPMedal(int medal)
	{
		// Medals and skill points follow the same text rules as gold: parsed, compared or changed,
		// then written back as text.
		return int.Parse(GetCurrentPlayerCharacter()._pvpMedal) >= medal;
	}

	public void MinusPVPMedalProcess(int medal)
	{
		GetCurrentPlayerCharacter()._pvpMedal = (int.Parse(GetCurrentPlayerCharacter()._pvpMedal) - medal).ToString();
	}

	public bool CanUseSkillPoint(int point)
	{
		return int.Parse(GetCurrentPlayerCharacter()._skill_point) >= point;
	}

	public void UseSkillPoint(int point)
	{
		GetCurrentPlayerCharacter()._skill_point = (int.Parse(GetCurrentPlayerCharacter()._skill_point) - point).ToString();
	}
	#endregion

	#region Edit from the server
	/// <summary>
	/// The chosen character's full data (chooseCharacter) fills the current character.
	/// </summary>
	public void editPlayerCharacterWithCharacter(FullCharacterData characterData)
	{
		// Every scalar field of the current character is overwritten. The stage, inventory, skill,
		// buff and quest lists are rebuilt from this data rather than merged.
		PlayerCharacter character = GetCurrentPlayerCharacter();
		character._name = characterData.getName();
		character._lv = characterData.getLevel().ToString();
		character._lv_job = characterData.getJobLevel().ToString();
		character._skill_point = characterData.getJobPoint().ToString();
		character._exp = characterData.getExp().ToString();
		character._exp_job = characterData.getJobExp().ToString();
		character._gender = characterData.getGender();
		character._job = characterData.getJob();
		character._current_energy = characterData.getCurrentEnergy().ToString();
		character._max_energy = characterData.getMaxEnergy().ToString();
		character._last_update_energy = characterData.getLastUpdateEnergy();
		character._currentHitpoint = characterData.getCurrentHp().ToString();
		// Mana arrives as one number and SetCurrentMana splits it into points and gauge.
		SetCurrentMana(character, characterData.getCurrentMp().ToString());
		character._max_inventory_slot = characterData.getMaxInventorySlot().ToString();
		character._max_bag_slot = characterData.getMaxBagSlot().ToString();
		character._gold = characterData.getGold().ToString();
		character._towerScore = characterData.getTournamentScore().ToString();
		character._pvpScore = characterData.getPvpScore().ToString();
		character._pvpMedal = characterData.getPvpMedal().ToString();
		character._pvpRank = characterData.getPvpRank();
		character._currentPvpEnergy = characterData.getCurrentPvpEnergy().ToString();
		character._last_updatePvpEnergy = characterData.getLastUpdatePvpEnergy();
		character._currentTowerEnergy = characterData.getCurrentTournamentEnergy().ToString();
		character._lastUpdateTowerEnergy = characterData.getLastUpdateTournamentEnergy();
		character._tutorialProgress = characterData.getTutorialProgress();
		character._commandSphere = characterData.getCommandSphere();
		character._currentBattleType = characterData.getActiveBattleType();
		character._guild = characterData.getGuild();
		character._currentDailyEnergy = characterData.getEnterDailyDungeonQuota();
		character._clearStageList = new List<string>();
		// Stage ids arrive as objects and are kept as their text.
		foreach (object stageId in characterData.getClearedStageIdList())
		{
			character._clearStageList.Add(stageId.ToString());
		}
		editPlayerCharacterStatus(character._status, characterData.getBaseStatus(),
			characterData.getFireSphereRate(), characterData.getWaterSphereRate(), characterData.getEarthSphereRate(),
			characterData.getWindSphereRate(), characterData.getDarkSphereRate(), characterData.getLightSphereRate(),
			characterData.getHpCrystalRate(), characterData.getHpCrystalCount(), characterData.getMpCrystalRate(),
			characterData.getMpCrystalCount(), characterData.getTrapResist());
		// The same full inventory list goes to all three editors; each keeps only the slots of its
		// own kind and replaces what it held.
		editPlayerCharacterInventoryWithCharacterInventoryList(characterData.getInventoryList(), true);
		editPlayerCharacterEquipmentWithCharacterInventoryList(characterData.getInventoryList(), true, character);
		editPlayerCharacterBagWithCharacterInventoryList(characterData.getInventoryList(), true);
		editPlayerCharacterLearnedSkillWithLearnedSkillList(character, characterData.getLearnedSkillList());
		editPlayerCharacterBuffDataWithActiveStatusEffectList(characterData.getActiveStatusEffectList(), character, true);
		character._questList = new List<NetworkQuest>();
		// Each entry is cast; an entry of another type throws InvalidCastException.
		foreach (object quest in characterData.getQuestList())
		{
			character._questList.Add((NetworkQuest)quest);
		}
	}

	/// <summary>
	/// Learned skills come as skill group ids with their use counts and learned talent group ids.
	/// </summary>
	private void editPlayerCharacterLearnedSkillWithLearnedSkillList(PlayerCharacter character, ArrayList learnedSkillList)
	{
		SkillManager skill_manager = Manager<SkillManager>();
		TalentManager talent_manager = Manager<TalentManager>();
		// All three lists are new, so this replaces the learned state entirely.
		character._learnSkillList = new List<Skill>();
		character._learnTalentList = new List<Talent>();
		character._learnSkillCountList = new List<UsedSkillCount>();
		foreach (LearnedSkill learnedSkill in learnedSkillList)
		{
			string skillGroupId = learnedSkill.getSkillGroupId().ToString();
			// A group missing from the skill table is left out of _learnSkillList, but it still
			// gets its use count entry and its talents are still read.
			Skill skill = skill_manager._list.Find(x => x._skill_group_id == skillGroupId);
			if (skill != null)
			{
				character._learnSkillList.Add(skill);
			}
			character._learnSkillCountList.Add(new UsedSkillCount(learnedSkill.getSkillGroupId(), learnedSkill.getUsedCount()));
			foreach (object talentGroupId in learnedSkill.getLearnedTalentList())
			{
				// Talents are matched by group id and gathered from every learned skill into one
				// list; unknown groups are skipped.
				Talent talent = talent_manager._list.Find(x => x._talent_group_id == talentGroupId.ToString());
				if (talent != null)
				{
					character._learnTalentList.Add(talent);
				}
			}
		}
	}

	public void editPlayerCharacterPower(int power)
	{
		// Power is held as a number, unlike most character fields.
		GetCurrentPlayerCharacter().characterPower = power;
	}

	/// <summary>
	/// Writes the server's base status, sphere rates, crystal drops and trap resistance into status.
	/// </summary>
	public void editPlayerCharacterStatus(Status status, BaseStatus baseStatus, float fireSphereRate, float waterSphereRate,
		float earthSphereRate, float windSphereRate, float darkSphereRate, float lightSphereRate,
		float hpCrystalRate, int hpCrystalCount, float mpCrystalRate, int mpCrystalCount, float trapResist)
	{
		// Each server value is written as its text; the server's atk fills _atk_min, and its
		// atk-down and def-down resists fill the weapon and shield break resists.
		status._hp = baseStatus.getMaxHp().ToString();
		status._mp = baseStatus.getMaxMp().ToString();
		status._atk_min = baseStatus.getAtk().ToString();
		status._atk_err = baseStatus.getAtkErr().ToString();
		status._def = baseStatus.getDef().ToString();
		status._cri_chance = baseStatus.getCriRate().ToString();
		status._cri_dmg = baseStatus.getCriDmg().ToString();
		status._fire_damage = baseStatus.getFireDmg().ToString();
		status._water_damage = baseStatus.getWaterDmg().ToString();
		status._earth_damage = baseStatus.getEarthDmg().ToString();
		status._wind_damage = baseStatus.getWindDmg().ToString();
		status._dark_damage = baseStatus.getDarkDmg().ToString();
		status._light_damage = baseStatus.getLightDmg().ToString();
		status._fire_defence = baseStatus.getFireDef().ToString();
		status._water_defence = baseStatus.getWaterDef().ToString();
		status._earth_defence = baseStatus.getEarthDef().ToString();
		status._wind_defence = baseStatus.getWindDef().ToString();
		status._dark_defence = baseStatus.getDarkDef().ToString();
		status._light_defence = baseStatus.getLightDef().ToString();
		status._poison_resis = baseStatus.getPoisonResist().ToString();
		status._stun_resis = baseStatus.getStunResist().ToString();
		status._silent_resis = baseStatus.getSilenceResist().ToString();
		status._sleep_resis = baseStatus.getSleepResist().ToString();
		status._weapon_break_resis = baseStatus.getAtkDownResist().ToString();
		status._shield_break_resis = baseStatus.getDefDownResist().ToString();
		status._fire_chance = fireSphereRate.ToString();
		status._water_chance = waterSphereRate.ToString();
		status._earth_chance = earthSphereRate.ToString();
		status._wind_chance = windSphereRate.ToString();
		status._dark_chance = darkSphereRate.ToString();
		status._light_chance = lightSphereRate.ToString();
		status._hp_drop_rate = hpCrystalRate.ToString();
		status._hp_drop_amount = hpCrystalCount.ToString();
		status._mp_drop_rate = mpCrystalRate.ToString();
		status._mp_drop_amount = mpCrystalCount.ToString();
		status._trap_resis = trapResist.ToString();
	}

	/// <summary>
	/// Status changes name the stat by the server's field name (those of BaseStatus and
	/// FullCharacterData); current hit and mana points and gold are the character's own.
	/// </summary>
	private static readonly Dictionary<string, string> CHANGED_STATUS_FIELD = new Dictionary<string, string>() {
		{ "maxHp", "_hp" }, { "maxMp", "_mp" }, { "atk", "_atk_min" }, { "atkErr", "_atk_err" }, { "def", "_def" },
		{ "criRate", "_cri_chance" }, { "criDmg", "_cri_dmg" },
		{ "fireDmg", "_fire_damage" }, { "waterDmg", "_water_damage" }, { "earthDmg", "_earth_damage" },
		{ "windDmg", "_wind_damage" }, { "darkDmg", "_dark_damage" }, { "lightDmg", "_light_damage" },
		{ "fireDef", "_fire_defence" }, { "waterDef", "_water_defence" }, { "earthDef", "_earth_defence" },
		{ "windDef", "_wind_defence" }, { "darkDef", "_dark_defence" }, { "lightDef", "_light_defence" },
		{ "poisonResist", "_poison_resis" }, { "stunResist", "_stun_resis" }, { "silenceResist", "_silent_resis" },
		{ "sleepResist", "_sleep_resis" }, { "atkDownResist", "_weapon_break_resis" }, { "defDownResist", "_shield_break_resis" },
		{ "fireSphereRate", "_fire_chance" }, { "waterSphereRate", "_water_chance" }, { "earthSphereRate", "_earth_chance" },
		{ "windSphereRate", "_wind_chance" }, { "darkSphereRate", "_dark_chance" }, { "lightSphereRate", "_light_chance" },
		{ "hpCrystalRate", "_hp_drop_rate" }, { "hpCrystalCount", "_hp_drop_amount" },
		{ "mpCrystalRate", "_mp_drop_rate" }, { "mpCrystalCount", "_mp_drop_amount" }, { "trapResist", "_trap_resis" }
	};

	public void editPlayerCharacterStatusWithChangeBaseStatusList(ArrayList changedBaseStatusList)
	{
		if (changedBaseStatusList == null)
		{
			return;
		}
		PlayerCharacter character = GetCurrentPlayerCharacter();
		foreach (ChangedPair pair in changedBaseStatusList)
		{
			// Each change carries either an int or a float, and its text becomes the new value.
			string value = pair.isIntType() ? pair.getIntValue().ToString() : pair.getFloatValue().ToString();
			string fieldName;
			// A mapped key sets the Status field of that name by reflection, so "atk" 120 sets
			// _atk_min to "120". currentHp, currentMp and gold go to the character itself, with
			// currentMp 340 becoming 3 points and a gauge of 40. Any other key is ignored.
			if (CHANGED_STATUS_FIELD.TryGetValue(pair.getKey(), out fieldName))
			{
				typeof(Status).GetField(fieldName).SetValue(character._status, value);
			}
			else if (pair.getKey() == "currentHp")
			{
				character._currentHitpoint = value;
			}
			else if (pair.getKey() == "currentMp")
			{
				SetCurrentMana(character, value);
			}
			else if (pair.getKey() == "gold")
			{
				character._gold = value;
			}
		}
	}

	/// <summary>
	/// Active status effects become the character's buffs. With replace the list is rebuilt;
	/// otherwise each effect replaces the buff of the same id, and one with nothing remaining ends it.
	/// </summary>
	public void editPlayerCharacterBuffDataWithActiveStatusEffectList(ArrayList activeStatusEffectList, PlayerCharacter character, bool isReplace)
	{
		if (isReplace)
		{
			// A new list replaces the old one; with replace and a null list, the character ends up
			// with no buffs.
			character._buffDataList = new List<BuffData>();
		}
		if (activeStatusEffectList == null)
		{
			return;
		}
		StatusEffectManager statusEffect_manager = Manager<StatusEffectManager>();
		foreach (ActiveStatusEffect activeStatusEffect in activeStatusEffectList)
		{
			string id = activeStatusEffect.getIdCharActiveStatEff().ToString();
			// Matched on the server's active-effect id. An update replaces the earlier buff with
			// the same id, and one with nothing remaining only removes it.
			character._buffDataList.RemoveAll(x => x._idCharActiveStatEff == id);
			if (activeStatusEffect.getRemainingValue() <= 0)
			{
				continue;
			}
			StatusEffect statusEffect = statusEffect_manager.Find_StatusEffect(activeStatusEffect.getStatusEffectId().ToString());
			GameObject buffObject = new GameObject("BuffData-" + statusEffect._id);
			buffObject.transform.parent = character.transform;
			BuffData buffData = statusEffect_manager.CalculateBuffDataFromStatusEffect(buffObject.AddComponent<BuffData>(), statusEffect,
				activeStatusEffect.getRemainingValue().ToString(), string.Empty, string.IsNullOrEmpty(statusEffect._chance) ? "100" : string.Empty);
			// This id is what later updates match on when they replace or end the buff.
			buffData._idCharActiveStatEff = id;
			buffData._source_ref_type = activeStatusEffect.getRefType();
			buffData._source_ref_id = activeStatusEffect.getRefId().ToString();
			character._buffDataList.Add(buffData);
		}
	}

	public void ClearBuffFromCurrentCharacter(bool isClearAll)
	{
		// With isClearAll every buff goes; otherwise only the buffs not marked permanent are
		// removed from the list.
		GetCurrentPlayerCharacter()._buffDataList.RemoveAll(x => isClearAll || !x._permanent);
	}

	/// <summary>
	/// The order in which lists are searched: carried, worn, bag.
	/// editPlayerCharacterInventoryWithUseItemId takes used amounts from carried stacks first.
	/// </summary>
	private static readonly InventoryManager.InventoryType[] INVENTORY_TYPES = {
		InventoryManager.InventoryType.inventory, InventoryManager.InventoryType.equip, InventoryManager.InventoryType.bag };

	private List<InventoryItem> Get_InventoryList(PlayerCharacter character, InventoryManager.InventoryType type)
	{
		// Any type other than equip or bag maps to the carried list.
		return type == InventoryManager.InventoryType.equip ? character._equipmentItemList
			: type == InventoryManager.InventoryType.bag ? character._bagItemList : character._inventoryItemList;
	}

	/// <summary>
	/// The full inventory list: the slots of one kind (carried, worn, bag) replace or join that list.
	/// </summary>
	private void editInventoryList(PlayerCharacter character, ArrayList inventoryList, bool isReplace, InventoryManager.InventoryType type)
	{
		// InventoryManager builds the slots of the given kind, and they are moved under this
		// manager. With replace, the old list is cleared first; otherwise the new slots are
		// appended without comparing slot ids.
		List<InventoryItem> newList = Manager<InventoryManager>().createListWithInventoryListData(inventoryList, type);
		newList.ForEach(x => x.transform.parent = transform);
		if (isReplace)
		{
			Get_InventoryList(character, type).Clear();
		}
		Get_InventoryList(character, type).AddRange(newList);
	}

	public void editPlayerCharacterInventoryWithCharacterInventoryList(ArrayList inventoryList, bool isReplace)
	{
		editInventoryList(GetCurrentPlayerCharacter(), inventoryList, isReplace, InventoryManager.InventoryType.inventory);
	}

	public void editPlayerCharacterEquipmentWithCharacterInventoryList(ArrayList inventoryList, bool isReplace, PlayerCharacter character)
	{
		// Unlike the carried and bag editors, this takes the character, so friends and PvP enemies
		// can be given their worn items.
		editInventoryList(character, inventoryList, isReplace, InventoryManager.InventoryType.equip);
	}

	public void editPlayerCharacterBagWithCharacterInventoryList(ArrayList inventoryList, bool isReplace)
	{
		editInventoryList(GetCurrentPlayerCharacter(), inventoryList, isReplace, InventoryManager.InventoryType.bag);
	}

	/// <summary>
	/// Each changed slot leaves the list it was in; unless emptied (amount 0) it is updated and goes
	/// to the list its equip status and item say (worn, bag or carried).
	/// </summary>
	public void editPlayerCharacterInventoryWithChangedInventoryList(ArrayList changedInventoryList)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		InventoryManager inventory_manager = Manager<InventoryManager>();
		foreach (Inventory inventory in changedInventoryList)
		{
			string slotId = inventory.getInventoryId().ToString();
			InventoryItem inventoryItem = null;
			// Every list is searched and the slot is removed from each list that holds it, so a
			// slot moving between lists is never held twice. The last one found is the object
			// reused.
			foreach (InventoryManager.InventoryType type in INVENTORY_TYPES)
			{
				List<InventoryItem> list = Get_InventoryList(character, type);
				int index = list.FindIndex(x => x._slot_id == slotId);
				if (index >= 0)
				{
					inventoryItem = list[index];
					list.RemoveAt(index);
				}
			}
			// An amount of 0 or less only removes the slot.
			if (inventory.getAmount() <= 0)
			{
				continue;
			}
			// An existing slot object is updated and reused, and an unknown slot id gets a new
			// object. Either way it joins the list that CheckInventoryType picks.
			inventoryItem = inventoryItem == null ? inventory_manager.createWithInventoryData(inventory)
				: inventory_manager.editInventoryWithInventoryData(inventoryItem, inventory);
			inventoryItem.transform.parent = transform;
			Get_InventoryList(character, inventory_manager.CheckInventoryType(inventory)).Add(inventoryItem);
		}
	}

	/// <summary>
	/// remainingAmount is what the server has left of the item in all: the amount used comes off the
	/// item's stacks in order, and an emptied stack leaves its list.
	/// </summary>
	public void editPlayerCharacterInventoryWithUseItemId(string itemId, int remainingAmount)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// used is the total held of the item across all three lists minus remainingAmount.
		// Example: stacks of 5 and 3 with remainingAmount 6 give used 2. The first stack drops to
		// 3, and the second takes min(0, 3) = 0 and stays at 3.
		int used = INVENTORY_TYPES.Sum(type => Get_InventoryList(character, type).Where(x => x._item_id == itemId).Sum(x => int.Parse(x._amount))) - remainingAmount;
		foreach (InventoryManager.InventoryType type in INVENTORY_TYPES)
		{
			List<InventoryItem> list = Get_InventoryList(character, type);
			// FindAll returns a separate list, so removing an emptied stack from list inside this
			// loop is allowed.
			foreach (InventoryItem inventoryItem in list.FindAll(x => x._item_id == itemId))
			{
				int take = System.Math.Min(used, int.Parse(inventoryItem._amount));
				used -= take;
				inventoryItem._amount = (int.Parse(inventoryItem._amount) - take).ToString();
				if (int.Parse(inventoryItem._amount) <= 0)
				{
					list.Remove(inventoryItem);
				}
			}
		}
	}

	/// <summary>
	/// From here on, each method replaces one field group of the current character with a server
	/// value, turned into text where the field holds text.
	/// </summary>
	public void editPlayerCharacterMaxInventorySlot(int maxSlot)
	{
		GetCurrentPlayerCharacter()._max_inventory_slot = maxSlot.ToString();
	}

	public void editPlayerCharacterMaxBagSlot(int maxSlot)
	{
		GetCurrentPlayerCharacter()._max_bag_slot = maxSlot.ToString();
	}

	public void editPlayerCharacterEnergy(int energy, string lastUpdate)
	{
		GetCurrentPlayerCharacter()._current_energy = energy.ToString();
		GetCurrentPlayerCharacter()._last_update_energy = lastUpdate;
	}

	public void editPlayerCharacterDailyEnergy(int quota)
	{
		GetCurrentPlayerCharacter()._currentDailyEnergy = quota;
	}

	public void editPlayerCharacterPvpEnergy(int energy, string lastUpdate)
	{
		GetCurrentPlayerCharacter()._currentPvpEnergy = energy.ToString();
		GetCurrentPlayerCharacter()._last_updatePvpEnergy = lastUpdate;
	}

	public void editPlayerCharacterTowerEnergy(int energy, string lastUpdate)
	{
		GetCurrentPlayerCharacter()._currentTowerEnergy = energy.ToString();
		GetCurrentPlayerCharacter()._lastUpdateTowerEnergy = lastUpdate;
	}

	public void editPlayerCharacterExp(long exp, long jobExp)
	{
		GetCurrentPlayerCharacter()._exp = exp.ToString();
		GetCurrentPlayerCharacter()._exp_job = jobExp.ToString();
	}

	public void editPlayerCharaterLevel(int level, int jobLevel)
	{
		GetCurrentPlayerCharacter()._lv = level.ToString();
		GetCurrentPlayerCharacter()._lv_job = jobLevel.ToString();
	}

	public void editPlayerCharacterSkillPoint(int skillPoint)
	{
		GetCurrentPlayerCharacter()._skill_point = skillPoint.ToString();
	}

	/// <summary>
	/// A ranked fight (true) or a friendly one against the given character.
	/// </summary>
	public void editPlayerCharacterPvpData(bool isRank, int enemyId)
	{
		GetCurrentPlayerCharacter().isRankPvp = isRank;
	}

	public void editPlayerCharacterPvpRank(int rank, int score)
	{
		GetCurrentPlayerCharacter()._pvpRank = rank.ToString();
		GetCurrentPlayerCharacter()._pvpScore = score.ToString();
	}

	public void editPlayerCharacterGuildData(Guild guild)
	{
		GetCurrentPlayerCharacter()._guild = guild;
	}

	public void editPlayerCharacterGuildMember(int guildId, List<GuildMember> guildMemberList)
	{
		// The list is kept by reference, not copied.
		GetCurrentPlayerCharacter()._guildMemberList = guildMemberList;
	}

	public void editPlayerCharacterFriendListWithFriendId(int friendId)
	{
		// Removes every friend entry with that character id.
		GetCurrentPlayerCharacter()._currentFriendList.RemoveAll(x => x.getBriefCharacter().getCharacterId() == friendId);
	}

	public void editPlayerCharacterQuestWithQuestList(List<NetworkQuest> questList)
	{
		// Stored by reference, so editPlayerCharacterQuestWithQuest later changes this same list
		// object.
		GetCurrentPlayerCharacter()._questList = questList;
	}

	public void editPlayerCharacterQuestWithQuest(NetworkQuest quest)
	{
		List<NetworkQuest> questList = GetCurrentPlayerCharacter()._questList;
		// A quest with the same id is replaced in place; otherwise the quest is appended.
		int index = questList.FindIndex(x => x.getQuestId() == quest.getQuestId());
		if (index >= 0)
		{
			questList[index] = quest;
		}
		else
		{
			questList.Add(quest);
		}
	}

	/// <summary>
	/// With clear the list is emptied (the event given is not added).
	/// </summary>
	public void editPlayerCharacterCurrentGameEvent(EventData eventData, bool isClear)
	{
		if (isClear)
		{
			GetCurrentPlayerCharacter()._currentGameEventList.Clear();
		}
		else
		{
			GetCurrentPlayerCharacter()._currentGameEventList.Add(eventData);
		}
	}
	#endregion

	#region Stage
	public void editPlayerCharacterAddClearStageWithCurrentStage()
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// Adds the current stage once; an empty current stage adds nothing.
		if (character._currentStage != string.Empty && !character._clearStageList.Contains(character._currentStage))
		{
			character._clearStageList.Add(character._currentStage);
		}
	}

	/// <summary>
	/// The server counts mana as shield points times 100 plus the gauge's percent (as the battle
	/// reports it): 255 is two points and a gauge at 55.
	/// </summary>
	private static void SetCurrentMana(PlayerCharacter character, string mana)
	{
		// Integer division and remainder by 100, so 7 gives 0 points and a gauge of 7. Text that
		// is not a number throws.
		int value = int.Parse(mana);
		character._currentManaPoint = (value / 100).ToString();
		character._currentManaGuage = (value % 100).ToString();
	}

	/// <summary>
	/// Entering a stage or fight: full hit points, no mana, no revive used, no floor passed yet.
	/// </summary>
	public void editPlayerCharacterBasicDataBeforeBattle()
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// Hit points start at the status maximum, _hp, copied as text.
		character._currentHitpoint = character._status._hp;
		character._currentManaPoint = "0";
		character._currentManaGuage = "0";
		character._currentReviveCount = 0;
		character._passedSubStageInDungeon = new List<string>();
	}

	public void ClearPlayerCharacterCollectedInStage()
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// Resets the stage totals that editPlayerCharacterCollectedCurrencyInStage and
		// editPlayerCharacterCollectedItemWithItemList add to.
		character._collectedItem = new List<ItemAmount>();
		character._currentGoldInStage = 0;
		character._currentGemInStage = 0;
	}

	public void editPlayerCharacterCollectedCurrencyInStage(int gold, int gem)
	{
		// Adds to the running stage totals; negative values subtract.
		GetCurrentPlayerCharacter()._currentGoldInStage += gold;
		GetCurrentPlayerCharacter()._currentGemInStage += gem;
	}

	/// <summary>
	/// Items found in the stage add to what was found before (or replace it), one entry per item.
	/// </summary>
	public void editPlayerCharacterCollectedItemWithItemList(ArrayList itemList, bool isReplace)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		if (isReplace)
		{
			character._collectedItem = new List<ItemAmount>();
		}
		if (itemList == null)
		{
			return;
		}
		foreach (ItemAmount itemAmount in itemList)
		{
			// Amounts merge by item id, so 2 of item 50 followed by 3 of item 50 leave one entry
			// of 5. A new entry is a copy, so later merges never change the ItemAmount objects of
			// the incoming list.
			ItemAmount collected = character._collectedItem.Find(x => x.getItemId() == itemAmount.getItemId());
			if (collected != null)
			{
				collected.setAmount(collected.getAmount() + itemAmount.getAmount());
			}
			else
			{
				character._collectedItem.Add(new ItemAmount(itemAmount.getItemId(), itemAmount.getAmount()));
			}
		}
	}
	#endregion

	#region Skill and talent
	/// <summary>
	/// A combo was used: its group's use count goes up by one.
	/// </summary>
	public void editPlayerCharacterLearnSkillCountWithSkillId(string skillId)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// The skill is looked up by id among the learned combos and counted by its group id.
		// Nothing happens when the skill isn't learned or its group has no count entry.
		Skill skill = character._learnSkillList.Find(x => x._id == skillId);
		if (skill == null)
		{
			return;
		}
		UsedSkillCount usedSkillCount = character._learnSkillCountList.Find(x => x.getSkillGroupId().ToString() == skill._skill_group_id);
		if (usedSkillCount != null)
		{
			usedSkillCount.setUsedCount(usedSkillCount.getUsedCount() + 1);
		}
	}

	/// <summary>
	/// Gives back up to amount uses of every combo.
	/// </summary>
	public void editPlayerCharacterRefillAllLearnSkillCount(int amount)
	{
		foreach (UsedSkillCount usedSkillCount in GetCurrentPlayerCharacter()._learnSkillCountList)
		{
			// Counts fall by amount but not below 0: used 5 with amount 3 gives 2, and with amount
			// 10 gives 0.
			usedSkillCount.setUsedCount(Mathf.Max(0, usedSkillCount.getUsedCount() - amount));
		}
	}

	public void editPlayerCharacterResetSkillUseCount()
	{
		foreach (UsedSkillCount usedSkillCount in GetCurrentPlayerCharacter()._learnSkillCountList)
		{
			usedSkillCount.setUsedCount(0);
		}
	}

	/// <summary>
	/// Learning a combo adds it, with its talents at level 0 (as the server holds them), and starts its use count.
	/// </summary>
	public void editPlayerCharacterLearnedSkillAndTalentByLearnSkillWithLearnSkillGroupId(string skillGroupId)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// Its talents are the level "0" rows of each talent id in the skill's _talent_list,
		// skipped when the character already has that talent id.
		Skill skill = Manager<SkillManager>()._list.Find(x => x._skill_group_id == skillGroupId);
		character._learnSkillList.Add(skill);
		// The group id must be numeric for int.Parse.
		character._learnSkillCountList.Add(new UsedSkillCount(int.Parse(skillGroupId), 0));
		foreach (string talentId in skill._talent_list)
		{
			Talent talent = Manager<TalentManager>()._list.Find(x => x._id == talentId && x._level == "0");
			if (talent != null && !character._learnTalentList.Exists(x => x._id == talentId))
			{
				character._learnTalentList.Add(talent);
			}
		}
	}

	public void editPlayerCharacterLearnedSkillByUpgradeSkillWithSkillGroupId(string skillGroupId, string nextSkillGroupId)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// The old group must already be learned; otherwise FindIndex gives -1 and the assignment
		// throws. The use count moves to the new group id and keeps its value.
		int index = character._learnSkillList.FindIndex(x => x._skill_group_id == skillGroupId);
		character._learnSkillList[index] = Manager<SkillManager>()._list.Find(x => x._skill_group_id == nextSkillGroupId);
		UsedSkillCount usedSkillCount = character._learnSkillCountList.Find(x => x.getSkillGroupId().ToString() == skillGroupId);
		if (usedSkillCount != null)
		{
			usedSkillCount.setSkillGroupId(int.Parse(nextSkillGroupId));
		}
	}

	public void editPlayerCharacterLearnedTalentByUpgradeTalentWithTalentGroupId(string talentGroupId, string nextTalentGroupId)
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		// Same rule for talents: the old group must be learned, or the index is -1 and the
		// assignment throws.
		int index = character._learnTalentList.FindIndex(x => x._talent_group_id == talentGroupId);
		character._learnTalentList[index] = Manager<TalentManager>()._list.Find(x => x._talent_group_id == nextTalentGroupId);
	}
	#endregion

	#region Status
	/// <summary>
	/// CLIENT mode: the current character's status is its table base status with what its worn
	/// items and learned talents add (Character_Stat_Calculate), within the caps. A character
	/// without a table base status (one from the server) keeps the status the server gave.
	/// </summary>
	public void CalculateStatusWithEquipment()
	{
		PlayerCharacter character = GetCurrentPlayerCharacter();
		Status baseStatus;
		// Only characters read from a table row with a STATUS child have a base status; any other
		// character returns at once.
		if (!baseStatusList.TryGetValue(character, out baseStatus))
		{
			return;
		}
		// The new status starts as a copy of the base, so repeated calls never add equipment or
		// talents twice.
		Status status = NewStatus(character.transform, baseStatus);
		Character_Stat_Calculate.Plus_EquipmentAndTalentStatus(status, character, Manager<ItemManager>(), Manager<StatusEffectManager>());
		// The caps apply after all additions.
		status.CheckStatusWithCap();
		// The old status object is destroyed only once the new one is complete, and _status then
		// points to the new one.
		Destroy(character._status.gameObject);
		character._status = status;
	}
	#endregion
}
