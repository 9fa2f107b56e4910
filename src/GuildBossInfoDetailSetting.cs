/*
 * Fills one guild-boss member row with name, level, score and a portrait. A guild-master tag in
 * yellow NGUI colour markup is appended after the name when the flag says so. The portrait sprite
 * name is built from the member's gender and job.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class GuildBossInfoDetailSetting : MonoBehaviour {

	public UILabel memberNameText;
	public UILabel memberLevelText;
	public UILabel memberScoreText;
	public UISprite memberSprite;

	private GuildBossCharacterData memberData;
	private bool isMemberIsMaster;

	private void SetDetail(){
		memberNameText.text = memberData.getName();
		if(isMemberIsMaster){
			memberNameText.text += " [FFFF00][" + Localization.Get("label_guildmaster") + "][-]";
		}
		memberLevelText.text = Localization.Get("label_lv") +" "+ memberData.getLevel();
		memberScoreText.text = Localization.Get("label_score") +" "+ memberData.getGuildScore();
		memberSprite.spriteName = "Player_icon_"+ memberData.getGender() +"_"+ memberData.getJob();
	}

	/// <summary>
	/// Stores the flag and data before SetDetail runs, since SetDetail reads only these fields;
	/// calling it again redraws the row.
	/// </summary>
	public void SetMemberDetail(bool _isMemberIsMaster,GuildBossCharacterData value){
		isMemberIsMaster = _isMemberIsMaster;
		memberData = value;
		SetDetail();
	}
}
