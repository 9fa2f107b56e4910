/*
 * Fills one skill card from a Skill, its used-count record and an icon atlas, and SetSkill stores
 * all three and redraws the card at once.
 */
using UnityEngine;
using System;
using com.pelroFen.chaosSphere.common.networkObject;

public class LearnSkillDetail_Setting : MonoBehaviour {
	public UISprite skillSprite;
	public UILabel skillName;
	public UILabel skillCP;
	public UILabel skillDesc;
	public GameObject skillUnlock;
	private Skill currentSkill;
	private UsedSkillCount currentSkillCount;
	private UIAtlas skillAtlas;

	private void ShowSkillDetail(){
		skillSprite.atlas = skillAtlas;
		skillSprite.spriteName = currentSkill._group_id;
		skillName.text = GameWordingUtility.Get_NormalLocalize(currentSkill._name);
		skillDesc.text = Get_SkillDesc(GameWordingUtility.Get_NormalLocalize(currentSkill._desc));
		// A missing count record means the skill isn't learned, so CP shows 0 / 0 and the unlock
		// overlay appears.
		if(currentSkillCount == null){
			skillCP.text = "CP "+0+" / "+0;
			skillUnlock.SetActive(true);
		}
		else{
			// Remaining uses over the total, e.g. _use_count "10" with 3 used gives "CP 7 / 10".
			skillCP.text = "CP "+(int.Parse (currentSkill._use_count)-currentSkillCount.getUsedCount())+" / "+currentSkill._use_count;
			skillUnlock.SetActive(false);
		}
	}

	private string Get_SkillDesc(string value){
		// Keeps the text before the first '#', so "Slash#x2" gives "Slash".
		int chopPosition = value.IndexOf ('#');
		if (chopPosition != -1) {
			value = value.Substring(0, value.IndexOf ('#'));
		} 
		return value;
	}

	public void SetSkill(Skill newSkill, UsedSkillCount newSkillCount, UIAtlas newAtlas){
		currentSkill = newSkill;
		currentSkillCount = newSkillCount;
		skillAtlas = newAtlas;
		ShowSkillDetail ();;
	}
}
