/*
 * Fills a guide row with text and a go button that runs the given callback. When the callback is
 * null, it greys the row out and turns off the button's collider.
 */
using UnityEngine;

public class ItemGuildDetailSetting : MonoBehaviour {
	public UILabel guideText;
	public UIButton goButton;
	public UISprite buttonSprite;
	public Collider buttonCollider;

	EventDelegate.Callback guildEvent;


	void SetButtonEvent(bool value){
		if (value == true) {
			// Clearing first leaves exactly one handler on the button.
			goButton.onClick.Clear ();
			EventDelegate.Add (goButton.onClick, guildEvent);
			buttonSprite.color = Color.white;
			guideText.alpha = 1.0f;
		} else {
			buttonSprite.color = Color.grey;
			guideText.alpha = 0.5f;
		}
		buttonCollider.enabled = value;
	}

	public void SetGuideDetail(string newText, EventDelegate.Callback newEvent){
		guideText.text = newText;
		guildEvent = newEvent;
		if (guildEvent != null) {
			SetButtonEvent (true);
		} else {
			SetButtonEvent (false);
		}
	}
}
