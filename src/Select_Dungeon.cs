/*
 * Handles a click on a dungeon button. An unlocked button makes its dungeon current. A regular
 * dungeon zooms the button, fades to white and loads the Select_Stage scene, while a daily dungeon
 * sets the current stage and opens the stage info panel in place. A locked button asks for
 * confirmation and, on OK, sends an unlock request to the dungeon service, passing this component;
 * UnlockDungeonWithDiamondsResult then reveals the dungeon. InitEliteMode prepares the character
 * and requests the dungeon list, and InitEliteModeResult stores elite difficulty and reloads
 * Select_Stage with Map as the previous scene.
 */
using UnityEngine;
using System.Collections;

public class Select_Dungeon : MonoBehaviour {
	public UISprite lockChain;
	public UISprite lockKey;
	public GameObject Dungeon_Lock;
	public GameObject Dungeon_Chain;
	public bool isUnlock = false;
	public bool isDaily = false;
	public string dungeonID;
	public string stageId;

	private CharacterManager character_manager;
	private Dungeon_Detail dungeonDetail;

	void Start(){
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
	}

	void OnClick(){
		if (isUnlock) {
			StartCoroutine (goToStageSelect ());
		} else {
			PreUnlockDungeonWithDiamond ();
		}
	}

	private void PreUnlockDungeonWithDiamond(){
		PopupPanel_Setting PopupSetting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		PopupSetting.SettingPopup (string.Empty, GameWordingUtility.Get_NormalLocalize ("label_use50diamondUnlockDaily"), true, false);
		PopupSetting.PlayTweenScale (true);
		PopupSetting.SettingOKButton_OnClickEvent (() => UnlockDungeonWithDiamonds ());
	}

	private void UnlockDungeonWithDiamonds(){
		DungeonSystem_Service dungeon_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service> ();
		// dungeonID must parse as an int, or int.Parse throws before any request is sent.
		dungeon_service.sendUnlockDailyDungeon (int.Parse (dungeonID), this);
	}

	public void UnlockDungeonWithDiamondsResult(){
		SetUnlockDungeon (true);
	}

	IEnumerator goToStageSelect () {
		character_manager.GetCurrentPlayerCharacter()._currentDungeon = dungeonID;
		if (!isDaily) {
			// The zoom lasts 0.6 s while the coroutine waits 0.4 s and then fades for 0.2 s, so
			// the scene loads just as the zoom ends.
			iTween.ScaleBy (this.gameObject, iTween.Hash ("amount", new Vector3 (4f, 4f, 1f), "time", 0.6f, "easetype", iTween.EaseType.easeInQuint));
			yield return new WaitForSeconds (0.4f);
			TweenAlpha.Begin (GameObject.Find ("White_fade"), 0.2f, 1f);
			yield return new WaitForSeconds (0.2f);
			GameSceneUtility.LoadSceneWithPreviousScene ("Select_Stage", GameSceneUtility.GetCurrentSceneName());
		} else {
			if(dungeonDetail == null){
				dungeonDetail = GameObject.Find ("Stage_Info_Panel").GetComponent<Dungeon_Detail>();
			}
			character_manager.GetCurrentPlayerCharacter()._currentStage = stageId;
			dungeonDetail.transform.localScale = new Vector3 (1f, 1f, 1f);
			dungeonDetail.Set_DungeonDetail();
		}
	}
		
	public void InitEliteMode(){
		Character_Action character_action = GameObject.Find ("MainCharacter").GetComponent<Character_Action> ();
		// Buffs are cleared and the current stage recorded as cleared before _currentDungeon is
		// switched to this button's dungeon.
		character_action.buff_controller.ClearBuffAfterRevive ();
		character_manager.editPlayerCharacterAddClearStageWithCurrentStage ();
		character_manager.GetCurrentPlayerCharacter()._currentDungeon = dungeonID;
		DungeonSystem_Service dungeon_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service> ();
		dungeon_service.sendGetdungeonList ();
	}

	public void InitEliteModeResult(){
		PlayerPrefs.SetString ("LoadResourceType", "clearCharacterBattleEffect");
		PlayerPrefs.SetString (character_manager.GetCurrentPlayerCharacter()._id + "_difficulty", "Elite");
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene ("Select_Stage", "Map");
	}
		
	private void UnlockDungeon(){
		if (Dungeon_Lock == null) {
			Dungeon_Lock = this.transform.Find ("Lock_Key").gameObject;
		}
		if (Dungeon_Chain == null) {
			Dungeon_Chain = this.transform.Find ("Lock_Chain").gameObject;
		}
		// The lock and chain are shown only while the dungeon is locked. Missing references are
		// first looked up by child name.
		Dungeon_Lock.SetActive (!isUnlock);
		Dungeon_Chain.SetActive (!isUnlock);
	}

	public void SetUnlockDungeon(bool _isUnlock){
		isUnlock = _isUnlock;
		UnlockDungeon ();
	}
		
}
