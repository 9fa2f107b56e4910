using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads a character's learned talents from a TALENT_LIST table (CHARACTER @ID / TALENT @ID); each
/// id is a talent group id of the Talent table.
/// </summary>
public class LearnedTalentManager : MonoBehaviour
{
	public TalentManager talent_manager;

	public List<Talent> createListWithXml(string _xml, string characterId)
	{
		List<Talent> talentList = new List<Talent>();
		if (string.IsNullOrEmpty(_xml))
		{
			return talentList;
		}
		if (talent_manager == null)
		{
			talent_manager = transform.parent.GetComponentInChildren<TalentManager>();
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
				if (node.Name != "TALENT")
				{
					continue;
				}
				string talentId = GameDataUtility.getAttributeFromXmlNode(node, "ID", string.Empty);
				Talent talent = talent_manager._list.Find(x => x._id == talentId);
				if (talent != null)
				{
					talentList.Add(talent);
				}
			}
		}
		return talentList;
	}
}
