/*
 * Builds Shop components from SHOP rows, resolving each ITEM through ItemManager and each
 * ITEM_PACK through ItemPackManager, then answers lookups over _list. Each shop keeps parallel
 * lists, where index i of every item list, and of every pack list, describes the same entry. Ids
 * are compared as text, so an int argument matches only an ID written without leading zeros or
 * spaces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// Shop rows are components on their own objects under this manager. Items and packs are looked
/// up in ItemManager and ItemPackManager, so both tables are built first. Shop id lookups answer 0
/// when nothing matches.
/// </summary>
public class ShopManager : MonoBehaviour
{
	public List<Shop> _list = new List<Shop>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		// Both managers are searched for on the parent's hierarchy when the coroutine runs; if one
		// is not there, the reference is null and the first ITEM or ITEM_PACK throws.
		ItemManager itemManager = transform.parent.GetComponentInChildren<ItemManager>();
		ItemPackManager itemPackManager = transform.parent.GetComponentInChildren<ItemPackManager>();
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "SHOP"))
		{
			Shop shop = new GameObject().AddComponent<Shop>();
			shop._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			shop._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			shop._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			shop._level = GameDataUtility.getAttributeFromXmlNode(_element, "LEVEL", "1");
			shop._startDate = GameDataUtility.getAttributeFromXmlNode(_element, "START_DATE", string.Empty);
			shop._endDate = GameDataUtility.getAttributeFromXmlNode(_element, "END_DATE", string.Empty);
			shop._itemList = new List<Item>();
			shop._itemAmountList = new List<int>();
			shop._itemCurrencyTypeList = new List<string>();
			shop._itemSalePriceList = new List<int>();
			shop._exchangeItemAmountList = new List<int>();
			foreach (XmlNode _itemElement in _element.SelectNodes("ITEM"))
			{
				shop._itemList.Add(itemManager.Find_Item(GameDataUtility.getAttributeFromXmlNode(_itemElement, "ID", string.Empty)));
				// int.Parse throws on an AMOUNT, SALE_PRICE or EXCHANGE_AMOUNT that is not an
				// integer, which ends the load at this row.
				shop._itemAmountList.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_itemElement, "AMOUNT", "1")));
				shop._itemCurrencyTypeList.Add(GameDataUtility.getAttributeFromXmlNode(_itemElement, "CURRENCY_TYPE", "gold"));
				shop._itemSalePriceList.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_itemElement, "SALE_PRICE", "0")));
				shop._exchangeItemAmountList.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_itemElement, "EXCHANGE_AMOUNT", "0")));
			}
			shop._itemPackList = new List<ItemPack>();
			shop._itemPackCurrencyTypeList = new List<string>();
			shop._itemPackAmountList = new List<int>();
			shop._itemPackSalePriceList = new List<int>();
			foreach (XmlNode _packElement in _element.SelectNodes("ITEM_PACK"))
			{
				string itemPackId = GameDataUtility.getAttributeFromXmlNode(_packElement, "ID", string.Empty);
				// List.Find gives null for an unknown pack id. The null is still added, so the
				// four pack lists stay aligned, and the lookups below skip null entries.
				shop._itemPackList.Add(itemPackManager._list.Find(x => x._id == itemPackId));
				shop._itemPackCurrencyTypeList.Add(GameDataUtility.getAttributeFromXmlNode(_packElement, "CURRENCY_TYPE", "cash"));
				shop._itemPackAmountList.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_packElement, "AMOUNT", "-1")));
				shop._itemPackSalePriceList.Add(int.Parse(GameDataUtility.getAttributeFromXmlNode(_packElement, "SALE_PRICE", "0")));
			}
			shop.gameObject.name = "Shop-" + shop._id;
			shop.transform.parent = this.transform;
			_list.Add(shop);
		}
		yield return null;
	}

	public Shop GetShopWithShopId(int shopId)
	{
		return _list.Find(x => x._id == shopId.ToString());
	}

	/// <summary>
	/// True when a material shop sells every item of the list.
	/// </summary>
	public bool CheckHaveItemListInMaterialShop(List<ItemAmount> itemAmountList)
	{
		List<Shop> materialShopList = _list.FindAll(x => x._type == "material");
		// An empty list passes, and each item may come from a different material shop; for
		// example, items 5 and 9 pass if one material shop sells 5 and another sells 9.
		return itemAmountList.TrueForAll(itemAmount => materialShopList.Exists(shop => HaveItem(shop, itemAmount.getItemId().ToString())));
	}

	/// <summary>
	/// The amount of the pack the shop offers (-1 for no limit), 0 when it does not offer it.
	/// </summary>
	public int Get_ItemPackAmount(int shopId, int itemPackId)
	{
		Shop shop = GetShopWithShopId(shopId);
		// Example: shop 3 holds packs [null, pack 20] and itemPackId is 20, which gives index 1
		// and so _itemPackAmountList[1]. An unknown shop or pack gives index -1 and the answer 0.
		int index = shop == null ? -1 : shop._itemPackList.FindIndex(x => x != null && x._id == itemPackId.ToString());
		return index == -1 ? 0 : shop._itemPackAmountList[index];
	}

	public int Get_ShopIdWithItemId(string itemId)
	{
		// The first shop in table order that sells the item wins; its ID must parse as an integer
		// or int.Parse throws.
		Shop shop = _list.Find(x => HaveItem(x, itemId));
		return shop == null ? 0 : int.Parse(shop._id);
	}

	public int Get_ShopIdWithItemPackId(string itemPackId)
	{
		Shop shop = _list.Find(x => x._itemPackList.Exists(pack => pack != null && pack._id == itemPackId));
		return shop == null ? 0 : int.Parse(shop._id);
	}

	public int Get_ShopIdWithShopIdAndItemId(string shopId, string itemId)
	{
		Shop shop = _list.Find(x => x._id == shopId);
		// The id comes back only when that exact shop sells the item, so 0 covers both an unknown
		// shop and a shop without the item.
		return shop != null && HaveItem(shop, itemId) ? int.Parse(shop._id) : 0;
	}

	private bool HaveItem(Shop shop, string itemId)
	{
		return shop._itemList.Exists(x => x != null && x._id == itemId);
	}
}
