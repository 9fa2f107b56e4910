/*
 * Starts the currently selected stage of the current dungeon when clicked. PreEnterStage checks
 * the stage's conditions. On success in client mode (GAME_MODE "CLIENT" or unset), it deducts the
 * stage energy locally and calls Enter_Stage; otherwise it sends the request through the dungeon
 * service, passing this component. Enter_Stage saves prefs, resets battle data, stops menu music
 * and logs an analytics event, then runs EnterStageResult, which may play a pre-stage story before
 * loading the Dungeon scene. Check_StageCondition fills DungeonName, Stage_Num and stage_energy,
 * so it must run before anything reads them.
 */
using UnityEngine;
using System.Collections;

public class Enter_Dungeon : MonoBehaviour {
	private Game_Analytic_Manager Analytic_Controller;
	private DungeonSystem_Service dungeon_service;
	private CharacterManager character_manager;
	private DungeonManager dungeon_manager;
	private ConditionManager condition_manager;
	private PopupPanel_Setting Popup_Setting;
	private string DungeonName;
	private string Stage_Num;
	private int stage_energy;

	void Start(){
		dungeon_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service> ();
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
		dungeon_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<DungeonManager> ();
		condition_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<ConditionManager> ();
		Analytic_Controller = GameObject.Find ("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager> ();
		stage_energy = 0;
	}

	void OnClick(){
		PreEnterStage ();
	}

	private string Check_StageCondition(){		
		string dungeonId = character_manager.GetCurrentPlayerCharacter()._currentDungeon;
		string stageId = character_manager.GetCurrentPlayerCharacter()._currentStage;
		Dungeon select_dungeon = dungeon_manager._list.Find (x => x._id.Equals (dungeonId));
		Stage select_stage = select_dungeon._stage_list.Find (x => x._id.Equals (stageId));
		DungeonName = GameWordingUtility.Get_NormalLocalize(select_dungeon._name);
		// Characters 3–4 of the stage id are parsed as the stage number, so a leading zero drops:
		// "07" in those places gives "7". An id shorter than five characters throws here.
		Stage_Num = int.Parse(stageId.Substring(3,2)).ToString();
		int characterStamina = int.Parse (character_manager.GetCurrentPlayerCharacter ()._current_energy);
		stage_energy = int.Parse(select_stage._energy);
		 
		//Check Condition
		return condition_manager.CheckAllConditionGroup(select_stage._condition_id_list);
	}

	public void PreEnterStage(){
		string check_condition_result = Check_StageCondition ();
		Debug.Log(check_condition_result);
		// Only the exact string "success" lets the stage start. Any other result is turned into a
		// popup message by Notification_Popup_Message.
		if (check_condition_result == "success") {
			if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
				//Client
				character_manager.GetCurrentPlayerCharacter ()._current_energy = (int.Parse (character_manager.GetCurrentPlayerCharacter ()._current_energy) - stage_energy).ToString ();
				// Stats are recalculated after the energy is deducted and before the stage is
				// entered.
				character_manager.CalculateStatusWithEquipment ();
				this.Enter_Stage (character_manager.GetCurrentPlayerCharacter ()._currentStage);
			}else{
				//Mutiplayer
				string temp = character_manager.GetCurrentPlayerCharacter ()._currentStage;
				// The request id is the stage id with its last character removed, parsed as an
				// int.
				dungeon_service.sendEnterStage(int.Parse(temp.Substring(0, temp.Length-1)), this);
			}
		}else{
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage(check_condition_result), false, false);
			Popup_Setting.PlayTweenScale(true);
		}
	}

	public void Enter_Stage(string stageId){
		// The current dungeon and stage are saved to prefs before _currentStage is overwritten
		// with stageId.
		PlayerPrefs.SetString ("CurrentDungeon", character_manager.GetCurrentPlayerCharacter ()._currentDungeon);
		PlayerPrefs.SetString ("CurrentStage", character_manager.GetCurrentPlayerCharacter ()._currentStage);
		character_manager.GetCurrentPlayerCharacter()._currentStage = stageId;
		character_manager.GetCurrentPlayerCharacter()._currentPlayMode = string.Empty;
		character_manager.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;
		character_manager.editPlayerCharacterBasicDataBeforeBattle ();
		//Remove BattleData
		character_manager.ClearPlayerCharacterCollectedInStage ();
		//Remove BattleBuff
		PlayerPrefs.SetString ("LoadResourceType", "loadCharacterBattleEffect");
		// Buffs are cleared here only in client mode.
		if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
			character_manager.ClearBuffFromCurrentCharacter (true);
		}

		PlayerPrefs.SetString ("Current_Floor", "Walkway(0,0)");
		PlayerPrefs.SetString ("Current_Direction", "BR");
		Destroy (GameObject.Find ("MenuMusic"));
		Destroy (GameObject.Find ("MenuMusic(Clone)"));
		Analytic_Controller.StageEvent (DungeonName, Game_Analytic_Manager.Dungeon_Action.Enter, Stage_Num);	
		StartCoroutine (EnterStageResult (stageId));
	}

	public IEnumerator EnterStageResult(string stageId){
		// A story scene is looked up only for ids that start with '1', have '0' as the sixth
		// character, and have not been cleared both day and night. Characters 1–4 plus "_before"
		// form the scene id.
		if (stageId[0] == '1' && stageId[5] == '0' && !character_manager.CheckClearStageBothDayAndNight (stageId)) {
			string sceneId = stageId.Substring(1, 4) + "_before";
			StoryManager storyManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<StoryManager> ();
			if(storyManager.HaveSceneId(sceneId)){
				TweenAlpha.Begin (this.transform.parent.parent.gameObject, 0.2f, 0f);
				storyManager.CreateStoryObject (sceneId);
				// The coroutine resumes once CheckStoryFinish returns false.
				yield return new WaitUntil (() => storyManager.CheckStoryFinish () == false);
			}
		}
		yield return new WaitForSeconds (0.1f);
		GameSceneUtility.LoadSceneWithLoading ("Dungeon");
	}
}
