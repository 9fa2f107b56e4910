/*
 * Drives the daily login rewards: a random daily reward, an optional Plutus reward, and a second
 * daily reward list that is claimed right after it is fetched. Each send shows the loading screen
 * and the replies hide it again. Replies also update UserDataManager and hand results to the
 * matching panel, found by its scene path. isShowPlutus, set from the random reward reply, decides
 * whether the second daily claim or the Plutus claim sets the finish flag that callers poll. Some
 * failure descriptions close the panel without a popup.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.dailyLoginSystem;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.common.networkObject;


public class DailyLogInSystem_Service : MonoBehaviour {

	
	private NetworkManager nwMgr;
	
	private DailyLoginSystemHandler dih;
	private DailyLoginSystemListener dil;

	public UserDataManager user_manager;
	public CharacterManager character_manager;
	
	private PopupPanel_Setting Popup_Setting;

	/// <summary>
	/// Both lists are appended to on each successful second-daily reply and are never cleared in
	/// this class, so they grow across repeated fetches.
	/// </summary>
	private List<DailyReward> currentDailyRewardList;
	private List<Gift> currentDailyGiftList;

	/// <summary>
	/// Holds the consecutive count from the list reply until the claim reply passes it to the
	/// panel.
	/// </summary>
	private int dailyLogin2Count;
	/// <summary>
	/// isGetPlutus is set true only when a Plutus claim succeeds, and isShowPlutus is true when the
	/// random reward reply sent a Plutus day count other than -1.
	/// </summary>
	private bool isGetPlutus;
	private bool isShowPlutus;
	/// <summary>
	/// Cleared only by sendRandomDailyLoginReward or SetFinishDailyLogin; several replies set it
	/// true when the flow ends or fails.
	/// </summary>
	private bool isFinishGetDailyLogin =false;

	void Start () {

		initialize ();
	}

	public void initialize(){
		nwMgr = NetworkManager.getSingleton();

		dih = (DailyLoginSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.DAILY_LOGIN_SYSTEM_HANDLER); 
		dil = (DailyLoginSystemListener) nwMgr.getSystemListener(SystemListenerType.DAILY_LOGIN_SYSTEM_LISTENER);

		dil.setOnRandomDailyLoginRewardRs (new DailyLoginSystemListener.OnRandomDailyLoginRewardRs (onRandomDailyLoginRewardRs));
		dil.setClaimDailyLoginRewardRs (new DailyLoginSystemListener.OnClaimDailyLoginRewardRs (onClaimDailyLoginRewardRs));
		dil.setClaimPlutusDailyLoginRewardRs (new DailyLoginSystemListener.OnclaimPlutusDailyLoginRewardRs (onClaimPlutusDailyLoginRewardRs));
		dil.setOnGetDailyLogin2RewardListRs (new DailyLoginSystemListener.OnGetDailyLogin2RewardListRs (onGetDailyLogin2RewardListRs));
		dil.setOnClaimDailyLogin2RewardRs (new DailyLoginSystemListener.OnClaimDailyLogin2RewardRs (onClaimDailyLogin2Reward));

		currentDailyRewardList = new List<DailyReward> ();
		currentDailyGiftList = new List<Gift> ();
	}

	/// <summary>
	/// 1 shows the loading screen and 0 hides it; other values are ignored.
	/// </summary>
	private void Loading(int value)
	{
		if(value == 1)
		{
			GameSceneUtility.CallLoading(true, true);
		}
		else if(value == 0)
		{
			GameSceneUtility.CallLoading(false, true);
		}
	}

	public void SetFinishDailyLogin(bool value){
		isFinishGetDailyLogin = value;
	}

	public bool GetFinishDailyLogin(){
		return isFinishGetDailyLogin;
	}

	public bool GetShowPlutus()
	{
		return isShowPlutus;
	}

	public bool GetPlutusGet()
	{
		return isGetPlutus;
	}

	public void sendRandomDailyLoginReward(){
		Loading (1);
		isFinishGetDailyLogin = false;
		dih.sendRandomDailyLoginReward ();
	}
	
	public void sendClaimDailyLoginReward(){
		Loading (1);
		dih.sendClaimDailyLoginReward ();
	}

	public void sendClaimPlutusDailyLoginReward(){
		Loading (1);
		dih.sendClaimPlutusDailyLoginReward ();
	}

	public void sendGetDailyLogin2RewardList(){
		Loading (1);
		dih.sendGetDailyLogin2RewardList ();
	}

	public void sendClaimDailyLogin2Reward(){
		Loading (1);
		dih.sendClaimDailyLogin2Reward ();
	}

	private void onRandomDailyLoginRewardRs(bool result, string description, int consecutiveLogin, int plutusDayCount, ChoosableItem choosableItem, List<ChoosableItem> choosableItemList, int idItemPack){
		if (result) {
            Game_Time_Manager clock = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
            // The current game time is saved as text under a PlayerPrefs key, recording when this
            // reward was fetched.
            PlayerPrefs.SetString("GetDailyLoginDate", clock.Get_CurrentGameTime().ToString());
			// -1 from the server means the Plutus reward is not shown; any other count, including
			// 0, shows it.
			if(plutusDayCount == -1){
				isShowPlutus = false;
			}else{
				isShowPlutus = true;
			}
			user_manager.SetPlutusDay(plutusDayCount);
			user_manager.SetPlustusItemPackId(idItemPack);

			Daily_Login_Controller daily = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Daily_Login_Panel").GetComponent<Daily_Login_Controller>();
			daily.SetDailyLogin(consecutiveLogin, choosableItem);
		} else {
			addLog("RandomDailyLoginRewardRs result: fail ,description= "+description);
			// alreadyClaimed and noCharacter are quiet failures: Plutus is hidden, the stored
			// Plutus day is the received count minus one (5 is stored as 4), the daily panel
			// closes and the finish flag is not set. Other descriptions show a popup and end the
			// flow.
			if(description != "alreadyClaimed" && description != "noCharacter"){
				Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(description),false,false);
				Popup_Setting.PlayTweenScale(true);
				isFinishGetDailyLogin = true;
			}else{
				isShowPlutus = false;
				user_manager.SetPlutusDay(plutusDayCount-1);
				user_manager.SetPlustusItemPackId(idItemPack);
				Daily_Login_Controller daily = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Daily_Login_Panel").GetComponent<Daily_Login_Controller>();
				daily.closeDailyUI();
			}
		}
		Loading (0);
	}

	/// <summary>
	/// A success closes the daily panel but leaves the finish flag alone; only a failure ends the
	/// flow here.
	/// </summary>
	private void onClaimDailyLoginRewardRs(bool result, string description, Gift rewardGift){
		if (result) {
			// The single reward gift is wrapped in a one-item list for the user manager's gift
			// update.
			user_manager.editUserGiftWithChangedGiftList(new List<Gift>{rewardGift});
            Daily_Login_Controller daily = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Daily_Login_Panel").GetComponent<Daily_Login_Controller>();
            daily.closeDailyUI();
		} else {
			addLog("ClaimDailyLoginRewardRs result: fail ,description= "+description);
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(description),false,false);
			Popup_Setting.PlayTweenScale(true);
			isFinishGetDailyLogin = true;
		}
		Loading (0);
	}

	private void onClaimPlutusDailyLoginRewardRs(bool result, string description, List<Gift> changedGiftList){
		if (result) {
			isGetPlutus = true;
			user_manager.editUserGiftWithChangedGiftList(changedGiftList);
            PlutusLoginController panel = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Plutus_Daily_Panel").GetComponent<PlutusLoginController>();
            panel.SetClaimRewardList(changedGiftList);
        }else{
			addLog("ClaimPlutusDailyLoginRewardRs result: fail ,description= "+description);
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(description),false,false);
			Popup_Setting.PlayTweenScale(true);
		}
		// Set after either outcome, since this reply ends the flow whenever Plutus is shown.
		isFinishGetDailyLogin = true;
		Loading (0);
	}

	private void onGetDailyLogin2RewardListRs(bool result, string description, List<DailyReward> dailyRewardList, int consecutiveLogin2){
		if (result) {
			dailyLogin2Count = consecutiveLogin2;
			// The fetched rewards are added to earlier ones and the claim is sent at once, so this
			// class does not hide the loading screen between the two requests.
			currentDailyRewardList.AddRange(dailyRewardList);
			sendClaimDailyLogin2Reward();
		} else {
			addLog("GetDailyLogin2RewardListRs fail:" + description);
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(description),false,false);
			Popup_Setting.PlayTweenScale(true);
			Loading(0);
			isFinishGetDailyLogin = true;
		}
	}

	private void onClaimDailyLogin2Reward(bool result, string description, List<Gift> changedGiftList){
		if (result) {
			user_manager.editUserGiftWithChangedGiftList(changedGiftList);
			currentDailyGiftList.AddRange(changedGiftList);
			Daily_Login2_Controller dailyLogin2 = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Daily_Login2_Panel").GetComponent<Daily_Login2_Controller>();
			// The panel gets the stored count, every reward collected so far, and the first gift
			// in the accumulated gift list, which comes from the earliest successful claim.
			dailyLogin2.SetDailyLogin2(dailyLogin2Count,currentDailyRewardList,currentDailyGiftList[0]);
			// When Plutus is shown, its claim reply sets the finish flag instead.
			if(!isShowPlutus){
				isFinishGetDailyLogin = true;
			}
		} else {
			addLog("ClaimDailyLogin2RewardRs result: fail ,description= "+description);
			// These four descriptions close the panel without a popup, and like a success they end
			// the flow only when Plutus is not shown.
			if(description != "alreadyClaimed" && description != "noCharacter" && description != "alreadyTakenReward" && description != "dailyLogin2RewardNotFound"){
				Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
				Popup_Setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(description),false,false);
				Popup_Setting.PlayTweenScale(true);
				isFinishGetDailyLogin = true;
			}else{
				Daily_Login2_Controller dailyLogin2 = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Daily_Login2_Panel").GetComponent<Daily_Login2_Controller>();
				dailyLogin2.closeDailyUI();
				if(!isShowPlutus){
					isFinishGetDailyLogin = true;
				}
			}
		}
		Loading (0);
	}

	public void addLog(string log) {
		Debug.Log(log);
	}

}
