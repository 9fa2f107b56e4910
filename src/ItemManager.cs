/*
 * Builds the item table from XML text and looks rows up by id. createAndAddToListWithXml turns
 * each ITEM row into an Item through createWithXml, appends it to _list and files it in _index
 * under its id. Find_Item reads only _index, so a row is found only if it was loaded through
 * createAndAddToListWithXml. A second load appends rows rather than replacing them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class ItemManager : MonoBehaviour
{
	public List<Item> _list = new List<Item>();
	/// <summary>
	/// For a duplicate id the later row wins here, while _list keeps both.
	/// </summary>
	private Dictionary<string, Item> _index = new Dictionary<string, Item>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "ITEM"))
		{
			Item item = createWithXml(_element);
			_list.Add(item);
			_index[item._id] = item;
		}
		// The whole table is parsed before this single yield, so one resume of the coroutine does
		// all the work.
		yield return null;
	}

	public Item createWithXml(XmlNode _element)
	{
		Item item = new Item();
		item._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
		item._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
		item._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
		item._subType = GameDataUtility.getAttributeFromXmlNode(_element, "SUB_TYPE", string.Empty);
		// Missing attributes fall back to these defaults, so a row without LV reads "1" and one
		// without MAX_SLOT reads "1".
		item._lv = GameDataUtility.getAttributeFromXmlNode(_element, "LV", "1");
		item._rarity = GameDataUtility.getAttributeFromXmlNode(_element, "RARITY", string.Empty);
		item._goldPrice = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD_PRICE", "0");
		item._gemPrice = GameDataUtility.getAttributeFromXmlNode(_element, "GEM_PRICE", "0");
		item._pvpMedalPrice = GameDataUtility.getAttributeFromXmlNode(_element, "PVP_MEDAL_PRICE", "0");
		item._max_slot = GameDataUtility.getAttributeFromXmlNode(_element, "MAX_SLOT", "1");
		item._sphere_flag = GameDataUtility.getAttributeFromXmlNode(_element, "SPHERE_FLAG", "0");
		item._craft_chance_up = GameDataUtility.getAttributeFromXmlNode(_element, "CRAFT_CHANCE_UP", "0");
		item._filter = GameDataUtility.getAttributeFromXmlNode(_element, "FILTER", string.Empty);
		item._desc = GameDataUtility.getAttributeFromXmlNode(_element, "DESC", string.Empty);
		item._statusEffectList = GameDataUtility.getListFromXmlNode(_element, "STATUS_EFFECT_LIST");
		item._conditionList = GameDataUtility.getListFromXmlNode(_element, "CONDITION_LIST");
		return item;
	}

	/// <summary>
	/// Null for an id that is not in the table.
	/// </summary>
	public Item Find_Item(string itemId)
	{
		Item result = null;
		// Dictionary.TryGetValue throws on a null key, hence the check; a miss leaves result null.
		if (itemId != null)
			_index.TryGetValue(itemId, out result);
		return result;
	}
}
