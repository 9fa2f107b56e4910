/*
 * Reads TREASURE rows into plain Treasure objects, without GameObjects, and appends them to _list.
 * Gold, gem and their weights stay text, while item amounts and weights are parsed to int as they
 * are read. Everything is parsed before the coroutine's single yield.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class TreasureManager : MonoBehaviour
{
	public List<Treasure> _list = new List<Treasure>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "TREASURE"))
		{
			Treasure treasure = new Treasure();
			treasure._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			treasure._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			treasure._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			treasure._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			// LV is given "1", and gold, gem and their weights are given "0".
			treasure._lv = GameDataUtility.getAttributeFromXmlNode(_element, "LV", "1");
			treasure._gold = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD", "0");
			treasure._gold_weight = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD_WEIGHT", "0");
			treasure._gem = GameDataUtility.getAttributeFromXmlNode(_element, "GEM", "0");
			treasure._gem_weight = GameDataUtility.getAttributeFromXmlNode(_element, "GEM_WEIGHT", "0");
			treasure._item_id = new List<string>();
			treasure._item_amount = new List<int>();
			treasure._item_weight = new List<int>();
			foreach (XmlNode _itemElement in _element.SelectNodes("ITEM"))
			{
				treasure._item_id.Add(GameDataUtility.getAttributeFromXmlNode(_itemElement, "ID", string.Empty));
				// int.Parse throws on an AMOUNT or WEIGHT that is not an integer, which ends the
				// load partway through; rows added before stay in _list, and the current row is
				// not added.
				treasure._item_amount.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_itemElement, "AMOUNT", "1")));
				treasure._item_weight.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_itemElement, "WEIGHT", "0")));
			}
			_list.Add(treasure);
		}
		yield return null;
	}
}
