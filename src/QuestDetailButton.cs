/*
 * Handles a click on one detail-panel button, where buttonNum picks the action: 0 accept, 1
 * abandon, any other value complete. After the action the detail panel is collapsed. Accept and
 * abandon also set and open a localized popup message.
 */
using UnityEngine;

public class QuestDetailButton : MonoBehaviour
{
	public int buttonNum;

	QuestController Qcontroller;

	//Popup
	UILabel PopupLabel;

	// Use this for initialization
	void Start ()
	{
		Qcontroller = GameObject.Find("Quest_Detail_Panel").GetComponent<QuestController>();
		PopupLabel   = GameObject.Find ("PopUp_Message/Sprite/Label").GetComponent<UILabel> ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	void OnClick()
	{
		if (buttonNum == 0)
		{
			Qcontroller.AcceptQuest ();
			PopupLabel.text = Localization.Get ("label_NEWQUEST");
			// A y scale of 0 hides the panel while x and z stay the same; the popup opens by
			// scaling to 1.
			TweenScale.Begin(GameObject.Find ("Quest_Detail_Panel"), 0.1f, new Vector3(1,0,1));
			TweenScale.Begin (GameObject.Find ("PopUp_Message"), 0.1f, new Vector3(1,1,1));
		} 
		else if (buttonNum == 1)
		{
			Qcontroller.AbandonQuest ();
			PopupLabel.text = Localization.Get ("label_ABANDON_QUEST");
			TweenScale.Begin(GameObject.Find ("Quest_Detail_Panel"), 0.1f, new Vector3(1,0,1));
			TweenScale.Begin (GameObject.Find ("PopUp_Message"), 0.1f, new Vector3(1,1,1));
		} 
		else
		{
			// Complete only collapses the panel and shows no popup.
			Qcontroller.CompleteQuest ();
			TweenScale.Begin(GameObject.Find ("Quest_Detail_Panel"), 0.1f, new Vector3(1,0,1));
		}
	}
}
