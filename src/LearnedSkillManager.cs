using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads a character's learned skills from a SKILL_LIST table (CHARACTER @ID / SKILL @ID); each id
/// is the id of a Skill table row.
/// </summary>
public class LearnedSkillManager : MonoBehaviour
{
	public SkillManager skill_manager;

	public List<Skill> createListWithXml(string _xml, string characterId)
	{
		List<Skill> skillList = new List<Skill>();
		foreach (string skillId in GameDataUtility.getCharacterRowIdsFromXml(_xml, characterId, "SKILL"))
		{
			if (skill_manager == null)
			{
				skill_manager = transform.parent.GetComponentInChildren<SkillManager>();
			}
			Skill skill = skill_manager._list.Find(x => x._id == skillId);
			if (skill != null)
			{
				skillList.Add(skill);
			}
		}
		return skillList;
	}
}
