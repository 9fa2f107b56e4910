using System.Collections.Generic;

/// <summary>
/// A recipe: craft_condition_list holds the condition group ids of its key item and materials,
/// _unlock_condition_list those that show it in the alchemy list.
/// </summary>
public class CraftItem
{
	public string _id;
	public string _name;
	public string _type;
	public string _result_item_id;
	public string _result_item_type;
	public int _chance;
	public int _price;
	public int _min_amount;
	public int _max_amount;
	public List<string> craft_condition_list;
	public List<string> _unlock_condition_list;
}
