using System.Collections.Generic;

/// <summary>
/// One talent level. _talent_group_id names this level; _next_lv_id the _talent_group_id of the
/// next one.
/// </summary>
public class Talent
{
	public string _id;
	public string _talent_group_id;
	public string _group_id;
	public string _name;
	public string _level;
	public string _next_lv_id;
	public List<string> _status_effect_list;
	public List<string> _learn_condition_list;
	public string _desc;
}
