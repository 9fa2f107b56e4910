/*
 * Builds the arena bot table from CHARACTER rows, one PvPAiCharacter per row keyed by JOB. Each
 * ACTION child becomes a PvPAiAction, and createAttributeListWithXml reads the action's ATTRIBUTE
 * children.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The arena bot's action table, one entry per job.
/// </summary>
public class PvPAiManager : MonoBehaviour
{
	public List<PvPAiCharacter> _list = new List<PvPAiCharacter>();

	public IEnumerator createCharacterAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "CHARACTER"))
		{
			PvPAiCharacter character = new PvPAiCharacter();
			character._job = GameDataUtility.getAttributeFromXmlNode(_element, "JOB", string.Empty);
			character.actionList = new List<PvPAiAction>();
			// Only direct ACTION children are read; a row without any gets an empty action list.
			foreach (XmlNode _actionElement in _element.SelectNodes("ACTION"))
			{
				PvPAiAction action = new PvPAiAction();
				action._id = GameDataUtility.getAttributeFromXmlNode(_actionElement, "ID", string.Empty);
				action._type = GameDataUtility.getAttributeFromXmlNode(_actionElement, "TYPE", string.Empty);
				action._attributeList = createAttributeListWithXml(_actionElement.SelectNodes("ATTRIBUTE"));
				character.actionList.Add(action);
			}
			_list.Add(character);
		}
		yield return null;
	}

	/// <summary>
	/// Recursive: each CONDITION under an attribute is read as another attribute with KEY and
	/// VALUE, then its own CONDITION children in turn, so conditions can nest to any depth. An
	/// empty node list gives an empty list.
	/// </summary>
	private List<PvPAiAttribute> createAttributeListWithXml(XmlNodeList _nodeList)
	{
		List<PvPAiAttribute> attributeList = new List<PvPAiAttribute>();
		foreach (XmlNode _element in _nodeList)
		{
			PvPAiAttribute attribute = new PvPAiAttribute();
			attribute._key = GameDataUtility.getAttributeFromXmlNode(_element, "KEY", string.Empty);
			attribute._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			attribute._conditionList = createAttributeListWithXml(_element.SelectNodes("CONDITION"));
			attributeList.Add(attribute);
		}
		return attributeList;
	}
}
