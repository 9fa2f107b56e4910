/*
 * Shows or hides this button's parent object based on tutorial progress. CheckUnlock picks a
 * tutorial id from the name of this object's grandparent. UnlockWithId compares the player's
 * progress number against that id and instantly sets the parent's alpha to 0 or 1. Names not
 * listed leave the parent untouched.
 */
using UnityEngine;

public class Button_Home_Lock : MonoBehaviour {

	public void CheckUnlock(string tutorialProcess) {
		if(gameObject.transform.parent.parent.name == "Button_Daily") {
			UnlockWithId(tutorialProcess, "03001");
		} else if(gameObject.transform.parent.parent.name == "Button_Tower") {
			UnlockWithId(tutorialProcess, "03101");
		} else if(gameObject.transform.parent.parent.name == "Button_PvP") {
			UnlockWithId(tutorialProcess, "03201");
		} else if(gameObject.transform.parent.parent.name == "Cash_Shop_Button") {
			UnlockWithId(tutorialProcess, "01801");
		} else if(gameObject.transform.parent.parent.name == "Offering_Shop_Button") {
			UnlockWithId(tutorialProcess, "01801");
		} else if(gameObject.transform.parent.parent.name == "Costume_Shop_Button") {
			UnlockWithId(tutorialProcess, "02001");
		} else if(gameObject.transform.parent.parent.name == "Blacksmith_Button") {
			UnlockWithId(tutorialProcess, "01301");
		} else if(gameObject.transform.parent.parent.name == "Alchemy_Button") {
			UnlockWithId(tutorialProcess, "02501");
		} else if(gameObject.transform.parent.parent.name == "Shop_Button") {
			UnlockWithId(tutorialProcess, "00801");
		} else if(gameObject.transform.parent.parent.name == "Button_Guild") {
			UnlockWithId(tutorialProcess, "03101");
		}
	}

	private void UnlockWithId(string tutorialProcess, string tutorialId) {
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER") {
			// Both strings are compared as integers, so leading zeros drop: progress "03002" gives
			// 3002 > 3001 for "03001" and hides the parent, while equal or empty progress keeps it
			// visible.
			if(tutorialProcess != string.Empty && int.Parse(tutorialProcess) > int.Parse(tutorialId)) {
				TweenAlpha.Begin(gameObject.transform.parent.gameObject, 0f, 0f);
			} else {
				TweenAlpha.Begin(gameObject.transform.parent.gameObject, 0f, 1f);
			}
		} else {
			TweenAlpha.Begin(gameObject.transform.parent.gameObject, 0f, 0f);
		}
	}
}
