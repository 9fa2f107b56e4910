/*
 * Fills one guild member row and decides its buttons from three flags: whether the row is the
 * guild master, whether the viewer is the master, and whether the row is the viewer's own.
 * Callbacks from the caller's list are bound to those buttons by position. SetMemberDetail stores
 * everything and then redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class GuildMemberDetailSetting : MonoBehaviour {

	public UILabel memberNameText;
	public UILabel memberLevelText;
	public UILabel memberPowerText;
	public UILabel memberActiveTimeText;
	public UILabel kickButtonText;
	public UILabel visitButtonText;
	public UISprite memberSprite;
	public UISprite memberPvpRankSprite;
	public UIButton kickButton;
	public UIButton visitButton;

	/// <summary>
	/// Caller-supplied callbacks used by position: a master viewing another member needs two
	/// entries (kick, visit), an own row or a visit-only row needs one, and a master's own row
	/// needs none.
	/// </summary>
	private List<EventDelegate.Callback> eventList;
	private GuildMember currentMember;
	private bool isMemberIsMaster;
	private bool isOwnDetail;
	private bool isYouIsMaster;

	private void SetDetail(){
		memberNameText.text = currentMember.getBriefCharacter().getName();
		if(isMemberIsMaster){
			memberNameText.text += " [FFFF00][" + Localization.Get("label_guildmaster") + "][-]";
		}
		memberLevelText.text = Localization.Get("label_lv") +" "+ currentMember.getBriefCharacter().getLevel();
		memberPowerText.text = Localization.Get("label_power") +" "+ currentMember.getPower();
		memberActiveTimeText.text = GameWordingUtility.Get_NormalLocalize("label_lastactive") + " : " + currentMember.getLastActiveTime();
		memberSprite.spriteName = "Player_icon_"+ currentMember.getBriefCharacter().getGender() +"_"+ currentMember.getBriefCharacter().getJob();
		memberPvpRankSprite.spriteName = GameWordingUtility.Get_BadgeSprite(currentMember.getPvpRank());
		SetButton();
	}

	/// <summary>
	/// Master viewing another member: expel uses entry 0 and visit uses entry 1. Master's own row:
	/// both buttons are hidden. Own row for a non-master: the kick button becomes leave with entry
	/// 0. Anyone else: only visit, with entry 0. Each onClick is cleared before the add, so a
	/// reused row does not pile up callbacks.
	/// </summary>
	private void SetButton(){
		if(isYouIsMaster){
			if(isOwnDetail){
				kickButton.gameObject.SetActive(false);
				visitButton.gameObject.SetActive(false);
			}else{
				kickButton.gameObject.SetActive(true);
				kickButton.onClick.Clear();
				EventDelegate.Add(kickButton.onClick,eventList[0]);
				kickButtonText.text = Localization.Get("bt_expel");
				visitButton.gameObject.SetActive(true);
				visitButton.onClick.Clear();
				EventDelegate.Add(visitButton.onClick,eventList[1]);
				visitButtonText.text = Localization.Get("bt_visit");
			}
		}else if(isOwnDetail){
			kickButton.gameObject.SetActive(true);
			kickButton.onClick.Clear();
			EventDelegate.Add(kickButton.onClick,eventList[0]);
			kickButtonText.text = Localization.Get("bt_leave");
			visitButton.gameObject.SetActive(false);
		}else{
			kickButton.gameObject.SetActive(false);
			visitButton.gameObject.SetActive(true);
			visitButton.onClick.Clear();
			EventDelegate.Add(visitButton.onClick,eventList[0]);
			visitButtonText.text = Localization.Get("bt_visit");
		}
	}

	/// <summary>
	/// The flags and list must be stored before SetDetail, because SetButton indexes eventList and
	/// throws if the list is shorter than the case needs.
	/// </summary>
	public void SetMemberDetail(bool _isMemberIsMaster,bool _isYouIsMaster,bool _isOwnDetail, GuildMember value, List<EventDelegate.Callback> newEvent){
		isMemberIsMaster = _isMemberIsMaster;
		isYouIsMaster = _isYouIsMaster;
		isOwnDetail = _isOwnDetail;
		currentMember = value;
		eventList = newEvent;
		SetDetail();
	}
}
