/*
 * Shows a quest reward icon on the stage map that changes with the difficulty mode and lets the
 * player claim it. Update waits for the difficulty controller's isFinishSetMode flag. Whenever the
 * mode differs from currentMode, it calls GetReward to pick the quest for that mode and find an
 * item in its quest reward whose id starts with the mode's prefix. ShowReward loads that item's
 * icon, CheckQuestStatus turns the character's quest state into questStatus, and ShowIcon maps
 * that value to visuals. A click sends a completion request; CollectRewardResult then shows a
 * popup, marks the quest claimed and allows the next click.
 */
using UnityEngine;

public class StageReward_Detail : MonoBehaviour {
	[SerializeField]
	private UISprite itemSprite;
	[SerializeField]
	private UISprite itemFrame;
	[SerializeField]
	private UISprite itemCollected;
	[SerializeField]
	private UISprite mainIcon;
	[SerializeField]
	private Collider collectCollider;
	[SerializeField]
	private GameObject collectParticle;
	[SerializeField]
	private string[] questIdList_Normal;
	[SerializeField]
	private string[] questIdList_Hard;
	[SerializeField]
	private bool isFixJob_Normal;
	[SerializeField]
	private bool isFixJob_Hard;
	[SerializeField]
	private string showItemType_Normal;
	[SerializeField]
	private string showItemType_Hard;

	private com.pelroFen.chaosSphere.common.networkObject.Quest findQuest;
	private QuestSystem_Service quest_service;
	private CharacterManager characterManager;
	private QuestManager questManager;
	private RewardManager rewardManager;
	private Atlas_ItemIcon_Controller atlas_controller;
	private Map_Difficulty_Controller mapDifficultyController;
	private string showRewardItemId;
	private int questStatus;
	/// <summary>
	/// Holds the last mode handled; it is -1 before any mode has been handled.
	/// </summary>
	private int currentMode = -1;
	private bool isClicked;

	void Start () {
		quest_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<QuestSystem_Service>();
		Transform gameSystemManagerTransform = GameObject.Find("Game_System_Manager").transform;
		characterManager = gameSystemManagerTransform.GetComponentInChildren<CharacterManager>();
		questManager = gameSystemManagerTransform.GetComponentInChildren<QuestManager>();
		rewardManager = gameSystemManagerTransform.GetComponentInChildren<RewardManager>();
		atlas_controller = GameObject.Find("Setup_Map").GetComponent<Atlas_ItemIcon_Controller>();
		mapDifficultyController = GameObject.Find("UI Root (2D)/Camera/Anchor/UI_Panel(Right side)/Mode_Selection").GetComponent<Map_Difficulty_Controller>();
	}
	
	void Update () {
		// Polls every frame but redoes the reward lookup only when the mode changes.
		if (mapDifficultyController.isFinishSetMode && currentMode != (int)mapDifficultyController.game_mode) {
			currentMode = (int)mapDifficultyController.game_mode;
			if (GetReward()) {
				ShowReward();
			} else {
				HideIcon();
			}
		}
	}

	void OnClick(){
		// Blocks repeat requests until CollectRewardResult resets the flag.
		if (!isClicked) {
			isClicked = true;
			CollectReward();
		}
	}

	private string GetQuestId() {
		string value = string.Empty;
		// Mode 0 uses the normal lists; any other mode value uses the hard lists.
		if (currentMode == 0) {
			if (questIdList_Normal != null && questIdList_Normal.Length > 0) {
				value = questIdList_Normal[0];
				// With the job flag set, the list needs four entries in the order warrior, mage,
				// ranger, thief. Any other job keeps the first entry.
				if (isFixJob_Normal) {
					string currentCharacterJob = characterManager.GetCurrentPlayerCharacter()._job.ToLower();
					if (currentCharacterJob == "warrior") {
						value = questIdList_Normal[0];
					} else if (currentCharacterJob == "mage") {
						value = questIdList_Normal[1];
					} else if (currentCharacterJob == "ranger") {
						value = questIdList_Normal[2];
					} else if (currentCharacterJob == "thief") {
						value = questIdList_Normal[3];
					}
				}
			}
		} else {
			if (questIdList_Hard != null && questIdList_Hard.Length > 0) {
				value = questIdList_Hard[0];
				if (isFixJob_Hard) {
					string currentCharacterJob = characterManager.GetCurrentPlayerCharacter()._job.ToLower();
					if (currentCharacterJob == "warrior") {
						value = questIdList_Hard[0];
					} else if (currentCharacterJob == "mage") {
						value = questIdList_Hard[1];
					} else if (currentCharacterJob == "ranger") {
						value = questIdList_Hard[2];
					} else if (currentCharacterJob == "thief") {
						value = questIdList_Hard[3];
					}
				}
			}
		}
		return value;
	}

