/*
 * Loads crafting recipes from the CRAFT rows of an XML table and finds them by the condition
 * groups they need. Missing numeric columns fall back to chance 100, price 0 and amounts of 1, and
 * int.Parse throws on a value that is not a number. Both lookups return the first matching recipe
 * in load order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class CraftManager : MonoBehaviour
{
	public List<CraftItem> _list = new List<CraftItem>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "CRAFT"))
		{
			CraftItem craftItem = new CraftItem();
			craftItem._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			craftItem._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			craftItem._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			craftItem._result_item_id = GameDataUtility.getAttributeFromXmlNode(_element, "RESULT_ITEM_ID", string.Empty);
			craftItem._result_item_type = GameDataUtility.getAttributeFromXmlNode(_element, "RESULT_ITEM_TYPE", string.Empty);
			craftItem._chance = int.Parse(GameDataUtility.getAttributeFromXmlNode(_element, "CHANCE", "100"));
			craftItem._price = int.Parse(GameDataUtility.getAttributeFromXmlNode(_element, "PRICE", "0"));
			craftItem._min_amount = int.Parse(GameDataUtility.getAttributeFromXmlNode(_element, "MIN_AMOUNT", "1"));
			craftItem._max_amount = int.Parse(GameDataUtility.getAttributeFromXmlNode(_element, "MAX_AMOUNT", "1"));
			craftItem.craft_condition_list = GameDataUtility.getListFromXmlNode(_element, "CRAFT_CONDITION_LIST");
			craftItem._unlock_condition_list = GameDataUtility.getListFromXmlNode(_element, "UNLOCK_CONDITION_LIST");
			_list.Add(craftItem);
		}
		yield return null;
	}

	/// <summary>
	/// The first recipe that needs this condition group; null when none does.
	/// </summary>
	public CraftItem GetCraftItemByConditionGroupId(string conditionGroupId)
	{
		// Several recipes may share a group, for example a common key item, and then the one
		// loaded first is returned.
		return _list.Find(x => x.craft_condition_list.Contains(conditionGroupId));
	}

	/// <summary>
	/// The recipe whose craft conditions are exactly these groups, in any order.
	/// </summary>
	public CraftItem GetCraftItemByConditionGroupList(List<ConditionGroup> conditionGroupList)
	{
		// Equal counts plus containment give an order-free match: a recipe with groups [A, B] is
		// found for B, A, but not for A alone or for A, B, C.
		return _list.Find(x => x.craft_condition_list.Count == conditionGroupList.Count
			&& conditionGroupList.TrueForAll(group => x.craft_condition_list.Contains(group._id)));
	}
}
