/*
 * Handles the buttons of the dungeon event popup and mini-game screens, choosing an action by id
 * when a press is released. id 0 hides the popup and, after a 1.6 s transition, starts the mining
 * game or fishing tutorial for the current event floor. id 1 hides the popup and resumes walking
 * with the side panels faded back in. id 2 ends the running mini-game and hands control back to
 * the player, and id 4 leaves the stage for class select. Other ids do nothing.
 */
using UnityEngine;
using System.Collections;
using com.pelroFen.chaosSphere.common.networkObject;

public class Minigame_Button : MonoBehaviour {

	public int id;
	private Player_Moving player;
	private Minigame_Mining MiningController;
	private Minigame_Fishing FishingController;

	private GameObject popup_panel;
	private GameObject Auto_Panel;
	private GameObject Effect_Walk_Glow;

	void Start () {
		player = GameObject.Find("DungeonRoot/Player_Panel/Player").GetComponent<Player_Moving>();
		MiningController = GameObject.Find("MiniGame_Mining").GetComponent<Minigame_Mining>();
		FishingController = GameObject.Find("MiniGame_Fishing").GetComponent<Minigame_Fishing>();

		popup_panel = GameObject.Find ("Dungeon_PopUp_Panel");
		Effect_Walk_Glow = GameObject.Find ("UI_Panel/RightSide_UI_Panel/GO_Button/GO/Effect_Walk_Glow");
		Auto_Panel = GameObject.Find ("AutoPlay_Panel");
	}

	void OnPress(bool isDown){
		// Only the release runs SelectEvent, so one press and release gives one action.
		if (!isDown) {
			SelectEvent ();	
		}
	}

	private void Set_All_Transition()
	{
		GameObject.Find("Transition_fade_Panel").transform.localPosition = new Vector3(0, 0, -250);
		GameObject.Find("MiningGame_Transition").transform.localPosition = new Vector3(0, 0, -20);
		GameObject.Find("FishingGame_Transition").transform.localPosition = new Vector3(0, 0, -20);
	}

	IEnumerator MoveMiniGameTransition()
	{
		BG_Color bg_controller = GameObject.Find("UI/Camera/MainCamAnchor/BG_Panel/DungeonBackground").GetComponent<BG_Color>();
		// Background dragging is locked and the auto-play UI faded out for the mini-game, and
		// EndMiniGame undoes both.
		bg_controller.LockDrag();
		player.FadeOutAutoUI();

		yield return new WaitForSeconds(1.6f);
		if(player.currentEventFloor.eventType == "mining_game"){
			MiningController.StartGame();
		}
		else if (player.currentEventFloor.eventType == "fishing_game"){
			StartCoroutine(FishingController.Setup_Tutorial());
		}
	}

	IEnumerator EndMiniGame()
	{
		if(player.currentEventFloor.eventType == "mining_game"){
			StartCoroutine(MiningController.PostEndGame());
		}
		else if (player.currentEventFloor.eventType == "fishing_game"){
			StartCoroutine(FishingController.PostEndGame());
		}


		// PostEndGame keeps running in parallel while this waits 0.5 s before control returns to
		// the player.
		yield return new WaitForSeconds(0.5f);

		BG_Color bg_controller = GameObject.Find("UI/Camera/MainCamAnchor/BG_Panel/DungeonBackground").GetComponent<BG_Color>();
		bg_controller.UnlockDrag();
		
		player.FadeInAutoUI();
		player.FinishEvent();
		player.FinishMoving();
	}

	public void SelectEvent()
	{
		if(id == 0){//id = 0
			// Shrinking y to 0 and moving the popup to y 1000 hides it.
			TweenScale.Begin(popup_panel, 0.1f, new Vector3(1,0,1));
			popup_panel.transform.localPosition = new Vector3(0,1000, -20);

			StartCoroutine(MoveMiniGameTransition());

		}
		else if(id == 1){ //id = 1
			TweenScale.Begin(popup_panel, 0.1f, new Vector3(1,0,1));
			popup_panel.transform.localPosition = new Vector3(0,1000, -20);


			player.FinishEvent();
			player.FinishMoving();

			TweenAlpha.Begin (GameObject.Find ("Player_Stat_Panel"), 0.05f, 1f);
			TweenAlpha.Begin (GameObject.Find ("LeftSide_UI_Panel"), 0.05f, 1f);
			TweenAlpha.Begin (GameObject.Find ("RightSide_UI_Panel"), 0.05f, 1f);
			TweenAlpha.Begin (GameObject.Find ("Bag_Button"), 0.05f, 1f);
			TweenAlpha.Begin (GameObject.Find ("Button_Exit"), 0.05f, 1f);
			TweenAlpha.Begin (Auto_Panel, 0.05f, 1f);

			player.isEffectGlowing = false;
		}
		else if(id == 2){//id = 2
			StartCoroutine(EndMiniGame());
		}
		else if(id == 4){
			PlayerPrefs.SetString("LastScene", GameSceneUtility.GetCurrentSceneName());
			// A CLIENT or empty GAME_MODE clears the character's buffs and loads Class_select
			// locally, while any other mode asks DungeonSystem_Service to leave the stage toward
			// Class_select.
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty){
				CharacterManager characterManager = GameObject.Find ("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
				characterManager.ClearBuffFromCurrentCharacter(true);
				GameSceneUtility.LoadSceneWithLoading("Class_select");
			}
			else
			{
				DungeonSystem_Service ds = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
				ds.sendLeaveStage("Class_select");
			}
		}
	}
}
