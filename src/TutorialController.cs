/*
 * Runs a scripted, multi-chapter tutorial driven by the player character's saved tutorial progress
 * code. StartTutorial launches the CheckTutorial coroutine. That coroutine takes the first three
 * characters of the code as the chapter, checks the chapter's scene or stage condition, and walks
 * its steps in a fixed order: it creates or reuses a spot-guide object, plays story objects, waits
 * on scene names and service completion flags, and reports progress through the tutorial service.
 * Progress codes have five digits, three for the chapter and two for the step, and the helper
 * coroutines derive each next code from mainId or subId before waiting for the service to
 * acknowledge it. mainId, subId and the two public flags are shared by all these coroutines;
 * ResetTutorial clears them when a chapter finishes or is stopped, and the next CheckTutorial pass
 * rereads the character's progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every collaborator is located at run time with GameObject.Find, using fixed names or hierarchy
/// paths, so renaming or moving those scene objects breaks the lookups. Find returns null for a
/// missing or inactive object, and the GetComponent call chained onto it then throws a
/// NullReferenceException.
/// </summary>
public class TutorialController : MonoBehaviour {

	/// <summary>
	/// Sends progress updates and skip requests; the coroutines poll its Get_UpdateTutorial flag to
	/// learn when a sent code has been acknowledged before they continue.
	/// </summary>
	private TutorialSystem_Service tutorial_service;
	private StoryManager storyManager;
	private CharacterManager characterManager;
	/// <summary>
	/// Its Music_Source01 is stopped each time a chapter sends the player to the Movie scene.
	/// </summary>
	private Game_Music_Manager MusicManager;

	/// <summary>
	/// Three-character chapter code, such as 007, taken from the character's progress by SetMainId.
	/// Each branch of CheckTutorial is selected by comparing against it, and
	/// UpdateTutorialMainIdToServer adds one to it to build the next chapter's first code.
	/// </summary>
	private string mainId = "";
	/// <summary>
	/// Five-digit step code inside the current chapter. Empty means the chapter has not been
	/// claimed in this pass. Each chapter sets it to its first step, for example 00701, and
	/// UpdateTutorialSubIdToServer moves it forward by one only after the service has acknowledged
	/// the new value.
	/// </summary>
	private string subId = "";

	/// <summary>
	/// Guide position used by chapters 003 and 007 while the chapter-code save after a boss battle
	/// is awaited. Those chapters apply it with alpha 0.01, and chapter 007 then applies it again
	/// with alpha 0.
	/// </summary>
	private Vector3 COVERPOS_BATTLE = new Vector3(-1000f, -1001.5f, -1f);

	/// <summary>
	/// True from the moment a chapter claims its first subId until ResetTutorial runs.
	/// StartTutorial uses it to choose between a fresh check and a restart, and CheckTutorial does
	/// nothing while it is true.
	/// </summary>
	public bool isActiveTutorial = false;
	/// <summary>
	/// Raised at the start of chapters 008, 014, 023, 026 and 029, and cleared only by
	/// ResetTutorial.
	/// </summary>
	public bool isActiveNpc = false;

	// Use this for initialization
	void Start () {
		// All four lookups need their manager objects in the scene when this component starts. The
		// service and manager references are cached here and never refreshed, so they must outlive
		// scene changes for the later chapters to keep working.
		tutorial_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<TutorialSystem_Service>();
		MusicManager = GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();
		characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		storyManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<StoryManager>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Entry point for running the tutorial. With no chapter active it starts a new check. With one
	/// active it stops everything this behaviour is running and restarts the current chapter from
	/// its first step.
	/// </summary>
	public void StartTutorial(){
			if(isActiveTutorial == false){
				// The coroutine is started by name because StopCoroutine("CheckTutorial")
				// elsewhere can only stop coroutines that were started with the string form.
				StartCoroutine("CheckTutorial");
			}else{
				// This stops every coroutine started on this MonoBehaviour, including a running
				// chapter and helpers such as Enter_Stage, before the restart begins.
				StopAllCoroutines();
				StartCoroutine("RestartTutorial");
			}
	}

	/// <summary>
	/// Only acts when a step code is set. It clears the shared state, waits for every leftover
	/// guide to be destroyed, then starts a new check, which rereads the character's progress and
	/// re-runs that chapter from its first step.
	/// </summary>
	private IEnumerator RestartTutorial(){
		if(subId != ""){
			StopCoroutine("CheckTutorial");
			ResetTutorial();
			// Yielding here matters: CreateTutorialSpotGuide reuses any object named
			// TutorialSpotGuide(Clone). Starting the check before the old guides are gone would
			// hand the new pass a guide that is about to be destroyed.
			yield return StartCoroutine(RemoveOldTutorial());
			StartCoroutine("CheckTutorial");
		}
	}

	/// <summary>
	/// Destroys leftover guides one per loop pass, waiting a frame after each Destroy. Destroy only
	/// takes effect after the current frame's update, so searching again in the same frame would
	/// find the same object.
	/// </summary>
	public IEnumerator RemoveOldTutorial(){
		while(GameObject.Find("TutorialSpotGuide(Clone)") != null){
			Destroy(GameObject.Find("TutorialSpotGuide(Clone)"));
			yield return new WaitForEndOfFrame();
		}
		// One more frame passes after the last guide is gone before the caller continues.
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Stops a check that was started by name and clears the shared state, but leaves the guide
	/// object in place. The skip popup's cancel button calls this, so after cancelling, the next
	/// StartTutorial begins a fresh check.
	/// </summary>
	public void StopOldTutorial(){
		StopCoroutine("CheckTutorial");
		ResetTutorial();
	}

	/// <summary>
	/// Clears both flags and both codes. Nothing here touches the stored progress, so the next
	/// CheckTutorial rebuilds mainId from the character's code.
	/// </summary>
	private void ResetTutorial(){
		isActiveNpc = false;
		isActiveTutorial = false;
		mainId = "";
		subId = "";
	}

	/// <summary>
	/// Shows a popup that lets the player continue the chapter or skip ahead. Continuing sets
	/// isPlay and lets this coroutine finish, so the caller resumes. The cancel button gets a
	/// callback that asks the service to skip to targetTutorialId and another that stops the
	/// running chapter.
	/// </summary>
	private IEnumerator SkipTutorial(string text, string targetTutorialId) {
		bool isPlay = false;
		
		// The popup is looked up by path each time; a missing Camera/Message_Popup_Panel makes the
		// GetComponent call throw.
		PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		Popup_Setting.SettingPopup("", text, true, false);
		Popup_Setting.SetButtonLabel("bt_continue","bt_skip");
		
		// The skip request is sent without waiting for the service's acknowledgement.
		Popup_Setting.SettingCancelButton_OnClickEvent(new EventDelegate.Callback(() => {
			tutorial_service.sendSkipTutorialProgress(targetTutorialId);
		}));
		
		Popup_Setting.SettingCancelButton_OnClickEvent(new EventDelegate.Callback(() => {
			StopOldTutorial();
		}));
		
		// The OK callback writes the local isPlay captured by the lambda, so the WaitUntil below
		// sees the change on its next poll.
		Popup_Setting.SettingOKButton_OnClickEvent(new EventDelegate.Callback(() => {
			isPlay = true;
		}));
		
		Popup_Setting.PlayTweenScale(true);
		
		// Polled every frame; the calling chapter stays suspended here until OK has been pressed.
		yield return new WaitUntil(() => isPlay == true);
	}

	/// <summary>
	/// Chooses and runs at most one chapter per pass. If no branch matches, for example code 007
	/// while the player is outside stage 1010200 or 1010201, the coroutine ends with subId empty
	/// and isActiveTutorial false, so a later StartTutorial simply checks again.
	/// </summary>
	public IEnumerator CheckTutorial(){
		// A pass started while a chapter is active does nothing, which keeps two chapter bodies
		// from running at once.
		if(isActiveTutorial == false){
			// Trace: a progress code of 00702 gives mainId 007. SetMainId also clears subId, so
			// the chapter always restarts from its first step rather than from step 02.
			SetMainId(characterManager.GetCurrentPlayerCharacter()._tutorialProgress);

			// Chapter 001 runs for an empty progress code. Outside Battle it triggers the
			// character-creation confirm button, then waits for the Battle scene, runs the guide
			// and an intro story, and sets up the boss camera. It runs the guide again once the
			// player's monster-start and generator flags are set, and finally loads the Movie
			// scene. It sends no progress update itself; End_Belphegor is the method in this class
			// that writes 00201.
			if(mainId == "001"){
				// Every chapter uses this two-stage guard. An empty subId means the chapter has
				// not begun in this pass, so it is marked active and given its first step code.
				// The equality test that follows then runs the body. A saved code such as 00205
				// therefore still replays chapter 002 from 00201.
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00101");
				}
				
				if(subId == "00101"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					
					// Only when chapter 001 starts outside Battle is the confirm button on the
					// creation panel told to play its tutorial; the panel path must exist at that
					// moment or the lookup throws.
					if(GameSceneUtility.GetCurrentSceneName() != "Battle"){
						Select_char tmp_char = GameObject.Find("UI_Root/Camera/Anchor/Create_Character_Panel/PlayerNameFrame/CONFIRM_Button").GetComponent<Select_char>();
						tmp_char.PlayTutorial();
					}

					//wait enter boss
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");

					GameLogUtility.Log_Tutorial("Tutorial Step 1 : set character cannot atk, def, combo, skill");
					// This guide is given the UI camera; the dungeon chapters later clear the
					// camera with SetCurrentCamera(null) after a battle round trip.
					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetCurrentCamera(GameObject.Find("UI/Camera").GetComponent<Camera>());
					TU_SPOT.SetTutorialData(mainId);
					// Each yield on TutorialProgress holds the chapter until that call on the
					// guide completes. The same guide object serves every later stage of the
					// chapter and is destroyed only at its end.
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					yield return new WaitForSeconds(1f);
					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show story and set camera");

					// One second after the guide stage, the intro story for the boss battle is
					// created.
					storyManager.CreateStoryObject("0000_intro_belphegor_battle");
					// The chapter continues as soon as CheckStoryFinish returns false. Every
					// CreateStoryObject call in this coroutine is followed by this same test, so a
					// change to what that method returns changes every story wait.
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					//set intro camera
					CameraController cameraController = GameObject.Find("Main Camera").GetComponent<CameraController>();
					cameraController.SetBattleCameraPosition();
					// The boss camera coroutine is started without yielding on it, so it runs
					// alongside the waits that follow instead of delaying them.
					StartCoroutine(cameraController.Boss_Belphegor_Camera_Part2());

					Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
					yield return new WaitUntil(() => player.isMonsterStart == true);
					// The flag is set back to false as soon as it is seen; the chapter then waits
					// for the monster generator's isCreate flag before starting the forced battle
					// stage.
					player.isMonsterStart = false;
					yield return new WaitUntil(() => player.generator.isCreate == true);

					GameLogUtility.Log_Tutorial("Tutorial Step 3 : force play battle tutorial");
					//play bellphegor battle
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					// Before leaving for the Movie scene, the character swap is called with false,
					// music source one is stopped, and one second passes.
					characterManager.SwapLegendCharacterWithCurrentCharacter(false);
					MusicManager.Music_Source01.Stop();
					yield return new WaitForSeconds(1f);
					
					GameSceneUtility.LoadScene("Movie");

					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					// The code after LoadScene still runs in this coroutine. It destroys the guide
					// and clears the shared state, so isActiveTutorial is false again when this
					// pass ends.
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "002"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00201");
				}
				
				if(subId == "00201"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);

					// This service's Get_Moving flag is one of the three conditions that every
					// movement wait in this chapter tests.
					DungeonSystem_Service dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
						
					//wait first main
					if(GameSceneUtility.GetCurrentSceneName() != "Dungeon"){
						// PlayerPrefs.GetInt returns 0 when StoryVideo was never stored, so a
						// missing key also leads to the Movie scene. Any other value calls
						// Enter_Stage without yielding on it, and that coroutine sets up stage 1-0
						// and loads the Dungeon scene.
						if(PlayerPrefs.GetInt("StoryVideo") == 0){
							MusicManager.Music_Source01.Stop();
							GameSceneUtility.LoadScene("Movie");
						}else{
							StartCoroutine(Enter_Stage());
						}
					}
					// Both paths end in the Dungeon scene, and the chapter waits here until that
					// scene is current.
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					// In most chapters SetGlobalPositionAndAlphaPanel gets alpha 0.01 while a save
					// or a service flag is awaited, and alpha 0 otherwise; the position argument
					// differs by screen.
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f, 0f, -1f), 0f);
					
					//setting background and player
					Player_Moving player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
					Clock_Random moveRoulette = GameObject.Find("UI/Camera/MainCamAnchor/Clock_Panel/Pivot_compass").GetComponent<Clock_Random>();

					BG_Color dungeonBG = GameObject.Find("DungeonBackground").GetComponent<BG_Color>();
					// Dragging on the dungeon background is force-locked for the guided moves; the
					// lock is set again after each return to the Dungeon scene because the
					// background object is looked up afresh.
					dungeonBG.SetForceLockDrag(true);

					GameLogUtility.Log_Tutorial("Tutorial Step 1 : show story");
					storyManager.CreateStoryObject("0000_meet_viivi");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					storyManager.CreateStoryObject("NPC_viivi_B01_roll_number");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					//update tutorial subid and send server
					GameLogUtility.Log_Tutorial("Save and Update SubId to 00202");
					// Trace: with subId 00201 this overload sends 00202, waits for the service,
					// and only then stores 00202 in subId. The next save in this chapter therefore
					// sends 00203.
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 2 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					// A move counts as finished only when the player has stopped, the dungeon
					// service reports its moving flag as true, and the roulette is not spinning;
					// all three are polled every frame.
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					//force move
					GameLogUtility.Log_Tutorial("Save and Update SubId to 00203");
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 3 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B02_battle_icon");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 4 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					// The chapter resumes only when the scene name becomes Battle, so the guided
					// move has to lead into a fight.
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00204");
					// In the Battle scene the plain overload is used, which saves without moving
					// the guide.
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					GameLogUtility.Log_Tutorial("Tutorial Step 5 : force battle");
					//force battle
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 6 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B03_element_correlation");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 7 : force battle");
					//force battle
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					// Returning to the Dungeon scene closes the battle round trip. The guide's
					// camera is cleared and its panel reset before the dungeon objects are looked
					// up again.
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");

					TU_SPOT.SetCurrentCamera(null);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f, 0f, -1f), 0f);

					//setting background and player
					player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
					moveRoulette = GameObject.Find("UI/Camera/MainCamAnchor/Clock_Panel/Pivot_compass").GetComponent<Clock_Random>();

					dungeonBG = GameObject.Find("DungeonBackground").GetComponent<BG_Color>();
					dungeonBG.SetForceLockDrag(true);

					GameLogUtility.Log_Tutorial("Tutorial Step 8 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B04_sack");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 9 : force click bag");
					//force click bag
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 10 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B05_skipping_event");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 11 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					//force move
					GameLogUtility.Log_Tutorial("Save and Update SubId to 00205");
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 12 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B06_halt");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 13 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00206");
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 14 : force battle");
					//force battle
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 15 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B07_target_select");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 16 : force battle");
					//force battle
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");

					TU_SPOT.SetCurrentCamera(null);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f, 0f, -1f), 0f);

					//setting background and player
					player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
					moveRoulette = GameObject.Find("UI/Camera/MainCamAnchor/Clock_Panel/Pivot_compass").GetComponent<Clock_Random>();

					dungeonBG = GameObject.Find("DungeonBackground").GetComponent<BG_Color>();
					dungeonBG.SetForceLockDrag(true);

					GameLogUtility.Log_Tutorial("Tutorial Step 17 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B08_compass");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 18 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00207");
					//force move
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 19 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B09_passage");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 20 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00208");
					//force move
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 21 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00209");
					//force move
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 22 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B10_chest_and_wingboot");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 23 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00210");
					//force move
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 24 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B11_regen_well");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 25 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isMoving == false && dungeon_service.Get_Moving() == true && moveRoulette.isSpin == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00211");
					//force move
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 26 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B12_stage_boss");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 27 : force move");
					//force move
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle");

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00212");
					yield return StartCoroutine(UpdateTutorialSubIdToServer(new Vector3(0f,2f,-1f), TU_SPOT));

					GameLogUtility.Log_Tutorial("Tutorial Step 28 : wait for exp");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00213");
					// This is the twelfth step save of the chapter, moving subId from 00212 to
					// 00213; it is made without a guide position.
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 00301");
					// Trace: mainId 002 plus one gives 3, which is formatted as 003 and suffixed
					// with 01, so the service receives 00301. The local mainId and subId stay
					// unchanged.
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f, 0f, -1f), 0f);

					GameLogUtility.Log_Tutorial("Tutorial Step 29 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B13_exp_result");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 30 : wait treasure");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 31 : show story");
					storyManager.CreateStoryObject("NPC_viivi_B13_stage_reward");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
	
					GameLogUtility.Log_Tutorial("Tutorial Step 32 : wait home button");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("Tutorial Step 33 : show story");
					storyManager.CreateStoryObject("0000_send_viivi");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					storyManager.CreateStoryObject("0000_intro_whitehaven");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 34 : force click home button");
					//force battle
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "003" && CheckEnterMap()){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00301");
				}
				
				if(subId == "00301"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click story button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show tutorial realtime env and energy");
					storyManager.CreateStoryObject("NPC_viivi_H01_realtime_env");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					storyManager.CreateStoryObject("NPC_viivi_H01_energy");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 3 : force click for select stage 1-1");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 4 : wait enter boss battle and force click home button");
					// Holds the chapter until both the Battle scene and a boss battle type are in
					// place.
					yield return StartCoroutine(WaitEnterBoss());

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(COVERPOS_BATTLE, 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 00401");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f, 0f, -1f), 0f);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "004"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00401");
				}
				
				if(subId == "00401"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click quest button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					// Returns only after the Class_select scene is current and the home camera
					// reports its transition as finished.
					yield return StartCoroutine(WaitTranToHome(TU_SPOT));

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

					QuestSystem_Service quest_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<QuestSystem_Service>();
					// The save waits for Get_FinishSendQuest, so the guide's quest stage must lead
					// to a quest being sent.
					yield return new WaitUntil(() => quest_service.Get_FinishSendQuest() == true);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 00501");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
					
					// A frame passes before the next check because Destroy takes effect only after
					// the frame's update. Without this wait, CreateTutorialSpotGuide in the next
					// chapter would find and reuse the guide being destroyed. After ResetTutorial,
					// StartTutorial sees isActiveTutorial as false and starts a fresh check, which
					// moves on only if the character's stored progress already holds the new code.
					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "005"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00501");
				}
				
				if(subId == "00501"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click inbox button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);
					
					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show tutorial giftbox");
					storyManager.CreateStoryObject("NPC_viivi_H02_giftbox");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

					GiftSystem_Service gift_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<GiftSystem_Service>();

					yield return new WaitUntil(() => gift_service.Get_FinishGetGift() == true);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

					yield return new WaitUntil(() => gift_service.Get_FinishTakeGift() == true);
					GameLogUtility.Log_Tutorial("Save and Update MainId to 00601");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
					
					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "006"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00601");
				}

				if(subId == "00601"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click Status button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);
					
					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show tutorial inventory");
					storyManager.CreateStoryObject("NPC_viivi_H02_inventory");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 3 : force click for inventory");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					InventorySystem_Service inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
					yield return new WaitUntil(() => inventory_service.Get_FinishEquipItem() == true);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,0f,-1f), 0f);

					GameLogUtility.Log_Tutorial("Tutorial Step 4 : show tutorial combo");
					storyManager.CreateStoryObject("NPC_viivi_H02_unlockcombo");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					// Find returns null when no learned skill belongs to group 3101, 3201, 3301 or
					// 3401; only then is the player guided to learn one, and the skill service's
					// flag awaited. Otherwise the guide is just repositioned and the chapter goes
					// straight to the save.
					if(characterManager.GetCurrentPlayerCharacter()._learnSkillList.Find(x => x._group_id == "3101" || x._group_id == "3201" || x._group_id == "3301" || x._group_id == "3401") == null){
						GameLogUtility.Log_Tutorial("Tutorial Step 5 : force click for unlock combo");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

						LearnSkillSystem_Service skill_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<LearnSkillSystem_Service>();
						yield return new WaitUntil(() => skill_service.Get_FinishLearnSkill() == true);
					}else{
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);
					}

					GameLogUtility.Log_Tutorial("Save and Update MainId to 00701");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "007" && CheckPlayStage("101020")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00701");
				}
				
				if(subId == "00701"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click story button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

					// The chapter continues past this line only once OK has set isPlay inside
					// SkipTutorial.
					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_01"), "00801"));
					
					GameLogUtility.Log_Tutorial("Tutorial Step 2: show combo slide and force use combo");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00702");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

					GameLogUtility.Log_Tutorial("Tutorial Step 3: add halt to mining");
					//force play mining
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");
					
					Player_Moving player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
					// The predicate reads currentEventFloor on every frame; the chapter resumes
					// once the floor the player stands on reports event type mining_game.
					yield return new WaitUntil(() => player.currentEventFloor.eventType == "mining_game");
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00703");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					GameLogUtility.Log_Tutorial("Tutorial Step 4: force play mining");
					//force play mining
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					// isEvent turning false is what this wait treats as the end of the mining
					// event, after which 00704 is saved.
					yield return new WaitUntil(() => player.isEvent == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00704");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					GameLogUtility.Log_Tutorial("Tutorial Step 4 : wait enter boss battle and force click home button");
					yield return StartCoroutine(WaitEnterBoss());

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					// The guide is moved to the battle cover position with alpha 0.01 for the save
					// and left there with alpha 0 for the final stage.
					TU_SPOT.SetGlobalPositionAndAlphaPanel(COVERPOS_BATTLE, 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 00801");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					TU_SPOT.SetGlobalPositionAndAlphaPanel(COVERPOS_BATTLE, 0f);
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "008" && CheckCompleteStage("101020")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00801");
				}
				
				if(subId == "00801"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click Shop button");

					// isActiveNpc stays raised for the rest of this chapter and is cleared only by
					// ResetTutorial.
					isActiveNpc = true;

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));

					GameObject Button = GameObject.Find("Home_Panel/Town_Shop_Panel/Shop_Button/Lock");
					// TweenAlpha.Begin with a zero duration sets the overlay's alpha at once. Here
					// 0 hides it during the skip popup, and the call after the popup sets it back
					// to 1.
					TweenAlpha.Begin(Button, 0, 0);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_02"), "01101"));

					TweenAlpha.Begin(Button, 0, 1);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					storyManager.CreateStoryObject("NPC_viivi_H03_item_shop");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Shop");

					storyManager.CreateStoryObject("NPC_martha_intro");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 00802");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					
					Shop_Controller shopController = GameObject.Find("UI Root/Camera").GetComponent<Shop_Controller>();
					// initUI runs only after the Shop scene is current and its intro story is
					// done, so the controller found under UI Root/Camera is the one from that
					// scene.
					shopController.initUI();

					GameLogUtility.Log_Tutorial("Tutorial Step 2 : force buy item");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 00901");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "009"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("00901");
				}

				if(subId == "00901"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click Status button and equip potion");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					storyManager.CreateStoryObject("NPC_viivi_H03_item_bag");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					InventorySystem_Service inv_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
					yield return new WaitUntil(() => inv_service.Get_FinishEquipItem() == true);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 01001");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "010" && CheckPlayStage("101030")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01001");
				}
				
				if(subId == "01001"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click story button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_03"), "01101"));

					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Dungeon");
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					BG_Color dungeonBG = GameObject.Find("DungeonBackground").GetComponent<BG_Color>();
					// Camera dragging is switched off through NotAllowDragCam here, rather than
					// the force lock that other dungeon chapters use.
					dungeonBG.NotAllowDragCam();

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update SubId to 001002");
					// Trace: subId 01001 becomes 01002 once the service acknowledges it.
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					yield return StartCoroutine(WaitEnterBoss());

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 001101");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "011" && CheckCompleteStage("101030")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01101");
				}
				
				if(subId == "01101"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click status button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					
					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_04"), "01301"));
					
					storyManager.CreateStoryObject("NPC_viivi_H04_learn_talent");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show Talent");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 01201");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "012" && CheckPlayStage("101040")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01201");
				}
				
				if(subId == "01201"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click story button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

					BG_Color dungeonBG = GameObject.Find("DungeonBackground").GetComponent<BG_Color>();
					dungeonBG.SetForceLockDrag(true);

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					// The drag lock is released as soon as the guide stage ends, before the save,
					// so the player can drag again while it is awaited.
					dungeonBG.SetForceLockDrag(false);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 001301");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "013" && CheckCompleteStage("101040")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01301");
				}
				
				if(subId == "01301"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and show story and get item");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					GameObject Button = GameObject.Find("Home_Panel/Town_Shop_Panel/Blacksmith_Button/Lock");
					TweenAlpha.Begin(Button, 0, 0);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_05"), "01701"));
					
					storyManager.CreateStoryObject("NPC_viivi_H05_blacksmith_shop");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update SubId to 001302");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("Save and Update MainId to 001401");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();

					yield return new WaitForEndOfFrame();
					// The frame wait lets the destroyed guide disappear before the chained check
					// creates its own.
					StartTutorial();
				}
			}else if(mainId == "014"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01401");
				}
				
				if(subId == "01401"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");

					isActiveNpc = true;
					
					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					
					yield return StartCoroutine(WaitTranToHome(TU_SPOT));

					if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "5000100" || x._item_id == "5000200" || x._item_id == "5000300" || x._item_id == "5000400") != null){
						GameObject Button = GameObject.Find("Home_Panel/Town_Shop_Panel/Blacksmith_Button/Lock");
						// This restores to alpha 1 the blacksmith lock overlay that chapter 013
						// set to 0, before the guide stage that leads to the BlackSmith scene.
						TweenAlpha.Begin(Button, 0f, 1);
						
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "BlackSmith");

						storyManager.CreateStoryObject("NPC_donato_intro");
						yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
						
						Craft_Controller C_Control = GameObject.Find("CraftFunction").GetComponent<Craft_Controller>();
						// initUI runs only after the BlackSmith scene is current and its intro
						// story has finished.
						C_Control.initUI();
						
						GameLogUtility.Log_Tutorial("Tutorial Step 2 : force craft item");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

						CraftSystem_Service craft_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CraftSystem_Service>();
						// The chapter code is saved only once the craft service reports an item
						// crafted, and the exit stage comes after that save.
						yield return new WaitUntil(() => craft_service.Get_FinishCraftItem() == true);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 001501");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
						
						GameLogUtility.Log_Tutorial("Tutorial Step 3 : force exit craft");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
					}else{
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 001501");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
					}
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "015"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01501");
				}
				
				if(subId == "01501"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click Status button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					
					if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "1300100" || x._item_id == "1300200" || x._item_id == "1300300" || x._item_id == "1300400") != null){
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);
						
						GameLogUtility.Log_Tutorial("Tutorial Step 2 : show tutorial equip item");
						storyManager.CreateStoryObject("NPC_viivi_H05_equip_uncommonw");
						yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

						GameLogUtility.Log_Tutorial("Tutorial Step 3 : force click for inventory");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

						InventorySystem_Service inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
						yield return new WaitUntil(() => inventory_service.Get_FinishEquipItem() == true);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 01701");
						// The skip request lands on 01701; it sends the given code as is, and
						// mainId is not used.
						yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("01701"));
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
					}else{
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 01701");
						yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("01701"));
					}
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "016" && CheckPlayStage("101050")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01601");
				}
				
				if(subId == "01601"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click story button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(Vector3.zero, 0f);

					yield return StartCoroutine(SkipTutorial("Skip Tutorial", "01701"));

					yield return StartCoroutine(WaitEnterBoss());

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 001701");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "017" && CheckCompleteStage("101050")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01701");
				}
				
				if(subId == "01701"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and show story and get item");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					GameObject Button = GameObject.Find("Home_Panel/Left_Anchor/Top_Panel/Cash_Shop_Button/Lock");
					TweenAlpha.Begin(Button, 0, 0);
					GameObject Button2 = GameObject.Find("Home_Panel/Left_Anchor/Top_Panel/Costume_Shop_Button/Lock");
					TweenAlpha.Begin(Button2, 0, 0);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_06"), "02201"));
					
					storyManager.CreateStoryObject("NPC_viivi_H06_offering");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("Save and Update MainId to 001801");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();

					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "018"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01801");
				}
				
				if(subId == "01801"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click Cash Shop button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					GameObject Button = GameObject.Find("Home_Panel/Left_Anchor/Top_Panel/Offering_Shop_Button/Lock");
					TweenAlpha.Begin(Button, 0, 1);

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show story");
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Cash_Shop");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0f);
					
					storyManager.CreateStoryObject("NPC_despina_intro");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update SubId to 001802");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					GameLogUtility.Log_Tutorial("Tutorial Step 3 : force click offering");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update MainId to 001901");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					GameLogUtility.Log_Tutorial("Tutorial Step 4 : force click back");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "019"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("01901");
				}

				if(subId == "01901"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click Status button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					
					if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "7000201") != null){
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);
						
						GameLogUtility.Log_Tutorial("Tutorial Step 2 : show tutorial equip item");
						storyManager.CreateStoryObject("NPC_viivi_H06_equip_sphere");
						yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

						GameLogUtility.Log_Tutorial("Tutorial Step 3 : force click for inventory");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

						InventorySystem_Service inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
						yield return new WaitUntil(() => inventory_service.Get_FinishEquipSphere() == true);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 002001");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
						// When Get_Step returns 1 after the save, the guide gets one extra
						// TutorialProgress call, so two stages run before cleanup instead of one.
						if(TU_SPOT.Get_Step() == 1){
							yield return StartCoroutine(TU_SPOT.TutorialProgress());
						}
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
					}else{
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 002001");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
					}
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "020"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02001");
				}
				
				if(subId == "02001"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and show monetize");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					GameObject Button = GameObject.Find("Home_Panel/Left_Anchor/Top_Panel/Costume_Shop_Button/Lock");
					TweenAlpha.Begin(Button, 0, 1);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);
					
					storyManager.CreateStoryObject("NPC_viivi_H06_costume_shop");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update MainId to 02201");
					yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("02201"));

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();

					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "021" && (characterManager.GetCurrentPlayerCharacter()._currentStage == "1010600" || characterManager.GetCurrentPlayerCharacter()._currentStage == "1010601") && GameSceneUtility.GetCurrentSceneName() == "Battle" && characterManager.GetCurrentPlayerCharacter()._currentBattleType == "boss"){
				if(subId == ""){
					// This covers the moment before MainCharacter exists in the Battle scene,
					// because GetComponent on a missing object would throw.
					yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);

					Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();

					// isWinning is read once here; nothing waits for it to become true.
					if(player.isWinning){
						isActiveTutorial = true;
						SetSubId("02101");
					}
				}
				
				if(subId == "02101"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait end stage 1-6");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 002201");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "022" && CheckCompleteStage("101060")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02201");
				}
				
				if(subId == "02201"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and show story and get item");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);
					
					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_07"), "02401"));
					
					storyManager.CreateStoryObject("NPC_donato_H07_upgrade_w");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
					
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update SubId to 002202");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 002301");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					ShowMoneyAndDiamond money_tab = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
					// SetValue on the home money tab is called only after the save to 02301 has
					// been acknowledged.
					money_tab.SetValue();

					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();

					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "023"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02301");
				}

				if(subId == "02301"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");
					
					isActiveNpc = true;
					
					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					
					yield return StartCoroutine(WaitTranToHome(TU_SPOT));

					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "BlackSmith");

					storyManager.CreateStoryObject("NPC_donato_mode01");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
					
					Craft_Controller C_Control = GameObject.Find("CraftFunction").GetComponent<Craft_Controller>();
					C_Control.initUI();

					GameLogUtility.Log_Tutorial("Tutorial Step 2 : show slide refine item");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("Save and Update MainId to 002401");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					GameLogUtility.Log_Tutorial("Tutorial Step 3 : force exit refine");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "024" && (characterManager.GetCurrentPlayerCharacter()._currentStage == "1010700" || characterManager.GetCurrentPlayerCharacter()._currentStage == "1010701") && GameSceneUtility.GetCurrentSceneName() == "Dungeon"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02401");
				}
				
				if(subId == "02401"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click story button");
					
					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_08"), "02501"));

					GameLogUtility.Log_Tutorial("Tutorial Step 2: add halt to fishing");
					//force play fishing
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					Player_Moving player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
					// The chapter resumes once the current event floor reports fishing_game, and
					// 02402 is saved right after.
					yield return new WaitUntil(() => player.currentEventFloor.eventType == "fishing_game");
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 02402");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());

					Debug.Log("Hide Button");
					AutoPlayController autoContrller = GameObject.Find("Game_System_Manager").GetComponent<AutoPlayController>();
					Auto_Battle_Button autoButton = GameObject.Find("UI/Camera/MainCamAnchor/AutoPlay_Panel/Auto_Button").GetComponent<Auto_Battle_Button>();
					// Auto play is stopped with StopOldAuto(false) and its button hidden for the
					// span of the guided fishing stage; ShowButton below is the only call that
					// brings the button back.
					autoContrller.StopOldAuto(false);
					autoButton.HideButton();

					GameLogUtility.Log_Tutorial("Tutorial Step 3: force play fishing");
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					yield return new WaitUntil(() => player.isEvent == false);

					GameLogUtility.Log_Tutorial("Save and Update SubId to 02403");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					autoButton.ShowButton();
					GameLogUtility.Log_Tutorial("Tutorial Step 4 : wait enter boss battle and force click home button");
					yield return StartCoroutine(WaitEnterBoss());

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 02501");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "025" && CheckCompleteStage("101070")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02501");
				}
				
				if(subId == "02501"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and show story and get item");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					GameObject Button = GameObject.Find("Home_Panel/Town_Shop_Panel/Alchemy_Button/Lock");
					TweenAlpha.Begin(Button, 0, 0);
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_09"), "02801"));

					storyManager.CreateStoryObject("NPC_viivi_H08_alchemy_shop");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update SubId to 002502");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("Save and Update MainId to 002601");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();

					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "026"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02601");
				}

				if(subId == "02601"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");

					isActiveNpc = true;
					
					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					
					yield return StartCoroutine(WaitTranToHome(TU_SPOT));

					if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "8303200") != null){
						if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "8007100") != null){
							if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "8007200") != null){
								GameObject Button = GameObject.Find("Home_Panel/Town_Shop_Panel/Alchemy_Button/Lock");
								// This restores to alpha 1 the alchemy lock overlay that chapter
								// 025 set to 0.
								TweenAlpha.Begin(Button, 0f, 1);
								
								yield return StartCoroutine(TU_SPOT.TutorialProgress());
								yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Alchemy");

								storyManager.CreateStoryObject("NPC_peneloppe_intro");
								yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
								
								Alchemy_Controller A_Control = GameObject.Find("AlchemyFunction").GetComponent<Alchemy_Controller>();
								A_Control.initUI();
								
								GameLogUtility.Log_Tutorial("Tutorial Step 2 : force make item");
								yield return StartCoroutine(TU_SPOT.TutorialProgress());
								TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);
								
								CraftSystem_Service craft_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CraftSystem_Service>();
								yield return new WaitUntil(() => craft_service.Get_FinishCraftItem() == true);
								
								GameLogUtility.Log_Tutorial("Save and Update MainId to 02801");
								yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("02801"));
								
								GameLogUtility.Log_Tutorial("Tutorial Step 3 : force exit Alchemy");
								yield return StartCoroutine(TU_SPOT.TutorialProgress());
							}else{
								TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
								
								GameLogUtility.Log_Tutorial("Save and Update MainId to 02801");
								yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("02801"));
							}
						}else{
							TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
							
							GameLogUtility.Log_Tutorial("Save and Update MainId to 02801");
							yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("02801"));
						}
					}else{
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 02801");
						yield return StartCoroutine(UpdateTutorialMainIdWithSkipToServer("02801"));
					}
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "027" && (characterManager.GetCurrentPlayerCharacter()._currentStage == "1010800" || characterManager.GetCurrentPlayerCharacter()._currentStage == "1010801") && GameSceneUtility.GetCurrentSceneName() == "Battle" && characterManager.GetCurrentPlayerCharacter()._currentBattleType == "boss"){
				if(subId == ""){
					yield return new WaitUntil(() => GameObject.Find("MainCharacter") != null);

					Character_Action player = GameObject.Find("MainCharacter").GetComponent<Character_Action>();
					if(player.isWinning){
						isActiveTutorial = true;
						SetSubId("02701");
					}
				}
				
				if(subId == "02701"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait end stage 1-8");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					GameLogUtility.Log_Tutorial("Save and Update MainId to 002801");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "028" && CheckCompleteStage("101080")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02801");
				}
				
				if(subId == "02801"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and show story and get item");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

					yield return StartCoroutine(SkipTutorial(Localization.Get("label_tutorial_feature_10"), "03001"));

					storyManager.CreateStoryObject("NPC_viivi_H09_upgrade_sphere");
					yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update SubId to 002802");
					yield return StartCoroutine(UpdateTutorialSubIdToServer());
					
					yield return StartCoroutine(TU_SPOT.TutorialProgress());
					
					GameLogUtility.Log_Tutorial("Save and Update MainId to 002901");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());

					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();

					yield return new WaitForEndOfFrame();
					StartTutorial();
				}
			}else if(mainId == "029"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("02901");
				}

				if(subId == "02901"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");
					
					isActiveNpc = true;
					
					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);
					
					yield return StartCoroutine(WaitTranToHome(TU_SPOT));

					// At least three of item 7000201 are required. _amount is a string parsed with
					// int.Parse, which throws FormatException if the stored value is not a whole
					// number.
					if(characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id == "7000201" && int.Parse(x._amount) >= 3) != null){

						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Alchemy");

						storyManager.CreateStoryObject("NPC_peneloppe_mode01");
						yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);
						
						Alchemy_Controller A_Control = GameObject.Find("AlchemyFunction").GetComponent<Alchemy_Controller>();
						A_Control.initUI();

						GameLogUtility.Log_Tutorial("Tutorial Step 2 : force fusion item");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(0f,2f,-1f), 0.01f);
						
						CraftSystem_Service craft_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CraftSystem_Service>();
						yield return new WaitUntil(() => craft_service.Get_FinishCraftItem() == true);
						
						GameLogUtility.Log_Tutorial("Save and Update MainId to 003001");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
						
						GameLogUtility.Log_Tutorial("Tutorial Step 3 : force exit Alchemy");
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
					}else{
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 003001");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
					}
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}else if(mainId == "030" && int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) >= 8 && GameSceneUtility.GetCurrentSceneName() == "Class_select"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("03001");
				}
				
				if(subId == "03001"){
					// The level threshold from the branch condition is tested again; below it, the
					// state is reset and the chapter body does not run.
					if(int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) >= 8){
						GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
						GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");

						Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
						TU_SPOT.SetTutorialData(mainId);

						yield return StartCoroutine(WaitTranToHome(TU_SPOT));
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 003101");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
						
						GameLogUtility.Log_Tutorial("End Tutorial " + subId);
						Destroy(TU_SPOT.gameObject);
						ResetTutorial();
					}else{
						ResetTutorial();
					}
				}
			}else if(mainId == "031" && int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) >= 10 && GameSceneUtility.GetCurrentSceneName() == "Class_select"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("03101");
				}
				
				if(subId == "03101"){
					if(int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) >= 10){
						GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
						GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");

						Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
						TU_SPOT.SetTutorialData(mainId);

						yield return StartCoroutine(WaitTranToHome(TU_SPOT));
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

						storyManager.CreateStoryObject("NPC_viivi_H10_tower");
						yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 003201");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
						
						GameLogUtility.Log_Tutorial("End Tutorial " + subId);
						Destroy(TU_SPOT.gameObject);
						ResetTutorial();
					}else{
						ResetTutorial();
					}
				}
			}else if(mainId == "032" && int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) >= 15 && GameSceneUtility.GetCurrentSceneName() == "Class_select"){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("03201");
				}
				
				if(subId == "03201"){
					if(int.Parse(characterManager.GetCurrentPlayerCharacter()._lv) >= 15){
						GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
						GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");

						Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
						TU_SPOT.SetTutorialData(mainId);

						yield return StartCoroutine(WaitTranToHome(TU_SPOT));
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0f);

						storyManager.CreateStoryObject("NPC_viivi_H11_pvp");
						yield return new WaitUntil(() => storyManager.CheckStoryFinish() == false);

						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
						yield return StartCoroutine(TU_SPOT.TutorialProgress());
						TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

						GameLogUtility.Log_Tutorial("Save and Update MainId to 003301");
						yield return StartCoroutine(UpdateTutorialMainIdToServer());
						
						GameLogUtility.Log_Tutorial("End Tutorial " + subId);
						Destroy(TU_SPOT.gameObject);
						ResetTutorial();
					}else{
						ResetTutorial();
					}
				}
			}else if(mainId == "033" && GameSceneUtility.GetCurrentSceneName() == "Class_select" && CheckCompleteStage("104130")){
				if(subId == ""){
					isActiveTutorial = true;
					SetSubId("03301");
				}
				
				if(subId == "03301"){
					GameLogUtility.Log_Tutorial("Star Tutorial " + subId);
					GameLogUtility.Log_Tutorial("Tutorial Step 1 : wait tran to home and force click shop button");

					Tutorial_Spot_Guide TU_SPOT = CreateTutorialSpotGuide();
					TU_SPOT.SetTutorialData(mainId);

					yield return StartCoroutine(WaitTranToHome(TU_SPOT));
					
					EventSystem_Service event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
					yield return new WaitUntil(() => event_service.Get_FinishGetEvent() == true);

					yield return StartCoroutine(TU_SPOT.TutorialProgress());

					TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);
					GameLogUtility.Log_Tutorial("Save and Update MainId to 003401");
					yield return StartCoroutine(UpdateTutorialMainIdToServer());
					
					GameLogUtility.Log_Tutorial("End Tutorial " + subId);
					Destroy(TU_SPOT.gameObject);
					ResetTutorial();
				}
			}
		}
	}

	/// <summary>
	/// Writes progress 00201 to the server, but only in SERVER mode and only when the character's
	/// code is not already 00201; in any other case it finishes at once without waiting.
	/// </summary>
	public IEnumerator End_Belphegor() {
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER" && characterManager.GetCurrentPlayerCharacter()._tutorialProgress != "00201"){
			tutorial_service.sendUpdateTutorialProgress ("00201");
			yield return new WaitUntil(() => tutorial_service.Get_UpdateTutorial() == true);
		}
	}

	/// <summary>
	/// Sets the character up for stage 1-0 of dungeon 101 and loads the Dungeon scene. In SERVER
	/// mode it first reports the stage entry and waits for the acknowledgement; in other modes it
	/// sets the progress code locally instead.
	/// </summary>
	public IEnumerator Enter_Stage(){
		GameLogUtility.Log_Tutorial("Tutorial Enter Stage : start force enter stage 1-0");
		// A short delay of 0.1 seconds comes before any character data is changed.
		yield return new WaitForSeconds(0.1f);
		characterManager.GetCurrentPlayerCharacter()._currentDungeon = "101";
		
		Game_Time_Manager time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
		// The stage code depends on the time of day: 1010000 in day time and 1010001 otherwise.
		// This trailing 0 or 1 is the same pair that CheckPlayStage and CheckCompleteStage test.
		if(time_manager.IsDayTime()){
			characterManager.GetCurrentPlayerCharacter()._currentStage = "1010000";
		}else{
			characterManager.GetCurrentPlayerCharacter()._currentStage = "1010001";
		}
		
		// Trace: stage 1010000 gives sub-stage 101000001.
		characterManager.GetCurrentPlayerCharacter()._currentSubStage = characterManager.GetCurrentPlayerCharacter()._currentStage + "01";
		characterManager.GetCurrentPlayerCharacter()._currentPlayMode = "";
		
		// The chosen dungeon and stage are also stored in PlayerPrefs under CurrentDungeon and
		// CurrentStage.
		PlayerPrefs.SetString("CurrentDungeon", characterManager.GetCurrentPlayerCharacter()._currentDungeon);
		PlayerPrefs.SetString("CurrentStage", characterManager.GetCurrentPlayerCharacter()._currentStage);
		
		characterManager.editPlayerCharacterBasicDataBeforeBattle();
		characterManager.ClearPlayerCharacterCollectedInStage();
		
		// An empty GAME_MODE is treated like CLIENT here, and PlayerPrefs.GetString returns an
		// empty string for a key that was never set.
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == ""){
			characterManager.ClearBuffFromCurrentCharacter(true);
		}
		
		// The resource-loading list and the starting floor and direction are stored in PlayerPrefs
		// before the scene change.
		PlayerPrefs.SetString("LoadResourceType", "clearCharacterBattleEffect,loadCharacterBattleEffect");
		PlayerPrefs.SetString("Current_Floor","Walkway(0,0)");
		PlayerPrefs.SetString("Current_Direction","BR");
		
		// Both the menu music object and its instantiated copy are destroyed before the dungeon
		// loads.
		Destroy(GameObject.Find("MenuMusic"));
		Destroy(GameObject.Find("MenuMusic(Clone)"));

		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER"){
			DungeonSystem_Service dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
			// Trace: Substring(0, 6) of 1010000 is 101000, so the service is sent 101000. The
			// coroutine then waits for its Get_EnterStage flag.
			dungeon_service.sendEnterStage(int.Parse(characterManager.GetCurrentPlayerCharacter()._currentStage.Substring(0, 6)), null);
			yield return new WaitUntil(() => dungeon_service.Get_EnterStage() == true);
		}else{
			// Outside SERVER mode nothing is sent, and the character's progress is set locally to
			// 00201, the same code End_Belphegor sends to the server.
			characterManager.GetCurrentPlayerCharacter()._tutorialProgress = "00201";
		}

		GameLogUtility.Log_Tutorial("Tutorial Enter Stage : end force enter stage 1-0");
		// The Dungeon scene is loaded with a loading screen in both modes; chapter 002 is waiting
		// for that scene name.
		GameSceneUtility.LoadSceneWithLoading("Dungeon");
	}

	//創造新的tutorial物件
	private Tutorial_Spot_Guide CreateTutorialSpotGuide(){
		// Returns the existing guide if one can be found under the clone name Unity gives
		// instantiated copies; otherwise it loads the prefab from Resources and instantiates it.
		// GameObject.Find skips inactive objects, so an inactive leftover guide is not reused and
		// a second one is made.
		Tutorial_Spot_Guide TU_SPOT;
		GameObject targetSPOT = GameObject.Find("TutorialSpotGuide(Clone)");

		if(targetSPOT == null){
			// The clone keeps the prefab's name with (Clone) appended, which is the name the Find
			// above and RemoveOldTutorial search for.
			TU_SPOT = (Tutorial_Spot_Guide)Instantiate (Resources.Load("Prefabs/Tutorial/TutorialSpotGuide", typeof(Tutorial_Spot_Guide)));
		}else{
			TU_SPOT = targetSPOT.GetComponent<Tutorial_Spot_Guide>();
		}
		return TU_SPOT;
	}

	/// <summary>
	/// Sets the step code directly and logs it; chapters call this only when claiming their first
	/// step.
	/// </summary>
	private void SetSubId(string newSubId){
		subId = newSubId;
		Debug.Log("Set subId to " + subId);
	}

	/// <summary>
	/// Adds one to the step code while a chapter is active, keeping five digits. For example, 00203
	/// becomes 00204. With no active chapter, only the log line runs.
	/// </summary>
	private void UpdateSubId(){
		if(isActiveTutorial){
			// int.Parse throws if subId is empty or not numeric, so this assumes a chapter has
			// already claimed a step.
			subId = (int.Parse(subId) + 1).ToString("00000");
		}
		Debug.Log("Update subId to " + subId);
	}

	/// <summary>
	/// Builds the chapter code from the character's progress. An empty code maps to 001, which
	/// selects the character-creation chapter.
	/// </summary>
	private void SetMainId(string newMainId){
		if(newMainId == ""){
			mainId = "001";
		}else{
			// Trace: 01502 gives 015. A progress string shorter than three characters makes
			// Substring throw ArgumentOutOfRangeException.
			mainId = newMainId.Substring(0,3);
		}
		// Clearing subId here is what makes every chapter restart from its first step on a new
		// pass.
		subId = "";
	}

	/// <summary>
	/// Sends an explicit target code through the skip request, not an incremented one, and waits
	/// for the same acknowledgement flag as a normal update. mainId and subId are left alone.
	/// </summary>
	private IEnumerator UpdateTutorialMainIdWithSkipToServer(string targetTutorialId){
		tutorial_service.sendSkipTutorialProgress(targetTutorialId);
		yield return new WaitUntil(() => tutorial_service.Get_UpdateTutorial() == true);
	}

	/// <summary>
	/// Advances the server-side progress to the next chapter's first step and waits for
	/// acknowledgement; the local codes are not changed, since ResetTutorial follows in every
	/// chapter.
	/// </summary>
	private IEnumerator UpdateTutorialMainIdToServer(){
		// Trace: mainId 014 gives 14 + 1 = 15, formatted 015 plus 01, so 01501 is sent.
		string newTutorialId = (int.Parse(mainId) + 1).ToString("000") + "01";
		tutorial_service.sendUpdateTutorialProgress (newTutorialId);
		yield return new WaitUntil(() => tutorial_service.Get_UpdateTutorial() == true);
	}

	/// <summary>
	/// Sends the next step code and waits for acknowledgement before storing it. If the chapter is
	/// stopped during the wait, subId keeps its old value.
	/// </summary>
	private IEnumerator UpdateTutorialSubIdToServer(){
		// Trace: subId 00702 gives 702 + 1 = 703, formatted with five digits as 00703.
		string newTutorialId = (int.Parse(subId) + 1).ToString("00000");
		tutorial_service.sendUpdateTutorialProgress (newTutorialId);
		yield return new WaitUntil(() => tutorial_service.Get_UpdateTutorial() == true);
		subId = newTutorialId;
	}
	
	/// <summary>
	/// Wraps the step save with guide positioning: the guide moves to newPos with alpha 0.01 during
	/// the wait, then stays at newPos with alpha 0 once the save is acknowledged.
	/// </summary>
	private IEnumerator UpdateTutorialSubIdToServer(Vector3 newPos, Tutorial_Spot_Guide newTU){
		newTU.SetGlobalPositionAndAlphaPanel(newPos, 0.01f);
		yield return StartCoroutine(UpdateTutorialSubIdToServer());
		newTU.SetGlobalPositionAndAlphaPanel(newPos, 0f);
	}
	
	/// <summary>
	/// Waits for the Class_select scene, moves the guide to the home position with alpha 0.01, then
	/// waits for the home camera to finish its transition. Chapters 030 to 033 already require
	/// Class_select, so for them the first wait passes at once.
	/// </summary>
	private IEnumerator WaitTranToHome(Tutorial_Spot_Guide TU_SPOT){
		yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Class_select");
		TU_SPOT.SetGlobalPositionAndAlphaPanel(new Vector3(-5f,8.5f,-1f), 0.01f);

		// The home camera is looked up by the name MainCamera, unlike the boss camera in chapter
		// 001, which is found as Main Camera.
		HomeCameraController controller = GameObject.Find("MainCamera").GetComponent<HomeCameraController>();
		yield return new WaitUntil(() => controller.finishTranToHome);
	}
	
	/// <summary>
	/// Waits until the Battle scene is current and the character's battle type is boss; either
	/// condition alone is not enough.
	/// </summary>
	private IEnumerator WaitEnterBoss(){
		//wait enter boss
		yield return new WaitUntil(() => GameSceneUtility.GetCurrentSceneName() == "Battle" && characterManager.GetCurrentPlayerCharacter()._currentBattleType == "boss");
	}

	/// <summary>
	/// Trace: 101020 checks whether 1010200 or 1010201 has been cleared, covering both the day and
	/// the other stage variant that Enter_Stage-style codes use.
	/// </summary>
	private bool CheckCompleteStage(string targetStageId){
		return characterManager.CheckClearStage(targetStageId+"0") || characterManager.CheckClearStage(targetStageId+"1");
	}

	/// <summary>
	/// True only in the Dungeon scene while the current stage is the target with 0 or 1 appended;
	/// for example, 101030 matches 1010300 or 1010301.
	/// </summary>
	private bool CheckPlayStage(string targetStageId){
		return GameSceneUtility.GetCurrentSceneName() == "Dungeon" && (characterManager.GetCurrentPlayerCharacter()._currentStage == targetStageId+"0" || characterManager.GetCurrentPlayerCharacter()._currentStage == targetStageId+"1");
	}

	/// <summary>
	/// Chapter 003 uses this to start only from the Map scene.
	/// </summary>
	private bool CheckEnterMap(){
		return GameSceneUtility.GetCurrentSceneName() == "Map";
	}
}
