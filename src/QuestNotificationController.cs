/*
 * Queues completed quests and shows them one at a time. AddCompleteQuestToList appends to the
 * queue and starts ShowCompleteQuest only when no run is active. That coroutine shows the head,
 * waits, hides it and removes it until the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// On the persistent Game_Notification object: each quest or achievement the server reports as
/// claimable is queued and shown in turn ("quest complete" and its name) for showTime seconds.
/// </summary>
public class QuestNotificationController : MonoBehaviour {

	public GameObject questPanel;
	public UILabel questLabel;
	public float showTime = 3.0f;

	private List<com.pelroFen.chaosSphere.common.networkObject.Quest> completeQuestList = new List<com.pelroFen.chaosSphere.common.networkObject.Quest>();
	/// <summary>
	/// isShowing is set on the coroutine's first step, before any yield, so two adds in a row start
	/// only one run.
	/// </summary>
	private bool isShowing = false;

	public void AddCompleteQuestToList (com.pelroFen.chaosSphere.common.networkObject.Quest quest) {
		completeQuestList.Add(quest);
		if (!isShowing) {
			StartCoroutine(ShowCompleteQuest());
		}
	}

	public int Get_CompleteQuestCount () {
		return completeQuestList.Count;
	}

	private IEnumerator ShowCompleteQuest () {
		isShowing = true;
		QuestManager quest_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<QuestManager>();
		while (completeQuestList.Count > 0) {
			// The head stays in the list while it is shown and is removed only after, so
			// Get_CompleteQuestCount counts the one on screen.
			string questId = completeQuestList[0].getQuestId().ToString();
			Quest quest = quest_manager._list.Find(x => x._id == questId);
			if (questLabel != null) {
				questLabel.text = Localization.Get("label_questcomplete") + " " + (quest != null ? GameWordingUtility.Get_NormalLocalize(quest._name) : questId);
			}
			if (questPanel != null) {
				TweenScale.Begin(questPanel, 0.2f, Vector3.one);
			}
			// A realtime wait keeps the timing even while the game clock is stopped, such as by
			// PauseGame's time scale of 0.
			yield return new WaitForSecondsRealtime(showTime);
			if (questPanel != null) {
				TweenScale.Begin(questPanel, 0.2f, new Vector3(0.0f, 0.0f, 1.0f));
			}
			completeQuestList.RemoveAt(0);
		}
		isShowing = false;
	}
}
