/*
 * On click, points the selected character at this button's dungeon and stage, with the sub-stage
 * set to stageId plus "01", so stage "3" gives sub-stage "301".
 */
using UnityEngine;

public class Immortal_Enter_Button : MonoBehaviour {
	public string dungeonID;
	public string stageId;
	CharacterManager character_manager;
	// Use this for initialization
	void Start () {
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
	}
	
	void OnClick() {
		character_manager._playerList[character_manager.characterIndex]._currentDungeon = dungeonID;
		character_manager._playerList[character_manager.characterIndex]._currentStage = stageId;
		character_manager._playerList[character_manager.characterIndex]._currentSubStage = stageId + "01";
	}
}
