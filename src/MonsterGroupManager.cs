/*
 * Builds the monster group table by appending one MonsterGroup per MONSTER_GROUP row to _list, in
 * document order, all before the coroutine's only yield.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class MonsterGroupManager : MonoBehaviour
{
	public List<MonsterGroup> _list = new List<MonsterGroup>();

	public IEnumerator createAndAddToListWithXml(string _xml)
	{
		foreach (XmlNode _element in GameDataUtility.getRowsFromXml(_xml, "MONSTER_GROUP"))
		{
			MonsterGroup group = new MonsterGroup();
			group._id = GameDataUtility.getAttributeFromXmlNode(_element, "ID", string.Empty);
			group._type = GameDataUtility.getAttributeFromXmlNode(_element, "TYPE", string.Empty);
			group._value = GameDataUtility.getAttributeFromXmlNode(_element, "VALUE", string.Empty);
			group._monsterIdList = GameDataUtility.getListFromXmlNode(_element, "MONSTER_ID_LIST");
			// The two lists are read separately, and nothing here checks that they have the same
			// length.
			group._monsterPositionList = GameDataUtility.getListFromXmlNode(_element, "MONSTER_POSITION_LIST");
			_list.Add(group);
		}
		yield return null;
	}
}
