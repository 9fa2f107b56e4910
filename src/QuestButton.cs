/*
 * Each quest button reads its saved status from PlayerPrefs under "Quest"+QuestID, renames its
 * GameObject to that same key, and makes one of three child markers (NewQuest, ProgressDoing,
 * ProgressDone) visible through alpha. Clicking it fills the shared detail-panel labels with
 * localized text and the reward numbers. It then passes the status and ID to the QuestController
 * on the detail panel and scales that panel open. The controller later changes Quest_status and
 * calls UpdateQuest, which applies the same marker mapping again.
 */
using UnityEngine;

public class QuestButton : MonoBehaviour
{
	/// <summary>
	/// Builds the PlayerPrefs key, the object name and the localization keys; for QuestID "7" these
	/// are "Quest7", "quest_HEADER_7", "quest_DETAIL_7" and "quest_MISSION_7".
	/// </summary>
	public string QuestID;

	public int EXP;
	public int Money;

	/// <summary>
	/// 0 means new, 1 means in progress, and any other value means done; read in Start and
	/// overwritten by QuestController.
	/// </summary>
	public int Quest_status;

	//select panel
	UILabel QuestHeader;
	UILabel QuestDetail;
	UILabel QuestMission;

	//detail panel
	UILabel		QuestEXP;
	UILabel		QuestMoney;

	QuestController Qcontroller;

	// Use this for initialization
	void Start ()
	{
		//get status from playerprefs

		QuestHeader = GameObject.Find ("Label_QuestHeader").GetComponent<UILabel> ();
		QuestDetail = GameObject.Find ("Label_QuestDetail").GetComponent<UILabel> ();
		QuestMission = GameObject.Find ("Label_Mision").GetComponent<UILabel> ();

		QuestEXP = GameObject.Find ("Label_EXP").GetComponent<UILabel> ();
		QuestMoney = GameObject.Find ("Label_Gold").GetComponent<UILabel> ();

		Qcontroller = GameObject.Find ("Quest_Detail_Panel").GetComponent<QuestController> ();

		// PlayerPrefs.GetInt returns 0 for a missing key, so a quest never saved shows as new.
		Quest_status = PlayerPrefs.GetInt ("Quest" + QuestID);

		// QuestController.SetButton finds this object by "Quest"+id, and the child paths below
		// start from this name, so the rename must happen before either is used.
		gameObject.name = "Quest" + QuestID;

		if (Quest_status == 0)
		{
			// A zero duration applies the alpha at once instead of animating it.
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/NewQuest"), 0, 1.0f);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDoing"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDone"), 0, 0);
		} else if (Quest_status == 1)
		{
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/NewQuest"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDoing"), 0, 1.0f);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDone"), 0, 0);
		} else
		{
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/NewQuest"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDoing"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDone"), 0, 1.0f);
		}

	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnClick()
	{
		QuestHeader.text = Localization.Get ("quest_HEADER_" + QuestID);
		QuestDetail.text = Localization.Get ("quest_DETAIL_" + QuestID);
		QuestMission.text = Localization.Get ("quest_MISSION_" + QuestID);

		QuestEXP.text = ""+EXP;
		QuestMoney.text = ""+Money;

		// Lets the controller show the buttons for this status and remember which QuestButton to
		// update after an action.
		Qcontroller.SetButton(Quest_status, QuestID);

		// Scale 1,1,1 opens the panel; QuestDetailButton closes it again by scaling y to 0.
		TweenScale.Begin (GameObject.Find ("Quest_Detail_Panel"), 0.1f, new Vector3(1,1,1));
	}
	public void UpdateQuest()
	{
		if (Quest_status == 0)
		{
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/NewQuest"), 0, 1.0f);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDoing"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDone"), 0, 0);
		} else if (Quest_status == 1)
		{
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/NewQuest"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDoing"), 0, 1.0f);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDone"), 0, 0);
		} else
		{
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/NewQuest"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDoing"), 0, 0);
			TweenAlpha.Begin (GameObject.Find (gameObject.name + "/ProgressDone"), 0, 1.0f);
		}
	}
}
