using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level and price are strings, while the typed Status and effect lists sit beside the raw id
/// lists.
/// </summary>
public class Skill : MonoBehaviour {
	public string _id;
	public string _skill_group_id;
	public string _group_id;
	public string _code;
	public string _name;
	public string _type;					//Enum. Status, Talent
	public string _code_type;				//Enum. Dungeon, Raid, World, FWC, ALL
	public string _animate_name;
	public string _pattern;
	public string _level;
	public string _use_count;
	public string _gold_price;
	/// <summary>
	/// Links this skill to the entry for its next level.
	/// </summary>
	public string _next_lv_id;
	public List<string> _status_effect_list;
	public List<string> _talent_list;
	public List<string> _use_condition_list;
	public List<string> _learn_condition_list;
	public string _desc;
	public string _target_type;				//Enum. ME, ONE, ALL


	/// <summary>
	/// Typed objects below are held separately from the string id lists above, so the two can
	/// disagree.
	/// </summary>
	public Status _status;
	public List<BuffEffect> _buffEffectList;			//Skill에 소속된 버프효과
	public List<StatusEffect> _statusEffectList;
	public List<Talent> _skillTalentList;			//Skill에 소속된 특기셋(SkillTalent)
}
