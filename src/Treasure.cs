using System.Collections.Generic;

/// <summary>
/// A chest: gold, gem and each item are drawn by weight; amounts and weights are text except the
/// item lists, which run by index.
/// </summary>
public class Treasure
{
	public string _id;
	public string _name;
	public string _type;
	public string _value;
	public string _lv;
	public string _gold;
	public string _gold_weight;
	public string _gem;
	public string _gem_weight;
	public List<string> _item_id;
	public List<int> _item_amount;
	public List<int> _item_weight;
}
