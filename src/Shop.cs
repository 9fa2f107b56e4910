/*
 * Unity component describing a shop, with string header fields and item and item-pack data spread
 * across separate lists, prices and amounts held as ints.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop : MonoBehaviour {
	public string _id;
	public string _name;
	public string _type;
	public string _level;
	public string _startDate;
	public string _endDate;

	public List<Item> _itemList;
	public List<int> _itemAmountList;
	public List<string> _itemCurrencyTypeList;
	public List<int> _itemSalePriceList;
	public List<int> _exchangeItemAmountList;
	/// <summary>
	/// Item packs keep their own currency, amount and price lists, apart from the single-item lists
	/// above.
	/// </summary>
	public List<ItemPack> _itemPackList;
	public List<string> _itemPackCurrencyTypeList;
	public List<int> _itemPackAmountList;
	public List<int> _itemPackSalePriceList;

}
