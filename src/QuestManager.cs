/*
 * Builds the quest table from QUEST rows. Each quest is a Quest component on a new GameObject
 * named "Quest-" plus its id, parented under this manager and also kept in _list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Quest rows are components on their own objects under this manager.
/// </summary>
public class QuestManager : MonoBehaviour
{
	public List<Quest> _list = new List<Quest>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "QUEST"))
		{
			Quest quest = new GameObject().AddComponent<Quest>();
			quest._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			quest._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			quest._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			// A row without these attributes reads "1" and "0". Quest_Tab_Controller's amount of 5
			// then stays 5 * 1 + 0 = 5.
			quest._multiplier = GameDataUtility.getAttributeFromXmlNode(_element, "MULTIPLIER", "1");
			quest._adder = GameDataUtility.getAttributeFromXmlNode(_element, "ADDER", "0");
			quest._accept_conditionList = GameDataUtility.getListFromXmlNode(_element, "ACCEPT_CONDITION_LIST");
			quest.finish_conditionList = GameDataUtility.getListFromXmlNode(_element, "FINISH_CONDITION_LIST");
			quest.gameObject.name = "Quest-" + quest._id;
			// The quest objects sit under this manager in the hierarchy and are destroyed along
			// with it.
			quest.transform.parent = this.transform;
			_list.Add(quest);
		}
		yield return null;
	}
}
