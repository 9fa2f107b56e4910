using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The quest panel (Home_Panel/Quest_Panel): shows the quest or achievement list the server sends,
/// one QuestDetailSetting row each with its table entry (QuestManager), claims a completed one (or
/// all of them) and asks for the list again once the claim is done.
/// </summary>
public class Quest_Tab_Controller : MonoBehaviour {

	public GameObject questDetailPrefab;
	public Transform questGrid;
	public QuestNotificationIcon notificationIcon;
	public bool isAchievementTab = false;

	private QuestSystem_Service quest_service;
	private QuestManager quest_manager;
	private ConditionManager condition_manager;
	private List<com.pelroFen.chaosSphere.common.networkObject.Quest> questList = new List<com.pelroFen.chaosSphere.common.networkObject.Quest>();
	private List<GameObject> questObjectList = new List<GameObject>();

	void Start () {
		quest_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<QuestSystem_Service>();
		quest_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<QuestManager>();
		condition_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ConditionManager>();
	}

	public void OpenQuestTab (bool isAchievement) {
		isAchievementTab = isAchievement;
		// The quest list reply is followed by the achievement list outside Class_select only.
		quest_service.sendGetQuestList(this);
	}

	public void ClaimAllQuest () {
		quest_service.sendCompleteAllQuest(this);
	}

	public List<com.pelroFen.chaosSphere.common.networkObject.Quest> Get_QuestList () {
		return questList;
	}

	public void Set_QuestList (List<com.pelroFen.chaosSphere.common.networkObject.Quest> newQuestList) {
		questList = new List<com.pelroFen.chaosSphere.common.networkObject.Quest>(newQuestList);
		foreach (GameObject questObject in questObjectList) {
			Destroy(questObject);
		}
		questObjectList.Clear();
		if (questDetailPrefab != null && questGrid != null) {
			foreach (com.pelroFen.chaosSphere.common.networkObject.Quest quest in questList) {
				int questId = quest.getQuestId();
				Quest questDetail = Get_QuestDetail(questId);
				GameObject questObject = NGUITools.AddChild(questGrid.gameObject, questDetailPrefab);
				questObject.transform.localPosition = new Vector3(0.0f, -150.0f * questObjectList.Count, 0.0f);
				int completeAmount = Get_CompleteAmount(questDetail);
				questObject.GetComponent<QuestDetailSetting>().Set_Quest(quest, questDetail, completeAmount, () => ClaimQuest(questId), () => {});
				questObjectList.Add(questObject);
			}
		}
		if (notificationIcon != null) {
			notificationIcon.ShowNotiIcon();
		}
	}

	/// <summary>
	/// The amount the first condition of the quest's first finish condition group asks for, scaled by the quest's multiplier and
	/// adder; 0 for a quest the table doesn't hold.
	/// </summary>
	private int Get_CompleteAmount (Quest questDetail) {
		if (questDetail == null || questDetail.finish_conditionList == null || questDetail.finish_conditionList.Count == 0) {
			return 0;
		}
		ConditionGroup group = condition_manager._groupList.Find(x => x._id == questDetail.finish_conditionList[0]);
		if (group == null || group._conditionList.Count == 0) {
			return 0;
		}
		// A condition without an amount (clear a stage, reach a level) is met once.
		string amount = group._conditionList[0]._amount;
		return (amount == string.Empty ? 1 : int.Parse(amount)) * int.Parse(questDetail._multiplier) + int.Parse(questDetail._adder);
	}

	private Quest Get_QuestDetail (int questId) {
		return quest_manager._list.Find(x => x._id == questId.ToString());
	}

	public void ClaimQuest (int questId) {
		if (isAchievementTab) {
			quest_service.sendCompleteAchievement(questId, this);
		}
		else {
			quest_service.sendCompleteQuest(questId, this);
		}
	}

	/// <summary>
	/// A claim is done: the list is asked for again. When a story quest opened the next one, the
	/// new list shows it as well.
	/// </summary>
	public void ClaimRewardResult (bool isCompleteNextStepQuest, bool isSendAllQuest) {
		quest_service.sendGetQuestList(this);
	}

	public bool CheckHaveQuest (List<int> questIdList) {
		return questList.Exists(x => questIdList.Contains(x.getQuestId()));
	}

	public GameObject Get_FirstStoryQuestObject () {
		for (int i = 0; i < questList.Count && i < questObjectList.Count; i++) {
			Quest questDetail = Get_QuestDetail(questList[i].getQuestId());
			if (questDetail != null && questDetail._type == "story") {
				return questObjectList[i];
			}
		}
		return null;
	}
}
