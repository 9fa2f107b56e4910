/*
 * Builds the learn-skill list for the current player character, binding each detail card to one
 * skill group of the character's job. A card shows the learned skill and its use count, or the
 * group's first skill from SkillManager when nothing in the group is learned. Start looks up both
 * managers and fills the list once, and SetLearnSkillList can be called again to refresh it.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class LearnSkillUIController : MonoBehaviour {
	private CharacterManager character_manager;

	private SkillManager skill_manager;

	public LearnSkillDetail_Setting[] learnSkillDetailList;
	public Atlas_SkillIcon_Controller atlas_controller;

	void Start () {
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		skill_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<SkillManager>();
		SetLearnSkillList ();
	}

	private UIAtlas Get_SkillAtlas(string job){
		return atlas_controller.SelectSkillIconAtlas(job, "combo");
	}

	/// <summary>
	/// Any job other than warrior, mage or thief maps to "4".
	/// </summary>
	private string Get_JobNumber(string job){
		if (job == "warrior") {
			return "1";		
		}
		else if(job == "mage") {
			return "2";		
		}
		else if(job == "thief") {
			return "3";		
		}
		return "4";
	}

	public void SetLearnSkillList(){
		UIAtlas newAtlas = Get_SkillAtlas(character_manager.GetCurrentPlayerCharacter()._job);
		string newJobNumber = Get_JobNumber(character_manager.GetCurrentPlayerCharacter()._job);
		for(int i = 1; i <= learnSkillDetailList.Length; i++){
			// A group id joins 3, the job number, 0 and the 1-based slot, e.g. mage slot 2 gives
			// "3202", and the unlearned fallback id adds a 1 to give "32021".
			string skillGroupId = "3"+newJobNumber+"0"+i;
			Skill skill = character_manager.GetCurrentPlayerCharacter()._learnSkillList.Find(x => x._group_id == skillGroupId);
			if(skill == null){
				//Character does not learn any skill in this group.
				Skill newSkill = skill_manager._list.Find(x => x._skill_group_id == skillGroupId+"1");
				learnSkillDetailList[i - 1].SetSkill(newSkill, null, newAtlas);
			}
			else{
				//Character learn skill in this group
				UsedSkillCount usedSkillCount = character_manager.GetCurrentPlayerCharacter()._learnSkillCountList.Find(x => x.getSkillGroupId().ToString() == skill._skill_group_id);
				learnSkillDetailList[i - 1].SetSkill(skill, usedSkillCount, newAtlas);
			}
		}
	}
}
