// A condition on an attribute is a key/value pair like the attribute itself ("less-hp" = 40), and
// Monster_PvPAi reads both with the same finders, so the two names are one type.
global using PvPAiCondition = PvPAiAttribute;
using System.Collections.Generic;

public class PvPAiCharacter
{
	public string _job;
	public List<PvPAiAction> actionList;
}

/// <summary>
/// One move of the bot; ids "1" and "2" are always available, others match a learned skill's
/// _group_id.
/// </summary>
public class PvPAiAction
{
	public string _id;
	public string _type;
	public List<PvPAiAttribute> _attributeList;
}

/// <summary>
/// A weight, chance or cooldown (_key) and its value; _conditionList holds the "condition-subject"
/// pairs that must all hold for it to apply.
/// </summary>
public class PvPAiAttribute
{
	public string _key;
	public string _value;
	public List<PvPAiCondition> _conditionList;
}
