/*
 * Handles a click on a stage button. When the stage is unlocked, it fills the stage info panel's
 * header and story labels from localization keys built from the stage id, makes this stage the
 * current one, and shows the panel. Clicks on a locked stage do nothing. SetUnlockStage stores the
 * lock state and toggles the Lock overlay.
 */
using UnityEngine;

public class Select_Stage : MonoBehaviour {
	public string stageId;
	private bool isUnlock = false;
	public GameObject Dungeon_Lock;
	private Dungeon_Detail dungeonDetail;
	private CharacterManager character_manager;
	private UILabel Story_Header;
	private UILabel Story_Plot;
	
	void Start () {
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		dungeonDetail = GameObject.Find("Stage_Info_Panel").GetComponent<Dungeon_Detail>();
		Story_Header = GameObject.Find ("Stage_Info_Panel/Detail_Frame/Stage_Header_Label").GetComponent<UILabel> ();
		Story_Plot = GameObject.Find ("Stage_Info_Panel/Detail_Frame/Stage_Story_Label").GetComponent<UILabel> ();
	}
	
	void Update () {
	}

	void OnClick(){
		if (isUnlock) {
			// Characters 1–4 of stageId form the key prefix, so the id needs at least five
			// characters.
			string norm_stage = stageId.Substring (1, 4);
			Story_Header.text = Localization.Get (norm_stage + "_header");
			Story_Plot.text = Localization.Get (norm_stage + "_plot");
			
			// The character is reached through characterIndex into _playerList, not through
			// GetCurrentPlayerCharacter.
			character_manager._playerList[character_manager.characterIndex]._currentStage = this.stageId;
			dungeonDetail.transform.localScale = new Vector3(1f, 1f, 1f);	
			dungeonDetail.Set_DungeonDetail();
		}
	}

	private void UnlockStage(){
		if (Dungeon_Lock == null) {
			Dungeon_Lock = this.transform.Find ("Lock").gameObject;
		}
		Dungeon_Lock.SetActive (!isUnlock);
	}
	
	public void SetUnlockStage(bool _isUnlock){
		isUnlock = _isUnlock;
		UnlockStage ();
	}
}
