/*
 * Exit button for the dungeon: a tap shows the shared confirmation popup with the exit text and
 * fades out the player UI. ClosePopup hides the popup again, and ExitDungeon loads the Map scene.
 * The button hides itself while a tutorial is active.
 */
using UnityEngine;

public class Exit_from_dungeon : MonoBehaviour {

	GameObject popup;
	GameObject Auto_Panel;
	GameObject Effect_Walk_Glow;
	Minigame_Button popup_button;
	Player_Moving player;

	bool isPressed;
	int stage_clear;

	// Use this for initialization
	void Start () {
		player = GameObject.Find("DungeonRoot/Player_Panel/Player").GetComponent<Player_Moving>();
		popup = GameObject.Find("PopUp_Panel");
		popup_button = popup.transform.Find("Button_OK").GetComponent<Minigame_Button>();
		

		Effect_Walk_Glow =  GameObject.Find("UI_Panel/RightSide_UI_Panel/GO_Button/GO/Effect_Walk_Glow");
		Auto_Panel = GameObject.Find("AutoPlay_Panel");

		CheckButtonCondition();
	}
	
	void CheckButtonCondition() {
		TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
		
		if (tutorialController.isActiveTutorial) {
			this.gameObject.SetActive(false);
		}
	}
	
	void OnClick(){
		popup.transform.localPosition = new Vector3(0f, 0f, -20f);
		TweenScale.Begin(popup, 0.1f, new Vector3(1.125f, 1.125f, 1));

		UILabel temp = (UILabel)popup.transform.Find("Text").GetComponent("UILabel");
		temp.text = "" + Localization.Get("label_exitstage");
		// Tags the shared OK button with id 4 for this exit use.
		popup_button.id = 4;
		FadeUI(0f);
	}
	
	/// <summary>
	/// Only 0 fades the UI out; any other value fades it in, and the glow flag is set either way.
	/// </summary>
	void FadeUI(float alpha){
		if (alpha == 0f)
			player.FadeOutUI();
		else
			player.FadeInUI();
		player.isEffectGlowing = true;
	}

	public void ExitDungeon(){
		GameSceneUtility.LoadScene("Map");
	}
	
	
	public void ClosePopup(){
		TweenScale.Begin(popup, 0.1f, new Vector3(1, 0f, 1f));
		// Moved 1000 units up to take it off-screen.
		popup.transform.localPosition = new Vector3(0f, 1000f, -20f);
		FadeUI(1f);
	}
}
