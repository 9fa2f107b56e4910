/*
 * Shows the detail-panel buttons that fit the selected quest's status and carries out accept,
 * abandon and complete. SetButton must run before any action method, because it sets Qbutton and
 * CurrentQuestID. Each action saves the new status to PlayerPrefs, writes it to that QuestButton
 * and refreshes its markers.
 */
using UnityEngine;

public class QuestController : MonoBehaviour
{
	public int QuestStatus;
	public string CurrentQuestID;

	GameObject button_Accept;
	GameObject button_Abandon;
	GameObject button_CompleteQuest;
	GameObject button_close;

	QuestButton Qbutton;

	// Use this for initialization
	void Start ()
	{
		button_Accept = GameObject.Find ("Quest_Detail_Panel/Button_Accept");
		button_Abandon = GameObject.Find ("Quest_Detail_Panel/Button_Abandon");
		button_CompleteQuest = GameObject.Find ("Quest_Detail_Panel/Button_Complete_Quest");

		button_close = GameObject.Find ("Quest_Detail_Panel/Button_Close");
	}

	public void SetButton(int num, string id)
	{
		// Relies on QuestButton having renamed its object to "Quest"+id in its Start.
		Qbutton = GameObject.Find ("Quest" + id).GetComponent<QuestButton> ();

		CurrentQuestID = id;

		QuestStatus = num;
		// Status 0 shows Accept and Close, status 1 shows Abandon and Close, and any other value
		// shows only Complete, with Close hidden too.
		if (num == 0)
		{
			button_Accept.SetActive (true);
			button_close.SetActive (true);

			button_Abandon.SetActive (false);
			button_CompleteQuest.SetActive (false);
		} 
		else if (num == 1)
		{
			button_Abandon.SetActive (true);
			button_close.SetActive (true);

			button_Accept.SetActive (false);
			button_CompleteQuest.SetActive (false);
		} 
		else
		{
			button_CompleteQuest.SetActive (true);

			button_Abandon.SetActive (false);
			button_close.SetActive (false);
			button_Accept.SetActive (false);
		}
	}

	public void AcceptQuest()
	{
		// Uses the same key QuestButton reads in Start, so the status is kept for the next
		// session.
		PlayerPrefs.SetInt ("Quest" + CurrentQuestID, 1);
		Qbutton.Quest_status = 1;
		Qbutton.UpdateQuest ();
	}

	public void AbandonQuest()
	{
		PlayerPrefs.SetInt ("Quest" + CurrentQuestID, 0);
		Qbutton.Quest_status = 0;
		Qbutton.UpdateQuest ();
	}

	public void CompleteQuest()
	{
		PlayerPrefs.SetInt ("Quest" + CurrentQuestID, 2);
		Qbutton.Quest_status = 2;
		Qbutton.UpdateQuest ();
	}
}
