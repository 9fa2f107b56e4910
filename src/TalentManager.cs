/*
 * Reads TALENT rows into plain Talent objects and appends them to _list. No GameObjects are made,
 * so nothing appears under this manager. LEVEL is given "1" and the other text fields empty
 * strings. All parsing happens before the coroutine's single yield.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class TalentManager : MonoBehaviour
{
	public List<Talent> _list = new List<Talent>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "TALENT"))
		{
			Talent talent = new Talent();
			talent._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			talent._talent_group_id = GameDataUtility.getAttributeFromXmlNode(_element, "TALENT_GROUP_ID", string.Empty);
			talent._group_id = GameDataUtility.getAttributeFromXmlNode(_element, "GROUP_ID", string.Empty);
			talent._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			talent._level = GameDataUtility.getAttributeFromXmlNode(_element, "LEVEL", "1");
			// Levels are linked only by this text; nothing here checks that the named next level
			// exists.
			talent._next_lv_id = GameDataUtility.getAttributeFromXmlNode(_element, "NEXT_LV_ID", string.Empty);
			talent._status_effect_list = GameDataUtility.getListFromXmlNode(_element, "STATUS_EFFECT_LIST");
			talent._learn_condition_list = GameDataUtility.getListFromXmlNode(_element, "LEARN_CONDITION_LIST");
			talent._desc = GameDataUtility.getAttributeFromXmlNode(_element, "DESC", string.Empty);
			_list.Add(talent);
		}
		yield return null;
	}
}
