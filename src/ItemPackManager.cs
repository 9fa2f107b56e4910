/*
 * Builds the shop pack table from XML. Each ITEM_PACK row becomes an ItemPack with its prices,
 * shop positions and the things it gives, read from its ITEM_IN_PACK children.
 * SelectItemPackByIdAndPosition then searches _list in load order. A second load appends the rows
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class ItemPackManager : MonoBehaviour
{
	public List<ItemPack> _list = new List<ItemPack>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "ITEM_PACK"))
		{
			ItemPack itemPack = new ItemPack();
			itemPack._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			itemPack._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			itemPack._icon = GameDataUtility.getAttributeFromXmlNode(_element, "ICON", string.Empty);
			itemPack._rarity = GameDataUtility.getAttributeFromXmlNode(_element, "RARITY", string.Empty);
			itemPack._cashPrice = GameDataUtility.getAttributeFromXmlNode(_element, "CASH_PRICE", "0");
			itemPack._gemPrice = GameDataUtility.getAttributeFromXmlNode(_element, "GEM_PRICE", "0");
			itemPack._productId = GameDataUtility.getAttributeFromXmlNode(_element, "PRODUCT_ID", string.Empty);
			itemPack._desc = GameDataUtility.getAttributeFromXmlNode(_element, "DESC", string.Empty);
			itemPack._positionList = GameDataUtility.getListFromXmlNode(_element, "POSITION");
			itemPack._itemInPackList = new List<ItemInPack>();
			// Only direct ITEM_IN_PACK children of the row are read; a pack with none keeps an
			// empty list, not null.
			foreach (XmlNode _itemElement in _element.SelectNodes("ITEM_IN_PACK"))
			{
				ItemInPack itemInPack = new ItemInPack();
				itemInPack._day = GameDataUtility.getAttributeFromXmlNode(_itemElement, "DAY", string.Empty);
				itemInPack._itemId = GameDataUtility.getAttributeFromXmlNode(_itemElement, "ITEM_ID", string.Empty);
				// Unlike the gold and gem fields, a missing ITEM_AMOUNT stays empty text rather
				// than "0".
				itemInPack._itemAmount = GameDataUtility.getAttributeFromXmlNode(_itemElement, "ITEM_AMOUNT", string.Empty);
				itemInPack._goldReceive = GameDataUtility.getAttributeFromXmlNode(_itemElement, "GOLD_RECEIVE", "0");
				itemInPack._gemReceive = GameDataUtility.getAttributeFromXmlNode(_itemElement, "GEM_RECEIVE", "0");
				itemPack._itemInPackList.Add(itemInPack);
			}
			_list.Add(itemPack);
		}
		yield return null;
	}

	/// <summary>
	/// The pack with this id when the tab named position shows it, else null.
	/// </summary>
	public ItemPack SelectItemPackByIdAndPosition(string itemPackId, string position)
	{
		// Both the id and the tab must match; with duplicate ids, the earliest loaded pack that
		// passes both tests is returned.
		return _list.Find(x => x._id == itemPackId && x._positionList.Contains(position));
	}
}
