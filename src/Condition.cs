using System.Collections.Generic;

/// <summary>
/// One requirement: _type is complete_stage, min_level, min_job_level, job, equip_item_type or
/// own_item; _value the stage, level, job, item type or item id; _amount the count for own_item.
/// </summary>
public class Condition
{
	public string _id;
	public string _type;
	public string _value;
	public string _amount;
}

/// <summary>
/// Conditions joined by _operator: op_and needs all of them, op_or one. Tables name groups by id.
/// </summary>
public class ConditionGroup
{
	public string _id;
	public string _operator;
	public List<Condition> _conditionList;
}
