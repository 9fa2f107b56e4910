/*
 * Builds the dungeon selection screen. It refreshes the energy and diamond tabs, then either asks
 * the dungeon service for the player's dungeon list in server mode or loads the dungeon buttons
 * from an asset bundle directly. CreateDungeon instantiates a "STAGE_<id>" button per dungeon
 * under the grid and ends by calling CheckDungeon, which collects the unlocked ids: a fixed list
 * in client mode, the service's current dungeons otherwise. SetDungeonDetail then unlocks the
 * buttons found by that same name, scrolls toward lastDungeon, fades out the black cover and
 * starts the tutorial if none is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// 던전 생성 관련 스크립트.
/// 던전 버튼 생성 및 잠금해제 설정
public class Setup_Dungeon : MonoBehaviour {
	public Dungeon_Scroll_Controller dungeonScroll;
	public ShowMoneyAndDiamond enery_tab;
	public ShowMoneyAndDiamond diamond_tab;
	public UIGrid dungeonGrid;
	public GameObject blackfade;			// 씬 시작시 검게 페이드아웃.
	public string[] dungeonType;
	public bool isSetLastDun;
	public bool isDaily;
	private DungeonManager dungeon_manager;		// 던전 데이터 항목들이 들어있는 Game_System_Manager의 하위 오브젝트에 들어있음
	private DungeonSystem_Service dungeon_service;
	private GameInstantiateUtility gameInstantiateUtility;
	private Game_Music_Manager MusicManager;
    private List<int> dungeonIdList;		// 응답 받은 dungeonId리스트
    private List<string> dailyDungeonIdList;
	private int lastDungeon;
	private bool haveHardMode;

	/// UI 준비. 서버 모드면 던전 목록을 요청하고, 아니면 바로 던전 버튼을 생성.
	void Start () {
		dungeon_manager = GameObject.Find("Game_System_Manager").
			GetComponentInChildren<DungeonManager>();
		gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		MusicManager = GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();
		if (enery_tab != null) {
			enery_tab.SetValue();
		}

		if (diamond_tab != null) {
			diamond_tab.SetValue();
		}

	  // Only this branch fetches dungeon_service; in client mode it stays null, and CheckDungeon's
	  // client branch never touches it.
	  if (PlayerPrefs.GetString("GAME_MODE") == "SERVER"){
			dungeon_service = GameObject.Find("Game_Service_Manager").
				GetComponentInChildren<DungeonSystem_Service>();
			// 서버로 액션 요청. 응답에 따라 UI 변경.
			dungeon_service.sendGetdungeonList();
		}else{
			StartCoroutine(CreateDungeon());
		}
		
		// The clip is switched to the looping title track only when another clip is loaded, so
		// returning to this screen while the title clip is playing does not restart it.
		if (MusicManager.Music_Source01.clip.name != "01_main_title") {
			MusicManager.Music_Source01.loop = true;
			StartCoroutine(MusicManager.VolumeTo_Source01(0, 1f, 0));
			StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.TITLE, 0));
		}
	}

	/// 던전버튼을 코루틴으로 생성
	/// 번들에서 로딩
	public IEnumerator CreateDungeon() {
		string assetBundleName = "mapdungeon_prefab_bundle";
		foreach (string type in dungeonType) {
			List<Dungeon> dungeonDataList = dungeon_manager.Get_DungeonListByType(type);
			// A type with no dungeon list (null) is skipped rather than failing.
			for (int i = 0; dungeonDataList != null && i < dungeonDataList.Count;  i++) {
				string assetName = "STAGE_"+dungeonDataList[i]._id;
				GameObject newDungeon = null;
				// Waits for the bundle load to finish. The callback assigns the created object,
				// which stays null if loading failed, and then that dungeon gets no button.
				yield return StartCoroutine(gameInstantiateUtility.CreateObjectWithParentFromAssetbundle(assetBundleName, assetName, dungeonGrid.gameObject, x => newDungeon = x));
				if (newDungeon != null) {
					// The name must be "STAGE_" + id because SetDungeonDetail finds the buttons
					// with GameObject.Find on that name.
					newDungeon.transform.name = "STAGE_"+dungeonDataList[i]._id;
					dungeonGrid.enabled = true;
					yield return new WaitForEndOfFrame();

					//데이터 채워넣기
					MapScaleButton[] editList = newDungeon.GetComponentsInChildren<MapScaleButton>();
					foreach (MapScaleButton setText in editList) {
						setText.SetStart();
					}				
				}
			}
		}
		// Runs only after every button exists, so the scroll and unlock steps see the full set.
		dungeonScroll.SetChild();
		CheckDungeon();
	}

	//현재 던전 확인
	public void CheckDungeon(){		
		// An empty GAME_MODE counts as client mode.
		if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
			dungeonIdList = new List<int>();
			dungeonIdList.Add(101);
			dungeonIdList.Add(102);
			dungeonIdList.Add(103);
			dungeonIdList.Add(104);
			dungeonIdList.Add(401);
			dungeonIdList.Add(402);
			dungeonIdList.Add(403);
			dungeonIdList.Add(404);
			dungeonIdList.Add(405);
			dungeonIdList.Add(406);
			dailyDungeonIdList = new List<string>();
		} else if (isDaily) {
			// Daily ids are strings of the form "dungeonId_xx" built by GetStageIdFromDungeon, not
			// ints.
			dailyDungeonIdList = GetStageIdFromDungeon(dungeon_service.GetCurrentDungeon());
		} else {
			dungeonIdList = new List<int>();
			List<com.pelroFen.chaosSphere.common.networkObject.Dungeon> newDungeonList = dungeon_service.GetCurrentDungeon();
			// Must run before SetDungeonDetail, which reads lastDungeon and haveHardMode.
			CheckLastDungeon(newDungeonList);
			for (int i = 0; i < newDungeonList.Count; i++) {
				dungeonIdList.Add(newDungeonList[i].getDungeonId());
			}
		}
		SetDungeonDetail();
	}

    private List<string> GetStageIdFromDungeon(List<com.pelroFen.chaosSphere.common.networkObject.Dungeon> newDungeonList) {
        List<string> newList = new List<string>();
		for (int i = 0; i < newDungeonList.Count; i++) {
            System.Collections.ArrayList arr = newDungeonList[i].getStageGroupList();
            for (int j = 0; j < arr.Count; j++) {
                // Takes characters 3 and 4 of each stage group id. For example, dungeon 401 with
                // stage group 401010 gives "01", so the entry is "401_01" and the button searched
                // for is "STAGE_401_01".
                newList.Add(newDungeonList[i].getDungeonId() + "_" + arr[j].ToString().Substring(3, 2));
                Debug.Log(newList[newList.Count-1]);
            }
		}
		return newList;
	}

	/// 하드모드가 가능한 가장 하위의 던전을 찾는다.
	private void CheckLastDungeon(List<com.pelroFen.chaosSphere.common.networkObject.Dungeon> dungeonList){
        int lastDungeonId = 101;
        haveHardMode = false;
        for (int i = 0; i < dungeonList.Count; i++) {
            for (int j = 0; j < dungeonList[i].getStageGroupList().Count; j++) {
                // Only dungeons in the 100 range (id / 100 == 1) are considered.
                if (Mathf.FloorToInt(dungeonList[i].getDungeonId() / 100) != 1)
                    continue;
                int temp = (int)dungeonList[i].getStageGroupList()[j];
                // A stage group id ending in 1 marks a dungeon as having hard mode. For example,
                // stage group 102131 in dungeon 102 sets lastDungeonId to 102, and break skips
                // that dungeon's remaining groups. Only an id above the current best replaces it,
                // and lastDungeon then becomes 102 % 100 = 2.
                if (temp % 10 == 1 && lastDungeonId < dungeonList[i].getDungeonId()) {
                    Debug.Log(temp);
                    lastDungeonId = dungeonList[i].getDungeonId();
                    haveHardMode = true;
                    break;
                }
            }
        }
        lastDungeon = lastDungeonId % 100;
    }

	/// 던전리스트의 던전id를 기준으로  던전을 잠금해제.
	private void SetDungeonDetail () {
        int count;
        if (isDaily) {
            count = dailyDungeonIdList.Count;
        } else {
            count = dungeonIdList.Count;
        }
		for (int i = 0 ; i < count; i++){
			GameObject currentDungeon;
            if (isDaily) {
                currentDungeon = GameObject.Find("STAGE_" + dailyDungeonIdList[i]);
            } else {
                currentDungeon = GameObject.Find("STAGE_" + dungeonIdList[i]);
            }
			if (currentDungeon != null){
				Select_Dungeon dungeonDetail = currentDungeon.GetComponent<Select_Dungeon>();
                dungeonDetail.SetUnlockDungeon(true);
                // In daily mode the first dungeon found sets lastDungeon and clears isSetLastDun.
                // Later entries then leave lastDungeon alone, and the scroll loop below does not
                // run.
                if (isDaily) {
                    if (isSetLastDun) {
                        lastDungeon = int.Parse(dailyDungeonIdList[i].Split('_')[0])%100;
                        isSetLastDun = false;
                    }
				} else if(isSetLastDun && !haveHardMode && lastDungeon < dungeonIdList[i]%100){
					lastDungeon = dungeonIdList[i]%100;
				}
			}
		}


        if (PlayerPrefs.GetString("GAME_MODE") == "SERVER" && isSetLastDun) {
            // Moves the scroll one step for each dungeon before lastDungeon, so lastDungeon 4
            // gives three calls.
            for (int i = 1; i < lastDungeon; i++) {
                dungeonScroll.MoveScrollImmediately(-1);
            }
        }
        TweenAlpha.Begin(blackfade, 0.5f, 0f);
		//튜토리얼 확인
		CheckTutorial();
	}

	/// 튜토리얼이 진행중이 아니면 시작
	private void CheckTutorial(){
		TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
		if (!tutorialController.isActiveTutorial) {
			tutorialController.StartTutorial();
		}

	}
}