	private string GetStartItemId() {
		// The "1" default is replaced in both branches, so the result is always the mode's
		// configured prefix.
		string value = "1";
		if (currentMode == 0) {
			value = showItemType_Normal;
		} else {
			value = showItemType_Hard;
		}
		return value;
	}

	private bool GetReward() {
		bool value = false;
		string questId = GetQuestId();
		// An empty quest id, or one not in the quest table, leaves value false and the icon
		// hidden.
		Quest currentQuest = questManager._list.Find(x => x._id == questId);
		if (currentQuest != null) {
			Reward rewardData = rewardManager._list.Find(x => x._type.Equals("quest") && x._value.Equals(currentQuest._id));
			if (rewardData != null) {
				// Each pass repeats the same Find over the whole item list, so the outcome matches
				// a single search for the first item id starting with the mode prefix.
				for (int i = 0; i < rewardData._reward_item_id.Count; i++) {
					string findItemId = rewardData._reward_item_id.Find(x => x.StartsWith(GetStartItemId()));
					if (!string.IsNullOrEmpty(findItemId)) {
						showRewardItemId = findItemId;
						value = true;
					}
				}
			}
		}
		return value;
	}

	private void ShowReward() {
		Item currentItem = atlas_controller.Get_ItemWithItemId(showRewardItemId);
		if (currentItem != null) {
			StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(currentItem, x => itemSprite.atlas = x));
			itemSprite.spriteName = atlas_controller.SelectItemIconSpriteName(currentItem);
			itemFrame.spriteName = atlas_controller.Get_ItemSlotSpriteName(currentItem);
			CheckQuestStatus();
			ShowIcon();
		} else {
			HideIcon();
		}
	}

	private void CheckQuestStatus() {
		string questId = GetQuestId();
		// questStatus codes are -1 for no matching character quest, 0 for in progress, 1 for
		// complete and claimable, and 2 for claimed. An empty status string leaves the previous
		// value.
		if (characterManager.GetCurrentPlayerCharacter()._questList != null) {
			if (characterManager.GetCurrentPlayerCharacter()._questList.Count > 0) {
				findQuest = characterManager.GetCurrentPlayerCharacter()._questList.Find(x => x.getQuestId().ToString() == questId);
				if (findQuest != null) {
					string findQuestStatus = findQuest.getStatus();
					if (!string.IsNullOrEmpty(findQuestStatus)) {
						if (findQuestStatus.ToLower() == "claimed") {
							questStatus = 2;
						} else if (findQuestStatus.ToLower().Contains("complete")) {
							questStatus = 1;
						} else {
							questStatus = 0;
						}
					}
				} else {
					questStatus = -1;
				}
			} else {
				questStatus = -1;
			}
		} else {
			questStatus = -1;
		}
	}

	private void ShowIcon() {
		mainIcon.alpha = 1f;
		// Claimed or unknown quests stop the bobbing tween, hide the particle, disable the
		// collider so clicks cannot reach OnClick, and show the collected marker.
		if (questStatus == 2 || questStatus == -1) {
			iTween.Stop(gameObject);
			collectParticle.SetActive(false);
			collectCollider.enabled = false;
			itemCollected.alpha = 1f;
		} else if (questStatus == 1) {
			// 반복 움직임
			iTween.MoveAdd(gameObject, iTween.Hash(
				"y", 0.015625,
				"time", .5f,
				"looptype", iTween.LoopType.pingPong,
				"easetype", iTween.EaseType.easeInOutQuad
				));
			// Only the claimable state enables the collider, which is what lets OnClick fire.
			collectParticle.SetActive(true);
			collectCollider.enabled = true;
			itemCollected.alpha = 0f;
		} else {
			collectParticle.SetActive(false);
			collectCollider.enabled = false;
			itemCollected.alpha = 0f;
		}
	}

	private void HideIcon() {
		mainIcon.alpha = 0f;
		iTween.Stop(gameObject);
		collectParticle.SetActive(false);
		collectCollider.enabled = false;
	}

	public void CollectReward() {
		string questId = GetQuestId();
		if (!string.IsNullOrEmpty(questId)) {
			// Passes this component so the service can call back. The quest id must parse as an
			// int.
			quest_service.sendCompleteQuest(int.Parse(questId), this);
		}
	}

	public void CollectRewardResult() {
		PopupPanel_Setting popupSetting = GameObject.Find("UI Root (2D)/Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		popupSetting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage("label_msg_senttogiftbox"), true, false);
		popupSetting.SettingOKButton_OnClickEvent(() => GameSceneUtility.LoadScene("Class_select"));
		popupSetting.PlayTweenScale(true);
		// findQuest comes from the latest CheckQuestStatus call, so this marks that character
		// quest as claimed locally before the icon is refreshed to state 2.
		findQuest.setStatus("claimed");
		questStatus = 2;
		ShowIcon();
		isClicked = false;
	}
}
