using UnityEngine;
using System.Collections.Generic;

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
		foreach (string talentId in GameDataUtility.getCharacterRowIdsFromXml(_xml, characterId, "TALENT"))
		{
			if (talent_manager == null)
			{
				talent_manager = transform.parent.GetComponentInChildren<TalentManager>();
			}
			Talent talent = talent_manager._list.Find(x => x._id == talentId);
			if (talent != null)
			{
				talentList.Add(talent);
			}
		}
		return talentList;
	}
}
