/*
 * Reads SKILL rows into Skill components, one new GameObject each, named after the row ID.
 * createWithXml only builds and fills a Skill; createAndAddToListWithXml parents each one under
 * this manager and appends it to _list. A Skill built straight from createWithXml is therefore
 * neither in _list nor under this object. Scalar fields stay text, and the four list fields come
 * from GameDataUtility.getListFromXmlNode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Skill rows are components on their own objects under this manager. _next_lv_id names the
/// _skill_group_id of the next level.
/// </summary>
public class SkillManager : MonoBehaviour
{
	public List<Skill> _list = new List<Skill>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "SKILL"))
		{
			Skill skill = createWithXml(_element);
			skill.transform.parent = this.transform;
			_list.Add(skill);
		}
		yield return null;
	}

	public Skill createWithXml(XmlNode _element)
	{
		// new GameObject() puts the object in the active scene at once, so the caller of
		// createWithXml owns it and must parent or destroy it.
		Skill skill = new GameObject().AddComponent<Skill>();
		skill._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
		skill._skill_group_id = GameDataUtility.getAttributeFromXmlNode(_element, "SKILL_GROUP_ID", string.Empty);
		skill._group_id = GameDataUtility.getAttributeFromXmlNode(_element, "GROUP_ID", string.Empty);
		skill._code = GameDataUtility.getAttributeFromXmlNode(_element, "CODE", string.Empty);
		skill._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
		skill._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
		skill._code_type = GameDataUtility.getAttributeFromXmlNode(_element, "CODE_TYPE", string.Empty);
		skill._animate_name = GameDataUtility.getAttributeFromXmlNode(_element, "ANIMATE_NAME", string.Empty);
		skill._pattern = GameDataUtility.getAttributeFromXmlNode(_element, "PATTERN", string.Empty);
		// LEVEL is given "1", and USE_COUNT and GOLD_PRICE are given "0", while the other text
		// fields get empty strings.
		skill._level = GameDataUtility.getAttributeFromXmlNode(_element, "LEVEL", "1");
		skill._use_count = GameDataUtility.getAttributeFromXmlNode(_element, "USE_COUNT", "0");
		skill._gold_price = GameDataUtility.getAttributeFromXmlNode(_element, "GOLD_PRICE", "0");
		// The next level is named only as text; nothing here checks that a skill with that
		// _skill_group_id exists.
		skill._next_lv_id = GameDataUtility.getAttributeFromXmlNode(_element, "NEXT_LV_ID", string.Empty);
		skill._status_effect_list = GameDataUtility.getListFromXmlNode(_element, "STATUS_EFFECT_LIST");
		skill._talent_list = GameDataUtility.getListFromXmlNode(_element, "TALENT_LIST");
		skill._use_condition_list = GameDataUtility.getListFromXmlNode(_element, "USE_CONDITION_LIST");
		skill._learn_condition_list = GameDataUtility.getListFromXmlNode(_element, "LEARN_CONDITION_LIST");
		skill._desc = GameDataUtility.getAttributeFromXmlNode(_element, "DESC", string.Empty);
		skill._target_type = GameDataUtility.getAttributeFromXmlNode(_element, "TARGET_TYPE", string.Empty);
		skill.gameObject.name = "Skill-" + skill._id;
		return skill;
	}
}
