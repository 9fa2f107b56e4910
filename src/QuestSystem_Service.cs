/*
 * Requests quest and achievement lists and reward claims for the current player character, then
 * applies each reply to the user and character managers. initialize registers seven reply
 * callbacks on the quest and achievement listeners. The send methods show the loading overlay,
 * store the UI controller to notify, reset the claim flags and then send. Reply handlers branch on
 * the current scene name to decide whether Quest_Tab_Controller or StageReward_Detail is told, and
 * failures are logged and shown in the message popup. In Map or Battle, onGetQuestList chains into
 * an achievement list request, so the overlay is cleared by that second reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler.questSystem;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.achievementSystem;

public class QuestSystem_Service : MonoBehaviour {
	private NetworkManager nwMgr;
	private QuestSystemHandler qsh;
	private QuestSystemListener qsl;
	private AchievementSystemHandler ash;
	private AchievementSystemListener asl;

	private UserDataManager user_manager;
	private CharacterManager character_manager;

	private PopupPanel_Setting Popup_Setting;
	private Quest_Tab_Controller questController;
	private QuestNotificationController questNotiController;
	private StageReward_Detail stageReward;
	/// <summary>
	/// finishSendQuest is cleared before each completion request and set true only when a single
	/// quest or achievement completion succeeds; the all-quests reply leaves it as it is.
	/// </summary>
	private bool finishSendQuest;
	private bool checkCompleteNextStepQuest;
	private bool isSendAllQuest;
	private int currentQuestId;

	/// <summary>
	/// initialize runs first, so the callbacks exist before the managers are found;
	/// character_manager must be set before any send, because each send reads the current character
	/// id.
	/// </summary>
	void Start () {
		initialize();
		user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		questNotiController = GameObject.Find("Game_Notification").GetComponent<QuestNotificationController>();
	}

	public void initialize() {
		nwMgr = NetworkManager.getSingleton();
		qsh = (QuestSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.QUEST_SYSTEM_HANDLER);
		qsl = (QuestSystemListener)nwMgr.getSystemListener(SystemListenerType.QUEST_SYSTEM_LISTENER);	
		ash = (AchievementSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ACHIEVEMENT_SYSTEM_HANDLER);
		asl = (AchievementSystemListener)nwMgr.getSystemListener(SystemListenerType.ACHIEVEMENT_SYSTEM_LISTENER);	

		qsl.setOnGetQuestListRs(new QuestSystemListener.OnGetQuestListRs(onGetQuestList));
		qsl.setOnCompleteQuestRs(new QuestSystemListener.OnCompleteQuestRs(onCompleteQuestResult));
		qsl.setOnClaimableQuestRs(new QuestSystemListener.OnClaimableQuestRs(onClaimableQuestRs));

		asl.setOnGetAchievementListRs(new AchievementSystemListener.OnGetAchievementListRs(onGetAchievementList));
		asl.setOnCompleteAchievementRs(new AchievementSystemListener.OnCompleteAchievementRs(onCompleteAchievementResult));
		asl.setOnClaimableAchievementRs(new AchievementSystemListener.OnClaimableAchievementRs(onClaimableAchievementRs));

		qsl.setOnCompleteAllQuestsRs(new QuestSystemListener.OnCompleteAllQuestsRs(onCompleteAllQuestResult));
	}

	private void Loading(int value) {
    	GameSceneUtility.CallLoading((value == 1) ? true : false, true);
    }

    public void Set_FinishSendQuest(bool newFinishSendQuest) {
		finishSendQuest = newFinishSendQuest;
	}

	public bool Get_FinishSendQuest() {
		return finishSendQuest;
	}

    /** Quest **/
	public void sendGetQuestList(Quest_Tab_Controller newQuestController) {
		// On success this overlay is hidden in onGetAchievementList, not here, so outside the Map,
		// Battle and Class_select scenes it stays visible after a successful quest list; a failed
		// reply hides it.
		Loading(1);
    	questController = newQuestController;
    	qsh.sendGetQuestList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}

	/// <summary>
	/// Sends without showing the overlay, but the reply handler still hides it, which balances the
	/// Loading(1) from sendGetQuestList when the two are chained.
	/// </summary>
	public void sendGetAchievementList() {
    	ash.sendGetAchievementList();
	}

    public void sendCompleteAllQuest(Quest_Tab_Controller newQuestController) {
    	Loading(1);
    	// Both flags are forwarded unchanged to Quest_Tab_Controller.ClaimRewardResult by the
    	// completion replies, so resetting them here fixes what the controller receives.
    	isSendAllQuest = false;
    	checkCompleteNextStepQuest = false;
    	finishSendQuest = false;
    	questController = newQuestController;
    	qsh.sendCompleteAllQuest(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    /// <summary>
    /// The two overloads differ only in which target they store. questController and stageReward
    /// keep their earlier values, and onCompleteQuestResult picks one by scene, not by which
    /// overload was used.
    /// </summary>
    public void sendCompleteQuest(int questId, Quest_Tab_Controller newQuestController) {
    	questController = newQuestController;
    	sendCompleteQuest(questId);
    }

    public void sendCompleteQuest(int questId, StageReward_Detail newStageReward) {
    	stageReward = newStageReward;
    	sendCompleteQuest(questId);
    }

    private void sendCompleteQuest(int questId) {
    	Loading(1);
    	isSendAllQuest = false;
    	checkCompleteNextStepQuest = false;
    	finishSendQuest = false;
    	qsh.sendCompleteQuest(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), questId);
    }

    public void sendCompleteAchievement(int achieveId, Quest_Tab_Controller newQuestController) {
		Loading(1);
    	isSendAllQuest = false;
    	checkCompleteNextStepQuest = false;
    	finishSendQuest = false;
    	currentQuestId = achieveId;
    	questController = newQuestController;
    	ash.sendCompleteAchievement(achieveId);
    }

	/// <summary>
	/// The character's quest data is updated in every scene before the scene check.
	/// </summary>
	private void onGetQuestList(bool result, string description, List<com.pelroFen.chaosSphere.common.networkObject.Quest> questList) {
    	if(result) {
    		character_manager.editPlayerCharacterQuestWithQuestList(questList);

    		// The scene name decides the follow-up: Class_select fills the tab with the quest
    		// list, Map and Battle fetch achievements next, and any other scene just stores the
    		// quests.
    		if(GameSceneUtility.GetCurrentSceneName() == "Class_select") {
				questController.Set_QuestList(questList);
			} else if(GameSceneUtility.GetCurrentSceneName() == "Map" ||
				GameSceneUtility.GetCurrentSceneName() == "Battle") {
				sendGetAchievementList();
			}
    	} else {
    		addLog("onGetQuestList fail.: " + description);
    		ShowPopup(description);
    		Loading(0);
    	}
    }

    private void onGetAchievementList(bool result, string description, List<com.pelroFen.chaosSphere.common.networkObject.Quest> achievementList) {
    	if(result) {
    		user_manager.editPlayerCharacterAchievementWithAchievementList(achievementList);

    		// In Class_select the achievement list replaces whatever was last set on the tab
    		// through the same Set_QuestList call; other scenes only update user_manager.
    		if(GameSceneUtility.GetCurrentSceneName() == "Class_select") {
				questController.Set_QuestList(achievementList);
			}
    	} else {
    		addLog("onGetAchievementList fail.: " + description);
    		ShowPopup(description);
    	}
    	Loading(0);
    }

    private void CompleteQuestResult(com.pelroFen.chaosSphere.common.networkObject.Quest completeQuest, ArrayList changeGiftList, long exp = 0, long jexp = 0) {
    	// Experience is written only when at least one value is positive, so a reply reporting 0
    	// for both leaves it unchanged; gifts are applied before the quest record is replaced.
    	if(exp > 0 || jexp > 0) {
    		character_manager.editPlayerCharacterExp(exp, jexp);
    	}
    	user_manager.editUserGiftWithChangedGiftList(changeGiftList);
    	character_manager.editPlayerCharacterQuestWithQuest(completeQuest);
    }

    private void CompleteAchievementResult(com.pelroFen.chaosSphere.common.networkObject.Quest completeQuest, ArrayList changeGiftList) {
    	user_manager.editUserGiftWithChangedGiftList(changeGiftList);
    	user_manager.editPlayerCharacterAchievementWithAchievement(completeQuest);
    }

    private void onCompleteQuestResult(bool result, string description, CompletedQuest completedQuest) {
    	if(result) {
    		finishSendQuest = true;
    		CompleteQuestResult(completedQuest.getQuest(), completedQuest.getChangedGiftList(), completedQuest.getCurrentExp(), completedQuest.getCurrentJobExp());
    		// Outside Class_select and Select_Stage the data is still updated but no UI is told;
    		// the null checks skip the notify when no target was ever stored.
    		if(GameSceneUtility.GetCurrentSceneName() == "Class_select") {
    			if(questController != null) {
	    			questController.ClaimRewardResult(checkCompleteNextStepQuest, false);
	    		}
    		} else if(GameSceneUtility.GetCurrentSceneName() == "Select_Stage") {
    			if(stageReward != null) {
    				stageReward.CollectRewardResult();
    			}
    		}
    	} else {
    		addLog("onCompleteQuest fail. :" + description);
    		ShowPopup(description);
    	}
    	// Loading(0) runs on both paths, closing the overlay opened by the private
    	// sendCompleteQuest.
    	Loading(0);
    }

    private void onCompleteAchievementResult(bool result, string description, CompletedAchievement completedAchievement) {
    	if(result) {
    		finishSendQuest = true;
    		CompleteAchievementResult(completedAchievement.getQuest(), completedAchievement.getChangedGiftList());
    		// Unlike the quest reply, this notifies questController in every scene; the second
    		// argument is always false here.
    		questController.ClaimRewardResult(checkCompleteNextStepQuest, false);
    	} else {
    		addLog("onCompleteAchievement fail. :" + description);
    		ShowPopup(description);
    	}
    	Loading(0);
    }

    private void onClaimableQuestRs(bool result, string description, int characterId, com.pelroFen.chaosSphere.common.networkObject.Quest quest) {
    	if(result) {
    		addLog("ClaimableQuestRs success.");
    		addLog("characterId :" + characterId);
    		addLog("quest :" + quest.ToString());
    		// Claimable replies never touch the loading overlay. Quests go to character_manager
    		// and achievements go to user_manager, and both are queued on the notification
    		// controller.
    		character_manager.editPlayerCharacterQuestWithQuest(quest);

    		questNotiController.AddCompleteQuestToList(quest);
    	} else {
    		addLog("ClaimableQuestRs fail:" + description);
    		ShowPopup(description);
    	}
    }

    private void onClaimableAchievementRs(bool result, string description, com.pelroFen.chaosSphere.common.networkObject.Quest quest) {
    	if(result) {
    		addLog("ClaimableAchievementRs success.");
    		addLog("achievement :" + quest.ToString());

    		user_manager.editPlayerCharacterAchievementWithAchievement(quest);

    		questNotiController.AddCompleteQuestToList(quest);
    	} else {
    		addLog("ClaimableAchievementRs fail:" + description);
    		ShowPopup(description);
    	}
    }

    public void onCompleteAllQuestResult(bool result, string description, List<CompletedQuest> completedQuests, List<CompletedAchievement> completedAchievements) {
    	if(result) {
    		// All quests are applied first, then all achievements, each in list order. With empty
    		// lists nothing changes, but ClaimRewardResult is still called and finishSendQuest is
    		// not set.
    		foreach (CompletedQuest completedQuest in completedQuests)
    		{
    			CompleteQuestResult(completedQuest.getQuest(), completedQuest.getChangedGiftList(), completedQuest.getCurrentExp(), completedQuest.getCurrentJobExp());
    		}

    		foreach (CompletedAchievement completedAchievement in completedAchievements)
    		{
    			CompleteAchievementResult(completedAchievement.getQuest(), completedAchievement.getChangedGiftList());
    		}
    		questController.ClaimRewardResult(checkCompleteNextStepQuest, isSendAllQuest);
    	} else {
    		addLog("onCompleteAllQuest fail. :" + description);
    		ShowPopup(description);
    	}
    	Loading(0);
    }

    private void addLog(string log) {
    	Debug.Log(log);
    }

    private void ShowPopup(string description) {
		// The popup panel is looked up by its hierarchy path on every failure rather than cached
		// in Start.
		Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
    	Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
    	Popup_Setting.PlayTweenScale(true);
	}
}
