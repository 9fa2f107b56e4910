using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dungeon (_name is a localization key) and its stages. A stage id is the dungeon id, two
/// digits of stage number, a mode digit (0 normal, 1 hard) and a time digit (0 day, 1 night);
/// _groupId is the id without the time digit. A dungeon is a component on its own object under
/// DungeonManager.
/// </summary>
public class Dungeon : MonoBehaviour
{
	public string _id;
	public string _name;
	public string _type;
	public string _value;
	public List<Stage> _stage_list;
}

public class Stage
{
	public string _id;
	public string _groupId;
	public string _detailId;
	public string _difficulty;
	public string _energy;
	public List<string> _condition_id_list;
	public List<string> _treasure_id_list;
	public List<SubStage> _sub_stage_list;
}

/// <summary>
/// A fight inside a stage: one monster group is drawn by weight.
/// </summary>
public class SubStage
{
	public string _id;
	public List<string> _monster_group_id_list;
	public List<int> _monster_group_weight_list;
}
