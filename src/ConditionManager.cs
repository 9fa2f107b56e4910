/*
 * Loads condition rows and condition groups from XML tables, then answers questions about them for
 * items, equipment and crafting. Groups point at conditions by id, so the condition table has to
 * be loaded before the group table. Any id not found at that point is dropped without notice. A
 * check walks the listed groups in order; each group joins its conditions with and or or, and the
 * first failing group's reason is the answer. The lookup helpers only read condition values out of
 * groups, without testing them, and fall back to a default when a type is absent. The sibling
 * managers are found on first use and cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds the conditions and their groups and checks a list of group ids against the current
/// player character: "success", or "conditionNotMet:" + the type of the first unmet condition.
/// </summary>
public class ConditionManager : MonoBehaviour
{
	public List<Condition> _list = new List<Condition>();
	public List<ConditionGroup> _groupList = new List<ConditionGroup>();

	private CharacterManager characterManager;
	private ItemManager itemManager;

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "CONDITION"))
		{
			Condition condition = new Condition();
			condition._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			condition._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			condition._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			condition._amount = GameDataUtility.getAttributeFromXmlNode(_element, "AMOUNT", string.Empty);
			_list.Add(condition);
		}
		yield return null;
	}

	/// <summary>
	/// Runs after createAndAddToListWithXml: a group's conditions are looked up by id.
	/// </summary>
	public IEnumerator createConditionGroupAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "CONDITION_GROUP"))
		{
			ConditionGroup group = new ConditionGroup();
			group._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			// A row without OPERATOR becomes an op_and group.
			group._operator = GameDataUtility.getAttributeFromXmlNode(_element, "OPERATOR", "op_and");
			group._conditionList = new List<Condition>();
			foreach (string conditionId in GameDataUtility.getListFromXmlNode(_element, "CONDITION_LIST"))
			{
				// Find returns the first condition loaded with this id. An unknown id is left out,
				// so a group can end up with fewer conditions or none, and an empty group passes
				// either way.
				Condition condition = _list.Find(x => x._id == conditionId);
				if (condition != null)
					group._conditionList.Add(condition);
			}
			_groupList.Add(group);
		}
		yield return null;
	}

	public string CheckAllConditionGroup(List<string> conditionGroupIdList)
	{
		return CheckAllConditionGroupWithEquipment(conditionGroupIdList, null);
	}

	/// <summary>
	/// As CheckAllConditionGroup, but equip_item_type is checked against the given equipment item
	/// instead of everything the character wears.
	/// </summary>
	public string CheckAllConditionGroupWithEquipment(List<string> conditionGroupIdList, string equipItemId)
	{
		GetAllComponent();
		PlayerCharacter player = characterManager.GetCurrentPlayerCharacter();
		// A null list runs no loop and passes, and a group id that is not loaded is skipped rather
		// than failed.
		for (int i = 0; conditionGroupIdList != null && i < conditionGroupIdList.Count; i++)
		{
			ConditionGroup group = _groupList.Find(x => x._id == conditionGroupIdList[i]);
			if (group == null)
				continue;
			// For op_or this keeps the first failure reason while later conditions are still
			// tried. Example: conditions [min_level fails, job fails] give
			// "conditionNotMet:min_level"; the second failure does not replace it, because
			// groupResult is no longer "success". A later passing condition resets it to
			// "success".
			string groupResult = "success";
			for (int j = 0; j < group._conditionList.Count; j++)
			{
				string result = CheckCondition(group._conditionList[j], player, equipItemId);
				if (group._operator == "op_or")
				{
					if (result == "success")
					{
						groupResult = "success";
						break;
					}
					if (groupResult == "success")
						groupResult = result;
				}
				else if (result != "success")
				{
					groupResult = result;
					break;
				}
			}
			// The first failing group ends the check, and the groups after it are not tested.
			if (groupResult != "success")
				return groupResult;
		}
		return "success";
	}

	private string CheckCondition(Condition condition, PlayerCharacter player, string equipItemId)
	{
		bool isMet = false;
		if (condition._type == "complete_stage")
		{
			isMet = player._clearStageList != null && player._clearStageList.Contains(condition._value);
		}
		else if (condition._type == "min_level")
		{
			// int.Parse throws on a level or value that is not a number, so bad data raises an
			// exception instead of failing the condition.
			isMet = int.Parse(player._lv) >= int.Parse(condition._value);
		}
		else if (condition._type == "min_job_level")
		{
			isMet = int.Parse(player._lv_job) >= int.Parse(condition._value);
		}
		else if (condition._type == "job")
		{
			isMet = player._job.ToLower() == condition._value.ToLower();
		}
		else if (condition._type == "equip_item_type")
		{
			// With an item id given, only that item's type counts; without one, any single worn
			// item of the type is enough.
			if (equipItemId != null)
			{
				isMet = IsItemType(equipItemId, condition._value);
			}
			else
			{
				isMet = player._equipmentItemList != null && player._equipmentItemList.Exists(x => IsItemType(x._item_id, condition._value));
			}
		}
		else if (condition._type == "own_item")
		{
			// Copies in the inventory, equipment and bag lists add up; for example, a stack of "2"
			// in the inventory plus one equipped copy with an empty amount gives 3. An empty
			// AMOUNT needs one copy.
			int amount = CountItem(player._inventoryItemList, condition._value) + CountItem(player._equipmentItemList, condition._value) + CountItem(player._bagItemList, condition._value);
			isMet = amount >= (condition._amount == string.Empty ? 1 : int.Parse(condition._amount));
		}
		return isMet ? "success" : "conditionNotMet:" + condition._type;
	}

	private bool IsItemType(string itemId, string type)
	{
		Item item = itemManager.Find_Item(itemId);
		return item != null && item._type == type;
	}

	private int CountItem(List<InventoryItem> itemList, string itemId)
	{
		int amount = 0;
		for (int i = 0; itemList != null && i < itemList.Count; i++)
		{
			if (itemList[i]._item_id == itemId)
				amount += itemList[i]._amount == string.Empty ? 1 : int.Parse(itemList[i]._amount);
		}
		return amount;
	}

	/// <summary>
	/// The group made of exactly one condition of this type, value and amount, joined by operatorType.
	/// </summary>
	public ConditionGroup GetConditionGroupFromAllConditionGroupByTypeValueAmount(string type, string value, string amount, string operatorType)
	{
		// Amount must match as a string too, so an empty amount only finds groups whose amount is
		// also empty; the first match in load order wins.
		return _groupList.Find(x => x._operator == operatorType && x._conditionList.Count == 1
			&& x._conditionList[0]._type == type && x._conditionList[0]._value == value && x._conditionList[0]._amount == amount);
	}

	/// <summary>
	/// One such group for each value; null when none is found.
	/// </summary>
	public List<ConditionGroup> GetConditionGroupListFromAllConditionGroupByTypeValueListAmountList(string type, List<string> valueList, string amount, string operatorType)
	{
		List<ConditionGroup> result = new List<ConditionGroup>();
		for (int i = 0; i < valueList.Count; i++)
		{
			ConditionGroup group = GetConditionGroupFromAllConditionGroupByTypeValueAmount(type, valueList[i], amount, operatorType);
			if (group != null)
				result.Add(group);
		}
		// Values without a group are skipped, so the list can be shorter than valueList.
		return result.Count == 0 ? null : result;
	}

	/// <summary>
	/// The own_item conditions of the groups, in order. Without refine, recipes are left out: a
	/// recipe is the key of the craft, not a material.
	/// </summary>
	public List<Condition> Get_CraftMaterialByConditionGroupList(List<string> conditionGroupIdList, bool refine)
	{
		GetAllComponent();
		List<Condition> result = new List<Condition>();
		foreach (Condition condition in GetConditions(conditionGroupIdList))
		{
			if (condition._type != "own_item")
				continue;
			Item item = itemManager.Find_Item(condition._value);
			// A material whose item id is not found is kept, since it cannot be shown to be a
			// recipe.
			if (!refine && item != null && item._type == "recipe")
				continue;
			result.Add(condition);
		}
		return result;
	}

	public string Get_EquipTypeOfAbilitySphere(List<string> conditionGroupIdList)
	{
		return GetConditionValue(conditionGroupIdList, "equip_item_type", string.Empty);
	}

	public string Get_RequireLevelOfItem(List<string> conditionGroupIdList)
	{
		return GetConditionValue(conditionGroupIdList, "min_level", "1");
	}

	public string Get_RequireJobLevelOfItem(List<string> conditionGroupIdList)
	{
		return GetConditionValue(conditionGroupIdList, "min_job_level", "1");
	}

	private string GetConditionValue(List<string> conditionGroupIdList, string type, string defaultValue)
	{
		// The first condition of this type wins, searching the groups in the order given and each
		// group's conditions in load order.
		Condition condition = GetConditions(conditionGroupIdList).Find(x => x._type == type);
		return condition == null ? defaultValue : condition._value;
	}

	private List<Condition> GetConditions(List<string> conditionGroupIdList)
	{
		List<Condition> result = new List<Condition>();
		for (int i = 0; conditionGroupIdList != null && i < conditionGroupIdList.Count; i++)
		{
			ConditionGroup group = _groupList.Find(x => x._id == conditionGroupIdList[i]);
			if (group != null)
				result.AddRange(group._conditionList);
		}
		return result;
	}

	/// <summary>
	/// The sibling managers under Game_System_Manager.
	/// </summary>
	private void GetAllComponent()
	{
		if (characterManager == null)
			characterManager = transform.parent.GetComponentInChildren<CharacterManager>();
		if (itemManager == null)
			itemManager = transform.parent.GetComponentInChildren<ItemManager>();
	}
}
