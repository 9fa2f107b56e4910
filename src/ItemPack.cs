using System.Collections.Generic;

/// <summary>
/// A pack sold for cash (_cashPrice in hundredths, _productId the store SKU) or gems.
/// _positionList names the shop tabs that show it.
/// </summary>
public class ItemPack
{
	public string _id;
	public string _name;
	public string _icon;
	public string _rarity;
	public string _cashPrice;
	public string _gemPrice;
	public string _productId;
	public string _desc;
	public List<string> _positionList;
	public List<ItemInPack> _itemInPackList;
}

/// <summary>
/// One thing a pack gives; _day is set for packs paid out day by day.
/// </summary>
public class ItemInPack
{
	public string _day;
	public string _itemId;
	public string _itemAmount;
	public string _goldReceive;
	public string _gemReceive;
}
