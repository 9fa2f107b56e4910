/*
 * Builds the stage map for the character's current dungeon and unlocks its stage buttons. Start
 * refreshes the energy and diamond tabs and runs CreateAll, which waits for CreateMap to load
 * "Stage_Map_<dungeonId>" from a bundle under the stage grid. CheckStage then builds
 * stageGroupIdList: a fixed list in client mode, or the current dungeon's stage groups from the
 * service in server mode. SetStageDetail unlocks each Select_Stage whose id plus mode digit is in
 * that list and moves the scroll panel to the furthest one. isFinishCreateStage becomes true only
 * after all of this, and Get_FishishCreateStage exposes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

///던전의 세부픽토그램을 채움
public class Setup_Map : MonoBehaviour {
	private DungeonSystem_Service dungeon_service;
	public CharacterManager character_manager;
	private GameInstantiateUtility gameInstantiateUtility;
	private Map_Difficulty_Controller map_difficulty_controller;
	private ShowMoneyAndDiamond energyTab;
	private ShowMoneyAndDiamond diamondTab;
	private Collider modeCollider;

	private List<Select_Stage> stageList;
	public List<int> stageGroupIdList;
	private UIPanel dungeonScrollPanel;
	private int lastStage;
	private bool isFinishCreateStage;

	/// 시작
	void Start () {
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		dungeon_service = GameObject.Find("Game_Service_Manager").
			GetComponentInChildren<DungeonSystem_Service>();
		character_manager = GameObject.Find("Game_System_Manager").
			GetComponentInChildren<CharacterManager>();
		energyTab = GameObject.Find("UI_Panel(Left side)/Energy_Tab").GetComponent<ShowMoneyAndDiamond>();
		diamondTab = GameObject.Find("UI_Panel(Left side)/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
		energyTab.SetValue();
		diamondTab.SetValue();
		StartCoroutine(CreateAll());
	}

	/// 맵과 스테이지 버튼 생성
	private IEnumerator CreateAll() {
		yield return StartCoroutine(CreateMap());
		CheckStage();
		// Set after CheckStage returns, so callers polling Get_FishishCreateStage see true only
		// once the stages are unlocked.
		isFinishCreateStage = true;
	}

	/// 캐릭터의 현재 진행중인 던전을 파악하고 맵을 번들로 로딩
	private IEnumerator CreateMap() {
		string dungeonId = character_manager.GetCurrentPlayerCharacter()._currentDungeon;
		GameObject currentMap = null;
		string assetBundleName = "mapstage_prefab_bundle";
		string assetName = "Stage_Map_"+dungeonId;
		GameObject mapParent = GameObject.Find("UI Root (2D)/Camera/Anchor/Stage_Select_Panel/Scroll_Panel/UIGrid");
		
		yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(assetBundleName, assetName, mapParent, x => currentMap = x ));

		// The grid's parent holds the UIPanel that SetStageDetail scrolls. stageList is taken from
		// every Select_Stage under the loaded map.
		dungeonScrollPanel = mapParent.transform.parent.GetComponent<UIPanel>();
		stageList = new List<Select_Stage>(currentMap.GetComponentsInChildren<Select_Stage>());
	}

	/// 확인된 진행중인 던전리스트에 Stage_{던전아이디}{헉습도}1{스테이지id} 스타일의 이름을 가진 스테이지를 전투가능상태로 만듬
	public void CheckStage(){
		// An empty GAME_MODE is treated as client mode.
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty ){
			stageGroupIdList = new List<int>();
			stageGroupIdList.Add(101010);
			stageGroupIdList.Add(101020);
			stageGroupIdList.Add(101030);
			stageGroupIdList.Add(101040);
			stageGroupIdList.Add(101050);
			stageGroupIdList.Add(101060);
			stageGroupIdList.Add(101070);
			stageGroupIdList.Add(101080);
			stageGroupIdList.Add(101090);
			stageGroupIdList.Add(102010);
			stageGroupIdList.Add(102020);
			stageGroupIdList.Add(102030);
			stageGroupIdList.Add(102040);
			stageGroupIdList.Add(102050);
			stageGroupIdList.Add(102060);
			stageGroupIdList.Add(102070);
			stageGroupIdList.Add(102080);
			stageGroupIdList.Add(102090);
			stageGroupIdList.Add(102100);
			stageGroupIdList.Add(102110);
			stageGroupIdList.Add(102120);
			stageGroupIdList.Add(102130);
			stageGroupIdList.Add(102131);
			stageGroupIdList.Add(103010);
			stageGroupIdList.Add(103020);
			stageGroupIdList.Add(103030);
			stageGroupIdList.Add(103040);
			stageGroupIdList.Add(103050);
			stageGroupIdList.Add(103060);
			stageGroupIdList.Add(103070);
			stageGroupIdList.Add(103080);
			stageGroupIdList.Add(103090);
			stageGroupIdList.Add(103100);
			stageGroupIdList.Add(103110);
			stageGroupIdList.Add(103120);
			stageGroupIdList.Add(103130);
			stageGroupIdList.Add(103131);
			stageGroupIdList.Add(104010);
			stageGroupIdList.Add(104020);
			stageGroupIdList.Add(104030);
			stageGroupIdList.Add(104040);
			stageGroupIdList.Add(104050);
			stageGroupIdList.Add(104060);
			stageGroupIdList.Add(104070);
			stageGroupIdList.Add(104080);
			stageGroupIdList.Add(104090);
			stageGroupIdList.Add(104100);
			stageGroupIdList.Add(104110);
			stageGroupIdList.Add(104120);
			stageGroupIdList.Add(104121);
			stageGroupIdList.Add(401010);
			stageGroupIdList.Add(402010);
			stageGroupIdList.Add(402020);
		}else{
			stageGroupIdList = new List<int>();
			// Picks the entry in the service's current dungeon list whose id equals the
			// character's current dungeon parsed as an int, then copies its stage group ids.
			System.Collections.ArrayList temp1 = dungeon_service.
				GetCurrentDungeon().Find(x => x.getDungeonId() == int.Parse(character_manager.GetCurrentPlayerCharacter()._currentDungeon)).getStageGroupList();
			foreach(int id in temp1){
				stageGroupIdList.Add(id);
			}
		}
		SetStageDetail();
	}

	/// 현재 던전의 하드모드 가능 여부에 따라 모드 전환 콜라이더를 켜고 끔
	private void CheckHardMode() {
		// The collider is looked up once and reused. map_difficulty_controller must already be
		// set, which SetStageDetail does before calling here.
		if (modeCollider == null) {
			modeCollider = map_difficulty_controller.GetComponent<Collider>();
		}
		int dungeonId = int.Parse(character_manager.GetCurrentPlayerCharacter()._currentDungeon);
		if (dungeon_service.CheckHardMode(dungeonId)) {
			modeCollider.enabled = true;
		} else {
			modeCollider.enabled = false;
		}
	}

	/// 스테이지를 승리를 했으면 잠금해제, 패배했으면 잠금 상태로 만듬
	private void SetStageDetail(){
		// The mode digit appended to each stageId is "0" for normal and "1" when the mode selector
		// is in hard mode. It stays "0" when the Mode_Selection object is absent.
		string modeId = "0";
		lastStage = 0;
		if (GameObject.Find("UI_Panel(Right side)/Mode_Selection") != null) {
			if(map_difficulty_controller == null){
				map_difficulty_controller = GameObject.Find("UI_Panel(Right side)/Mode_Selection").GetComponent<Map_Difficulty_Controller>();
			}

			if(map_difficulty_controller.game_mode == Map_Difficulty_Controller.Game_Mode.Hard){
				modeId = "1";
			}

			if (PlayerPrefs.GetString("LastScene") == "Daily_Dungeon") {
				CheckHardMode();
			} 		
		}
		foreach(Select_Stage currentStage in stageList){
			// For example, stageId "10102" in normal mode gives the key 101020, which is in the
			// client list, so that stage unlocks.
			if(stageGroupIdList.FindIndex(x=>x.Equals(int.Parse(currentStage.stageId + modeId))) != -1 ){
				currentStage.SetUnlockStage(true);
				// Ranks unlocked stages by the last two digits of stageId, plus 1000 in hard mode.
				// For example, "10213" gives 13 in normal mode or 1013 in hard mode, so any hard
				// stage outranks a normal one. Only a higher rank moves the panel.
				if(lastStage < int.Parse(currentStage.stageId.Substring(currentStage.stageId.Length-2,2))+int.Parse(modeId)*1000){
					lastStage = int.Parse(currentStage.stageId.Substring(currentStage.stageId.Length-2,2))+(int.Parse(modeId)*1000);
					// Shifts the panel by the stage's negative x and sets clipOffset to the
					// opposite value, so the clipped view shows the highest-ranked stage.
					dungeonScrollPanel.transform.localPosition = new Vector3(
						currentStage.transform.localPosition.x * -1,
						dungeonScrollPanel.transform.localPosition.y,
						dungeonScrollPanel.transform.localPosition.z);
					dungeonScrollPanel.clipOffset = new Vector2(
						dungeonScrollPanel.transform.localPosition.x * -1, 0);
				}
			}else{
				currentStage.SetUnlockStage(false);
			}

			UISprite label = currentStage.transform.Find("Stage_Label").GetComponent<UISprite>();
			UILabel text = label.transform.Find("Text").GetComponent<UILabel>();
			// Stage labels are coloured only when a difficulty controller was found.
			if (map_difficulty_controller != null) {
				map_difficulty_controller.Set_StagelColor(label, text);
			}
		}
	}

	public bool Get_FishishCreateStage() {
		return isFinishCreateStage;
	}
}
