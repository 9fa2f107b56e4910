/*
 * Builds the dungeon table from XML. Each DUNGEON row of the root element becomes a Dungeon
 * component on a new GameObject parented under this manager. Its STAGE children become Stage
 * objects, and their SUB_STAGE children become SubStage objects. Rows are appended to _list, which
 * Get_DungeonListByType filters by type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class DungeonManager : MonoBehaviour
{
	public List<Dungeon> _list = new List<Dungeon>();

	/// <summary>
	/// All rows are parsed in the first step before the single yield, so the table is complete one
	/// frame before the coroutine ends. Nothing clears _list first, so loading twice gives every
	/// dungeon twice.
	/// </summary>
	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "DUNGEON"))
		{
			Dungeon dungeon = new GameObject().AddComponent<Dungeon>();
			dungeon._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			dungeon._name = GameDataUtility.getAttributeFromXmlNode(_element, "NAME", string.Empty);
			dungeon._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			dungeon._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			dungeon._stage_list = new List<Stage>();
			foreach (XmlNode _stageElement in _element.SelectNodes("STAGE"))
			{
				dungeon._stage_list.Add(createStageWithXml(_stageElement));
			}
			dungeon.gameObject.name = "Dungeon-" + dungeon._id;
			dungeon.transform.parent = this.transform;
			_list.Add(dungeon);
		}
		yield return null;
	}

	private Stage createStageWithXml(XmlNode _element)
	{
		Stage stage = new Stage();
		stage._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
		stage._groupId = GameDataUtility.getAttributeFromXmlNode(_element, "GROUP_ID", string.Empty);
		stage._detailId = GameDataUtility.getAttributeFromXmlNode(_element, "DETAIL_ID", string.Empty);
		// An absent DIFFICULTY reads as "normal" and an absent ENERGY as "0"; absent ids stay
		// empty.
		stage._difficulty = GameDataUtility.getAttributeFromXmlNode(_element, "DIFFICULTY", "normal");
		stage._energy = GameDataUtility.getAttributeFromXmlNode(_element, "ENERGY", "0");
		stage._condition_id_list = GameDataUtility.getListFromXmlNode(_element, "CONDITION_LIST");
		stage._treasure_id_list = GameDataUtility.getListFromXmlNode(_element, "TREASURE_LIST");
		stage._sub_stage_list = new List<SubStage>();
		foreach (XmlNode _subElement in _element.SelectNodes("SUB_STAGE"))
		{
			SubStage subStage = new SubStage();
			subStage._id = GameDataUtility.getAttributeFromXmlNode(_subElement, "ID", string.Empty);
			subStage._monster_group_id_list = GameDataUtility.getListFromXmlNode(_subElement, "MONSTER_GROUP_LIST");
			// Weights go through int.Parse, so a non-numeric entry throws. Ids and weights are
			// read separately, so "a,b" with "3" gives two ids and one weight.
			subStage._monster_group_weight_list = GameDataUtility.getIntListFromXmlNode(_subElement, "MONSTER_GROUP_WEIGHT_LIST");
			stage._sub_stage_list.Add(subStage);
		}
		return stage;
	}

	/// <summary>
	/// The dungeons of a type, in table order.
	/// </summary>
	public List<Dungeon> Get_DungeonListByType(string type)
	{
		// The type match is exact and case-sensitive; FindAll returns a new list, empty when no
		// dungeon has the type.
		return _list.FindAll(x => x._type == type);
	}
}
