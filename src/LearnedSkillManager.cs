using UnityEngine;
using System.Collections.Generic;
using System.Xml;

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
		if (string.IsNullOrEmpty(_xml))
		{
			return skillList;
		}
		if (skill_manager == null)
		{
			skill_manager = transform.parent.GetComponentInChildren<SkillManager>();
		}
		XmlDocument _xmlDocument = new XmlDocument();
		_xmlDocument.LoadXml(_xml);
		foreach (XmlNode character in _xmlDocument.GetElementsByTagName("CHARACTER"))
		{
			if (GameDataUtility.getAttributeFromXmlNode(character, "ID", string.Empty) != characterId)
			{
				continue;
			}
			foreach (XmlNode node in character.ChildNodes)
			{
				if (node.Name != "SKILL")
				{
					continue;
				}
				string skillId = GameDataUtility.getAttributeFromXmlNode(node, "ID", string.Empty);
				Skill skill = skill_manager._list.Find(x => x._id == skillId);
				if (skill != null)
				{
					skillList.Add(skill);
				}
			}
		}
		return skillList;
	}
}
