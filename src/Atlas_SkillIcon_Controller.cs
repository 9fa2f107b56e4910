using UnityEngine;

/// <summary>
/// Skill and talent icons of the skill panel (UI Root/Camera/Skill_Panel). A skill's or talent's
/// sprite is named after its group id, in the atlas of the current character's job and of its kind
/// (combo, skill or talent). A group id gives the character's learned entry of that group, else the
/// table's; an id gives that entry.
/// </summary>
public class Atlas_SkillIcon_Controller : Atlas_Controller {

	private CharacterManager character_manager;
	private SkillManager skill_manager;
	private TalentManager talent_manager;

	private void GetAllComponent () {
		if (character_manager == null) {
			GameObject system = GameObject.Find("Game_System_Manager");
			character_manager = system.GetComponentInChildren<CharacterManager>();
			skill_manager = system.GetComponentInChildren<SkillManager>();
			talent_manager = system.GetComponentInChildren<TalentManager>();
		}
	}

	public Skill Get_SkillWithSkillGroupId (string skillGroupId) {
		GetAllComponent();
		Skill skill = character_manager.GetCurrentPlayerCharacter()._learnSkillList.Find(x => x._skill_group_id == skillGroupId);
		if (skill == null) {
			skill = skill_manager._list.Find(x => x._skill_group_id == skillGroupId);
		}
		if (skill == null) {
			skill = skill_manager._list.Find(x => x._id == skillGroupId);
		}
		return skill;
	}

	public Talent Get_TalentWithTalentGroupId (string talentGroupId) {
		GetAllComponent();
		Talent talent = character_manager.GetCurrentPlayerCharacter()._learnTalentList.Find(x => x._talent_group_id == talentGroupId);
		if (talent == null) {
			talent = talent_manager._list.Find(x => x._talent_group_id == talentGroupId);
		}
		if (talent == null) {
			talent = talent_manager._list.Find(x => x._id == talentGroupId);
		}
		return talent;
	}

	public UIAtlas SelectSkillIconAtlas (Skill skill) {
		GetAllComponent();
		return SelectSkillIconAtlas(character_manager.GetCurrentPlayerCharacter()._job, skill._type.Contains("combo") ? "combo" : "skill");
	}

	public UIAtlas SelectSkillIconAtlas (string job, string type) {
		string atlasName = "Skill_" + job.ToLower() + "_" + type + "_Atlas";
		return FindAtlas("Skill/" + atlasName, atlasName);
	}

	public string SelectSkillSpriteName (Skill skill) {
		return skill._skill_group_id;
	}

	public UIAtlas SelectTalentIconAtlas (Talent talent) {
		GetAllComponent();
		return SelectSkillIconAtlas(character_manager.GetCurrentPlayerCharacter()._job, "talent");
	}

	public string SelectTalentSpriteName (Talent talent) {
		return talent._talent_group_id;
	}
}
