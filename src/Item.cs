using System.Collections.Generic;

/// <summary>
/// One row of the item table. _name and _desc are localization keys; prices, level, stack size
/// (_max_slot) and sphere slots (_sphere_flag) are kept as text.
/// </summary>
public class Item
{
	public string _id;
	public string _name;
	public string _type;
	public string _subType;
	public string _lv;
	public string _rarity;
	public string _goldPrice;
	public string _gemPrice;
	public string _pvpMedalPrice;
	public string _max_slot;
	public string _sphere_flag;
	public string _craft_chance_up;
	public string _filter;
	public string _desc;
	public List<string> _statusEffectList;
	/// <summary>
	/// Condition group ids to equip or use the item.
	/// </summary>
	public List<string> _conditionList;
}
