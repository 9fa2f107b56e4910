/*
 * Drives the tower-of-champion lobby screen. On Start it looks up the shared managers, then a
 * coroutine builds the battle stage, spawns the player's character, refreshes currencies and the
 * entry lock, and loads rankings. In SERVER game mode, Get_RankingList sends one request per step
 * of countGetRanking, and Set_RankingList stores each reply and asks for the next, ending with the
 * overall list. In CLIENT or empty mode the same views are filled from generated or temporary
 * data. Ranking rows are pooled and reused across job tabs, and switching between the player and
 * heroes views toggles cameras, panels and models.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
public class TowerOfChampion_UI_Controller : MonoBehaviour
{
	
	//==var==========================================
	private GameObject RANKINGSLOT;
	private EventSystem_Service event_service;
	private FriendSystem_Service friend_service;
	private EventDataManager event_manager;
	private CharacterManager character_manager;
	private PlayerCharacter playerData;
	private Game_Time_Manager time_manager;
	private GameInstantiateUtility gameInstantiateUtility;
	private Game_Analytic_Manager Analytic_Controller;
	private PopupPanel_Setting Popup_Setting;
	
	/// <summary>
	/// List currently shown in the ranking grid; each Set*Ranking method points it at a cached or
	/// generated list before calling UpdateItemInList.
	/// </summary>
	private List<CharacterScore> _rankingList;
	private List<CharacterScore> _allRankList;
	private List<CharacterScore> _warriorRankList;
	private List<CharacterScore> _mageRankList;
	private List<CharacterScore> _rangerRankList;
	private List<CharacterScore> _thiefRankList;
	/// <summary>
	/// Champion for each of the four hero slots; while it stays null, Switch_To_Heroes requests it
	/// instead of showing the view.
	/// </summary>
	private List<DisplayCharacterScore> _allJobRankingList;
	
	/// <summary>
	/// Pool of ranking rows; rows beyond the current list are parked under backupList rather than
	/// destroyed, so later tabs can reuse them.
	/// </summary>
	private List<RankingDetailSetting> itemListInGrid;
	private GameObject player;
	
	/// <summary>
	/// Next pool slot to hand out; UpdateItemInList resets it to 0 and AddItemToListAndGrid
	/// advances it.
	/// </summary>
	private int itemListInGridIndex;
	/// <summary>
	/// Step in the ranking request chain: 0 is my rank, 1 to 4 are warrior, mage, ranger and thief,
	/// and 5 is overall. It is only ever increased, so the chain runs once per screen instance.
	/// </summary>
	private int countGetRanking;
	/// <summary>
	/// Guards GetAllComponent so the lookups happen once, whether Start or UpdateItemInList runs
	/// first.
	/// </summary>
	bool isGetComponent=false;
	
	//-----------------------------------------------
	 public UIButton[] championVisitButton;
	 public UILabel[] championNameLabel;
	 public UILabel[] championScoreLabel;
	 public UISprite[] championSprite;
	//
	 public UIPanel MyRank_Panel;
	 public UIPanel Heroes_Panel;
	 public UIPanel gridPanel;
	//
	 public UILabel characterNameLabel;
	 public UILabel characterTowerRankNumberLabel;
	 public UILabel characterTowerScoreLabel;
	 
	 public UILabel rankingJobHeader;
	 public UILabel towerName;
	
	 public UILabel statusNoticeLabel;
	 public UILabel townshopNotice;
	 public UILabel blacksmithNotice;
	 public UILabel itemshopNotice;
	
	//-----------------------------------------------
	 public GameObject[] championDetailObj;
	 public Transform[] championParent;
	
	 public GameObject Camera_Heroes;
	 public GameObject Camera_Player;
	
	 public GameObject Champions;
	 public Transform backupList;
	 public Transform grid;
	 public Collider enterButtonCollider;
	
	 public GameObject Lock;
	 public Global_Timer towerTimer;
	
	 public ShowMoneyAndDiamond diamondTab;
	 public ShowMoneyAndDiamond energyTab;
	
	 public Button_Home_Lock[] eventButton;
	//=============================================
	private Game_Music_Manager MusicManager;
	
	// Use this for initialization
	void Start ()
	{
		 if(!isGetComponent)
		 GetAllComponent();
		 
		 // CreateAll runs until its first yield and then Start continues, so the music and notices
		 // below are set while the stage is still loading.
		 StartCoroutine(CreateAll());
		
		 MusicManager=GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();
        
         // Only switches to the title track when another clip is loaded, so arriving with the
         // title already playing does not restart it.
         if(MusicManager.Music_Source01.clip.name!="01_main_title")
         {
                  MusicManager.Music_Source01.loop=true;
                  StartCoroutine(MusicManager.VolumeTo_Source01(0.0f,1.0f,0.0f));
                  StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.TITLE,0.0f));
         }
        
         // SetTowerName uses event_service, so it must run after GetAllComponent.
         SetTowerName();
         ShowAllBasicNotice();
	}
	
	
	 void GetAllComponent()
	 {
		// Row prefab that AddItemToListAndGrid instantiates when the pool runs out.
		RANKINGSLOT=(GameObject)Resources.Load("Prefabs/UI/RankingSlot",typeof(GameObject));
		gameInstantiateUtility=GameObject.Find ("Game_System_Manager").GetComponent<GameInstantiateUtility>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		event_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<EventDataManager>();
		event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
		friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();
		time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
		Analytic_Controller=GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
		
		
		itemListInGrid = new List<RankingDetailSetting> ();
		 
		// Each event button checks its own unlock against the current character's tutorial
		// progress.
		for(int i=0;i<eventButton.Length;i++)
		{
		eventButton[i].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
		}
		isGetComponent=true;
     }
	 
	 void Get_RankingList()
	 {
		// Each call sends exactly one request, chosen by countGetRanking; step 0 also registers
		// this controller with the service. Values above 5 send nothing.
		if(countGetRanking==0)
		{
			event_service.SetTowerController(this);
			event_service.sendGetMyTournamentRank();
		}
		else if(countGetRanking==1)
		{
			event_service.sendGetTopTournamentRank("warrior");
		}
		else if(countGetRanking==2)
		{
			event_service.sendGetTopTournamentRank("mage");
		}
		else if(countGetRanking==3)
		{
			event_service.sendGetTopTournamentRank("ranger");
		}
		else if(countGetRanking==4)
		{
			event_service.sendGetTopTournamentRank("thief");
		}
		else if(countGetRanking==5)
		{
			event_service.sendGetTopTournamentRank("all");
		}
     }
	 
	 void GetChampionRanking()
	 {
		// Only SERVER mode asks for heroes; in other modes a null champion list leaves
		// Switch_To_Heroes doing nothing.
		if(PlayerPrefs.GetString("GAME_MODE")=="SERVER")
		{
			event_service.sendGetTournamentHeroes();
		}
     }
	
	void CheckTowerTime()
	{
		// A null event list and a list with no "tournament" entry both leave the enter button
		// disabled and the lock shown.
		if(character_manager.GetCurrentPlayerCharacter()._currentGameEventList!=null)
		{
			if(character_manager.GetCurrentPlayerCharacter()._currentGameEventList.Find(x=>x._type=="tournament")!=null)
			{
				EventData toursourn=character_manager.GetCurrentPlayerCharacter()._currentGameEventList.Find(x=>x._type=="tournament");
				// Counts down from the current game time to the tournament's end date.
				towerTimer.StartTimerWithTargetTime(time_manager.Get_CurrentGameTime(),toursourn._end_date);
				enterButtonCollider.enabled=true;
				Lock.SetActive(false);
			}
			else
			{
				enterButtonCollider.enabled=false;
				Lock.SetActive(true);
			}
		}
		else
		{
			enterButtonCollider.enabled=false;
			Lock.SetActive(true);
		}
	}
	 
	 IEnumerator CreateAll()
	 {
	 	// Steps run in order: the stage exists before the character is placed. Rankings are
	 	// requested only after the player labels are set, so the rank from SetMyRanking replaces
	 	// the stored _towerRank.
	 	yield return StartCoroutine(gameInstantiateUtility.CreateBattleSceneFromAssetBundle("battlestage_scene_bundle","Tower_BattleStage",true));
		
		yield return StartCoroutine(CreatePlayerCharacter());
		
		SetAllCurrency();
		
		CheckTowerTime();
		
		// CLIENT or empty mode uses local champion data; any other mode starts the server request
		// chain at countGetRanking 0.
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			SetTopRankingOfAllJob();
		}
		else
		{
			Get_RankingList();
		}
		
		// Fades the black overlay to alpha 0 over 0.5 seconds once everything above is set up.
		TweenAlpha.Begin(GameObject.Find("Black_fade"),0.5f,0.0f);
	 }
	
	IEnumerator CreatePlayerCharacter()
	{
		playerData = character_manager.GetCurrentPlayerCharacter();
		// player is assigned by the callback, so it is used only after the yielded creation
		// coroutine has finished.
		yield return StartCoroutine(  gameInstantiateUtility.CreateCharacterWithDataAnyType(playerData,GameInstantiateUtility.CreateCharacterType.PVPLobby,(x)=>player=x));
		player.name="MainCharacter";
		player.transform.position=new Vector3(-4.0f,0.0f,-13.0f);
		player.transform.localScale = new Vector3(14.0f, 14.0f, 14.0f);
		player.transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
		player.GetComponent<Animation>().Play("Idle");
		gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(playerData,player);
		
		characterNameLabel.text=playerData._name;
		// Shows the stored tower rank; in server mode SetMyRanking later replaces it with the rank
		// from the server list.
		characterTowerRankNumberLabel.text=playerData._towerRank;
		characterTowerScoreLabel.text=playerData._towerScore;
	}
	
	IEnumerator CreateChampionCharacter(DisplayCharacterScore newChampion,int id)
	 {
		// A null entry hides the slot's detail object instead of spawning a model;
		// SetChampionRanking passes null for slots past the end of its list.
		if(newChampion!=null)
		{
			GameObject championObj=null;
			yield return StartCoroutine(gameInstantiateUtility.CreateCharacterAnyType(newChampion.getDisplayCharacter().getGender(),
				newChampion.getDisplayCharacter().getJob(),
				newChampion.getDisplayCharacter().getCostumeId(),
				GameInstantiateUtility.CreateCharacterType.PVPLobby,
				(x)=>championObj=x));
			championObj.name="Champion_"+newChampion.getDisplayCharacter().getJob();
			// Parented under the slot's anchor with zero local position and rotation and unit
			// scale, so the anchor alone decides placement and size.
			championObj.transform.parent=championParent[id];
			championObj.transform.localPosition= new Vector3(0.0f,0.0f,0.0f);
			championObj.transform.localScale= new Vector3(1f,1f,1.0f);
			championObj.transform.localEulerAngles= new Vector3(0.0f,0.0f,.0f);
			championObj.GetComponent<Animation>().Play("Idle");
			gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(newChampion.getDisplayCharacter().getJob(),newChampion.getDisplayCharacter().getWeaponId(),championObj);
			
			championNameLabel[id].text = newChampion.getDisplayCharacter().getName();
		    championScoreLabel[id].text= newChampion.getScore().ToString();
			// Icon name is built from gender and job, so a female mage gives
			// "Player_icon_female_mage".
			championSprite[id].spriteName = "Player_icon_"+newChampion.getDisplayCharacter().getGender()+"_"+newChampion.getDisplayCharacter().getJob();
			
			 // Ids are compared as strings because the player's _id is a string; the visit button
			 // is hidden on the player's own champion.
			 if(newChampion.getDisplayCharacter().getCharacterId().ToString()==character_manager.GetCurrentPlayerCharacter()._id)
			 {
				championVisitButton[id].gameObject.SetActive(false);
			 }
			 else
			 {
				championVisitButton[id].gameObject.SetActive(true);
			 }
			 championDetailObj[id].SetActive(true);
		}
		else
		{
			championDetailObj[id].SetActive(false);
		}
		
	 }
	 
	 void SetTowerName()
	 {
		GameEvent towerEvent=event_service.GetTournamentEvent();
		// Uses the tournament event's name as the localization key, and falls back to the generic
		// tower label when there is no tournament event.
		if(towerEvent!=null)
		{
			towerName.text=GameWordingUtility.Get_NormalLocalize(towerEvent.getEventName());
		}
		else
		{
		    towerName.text = GameWordingUtility.Get_NormalLocalize("label_towerofchamp");
		}
	}
	 
	 void SetAllCurrency()
	 {
		diamondTab.SetValue();
		energyTab.SetValue();
	 }
	
	//----------------------------------------------
	
	void UpdateItemInList()
	{
        if(!isGetComponent)
        GetAllComponent();
        
        // Restarting at 0 makes AddItemToListAndGrid hand out the existing rows first, in the same
        // order as before.
        itemListInGridIndex = 0;
        
		for(int i=0;i<_rankingList.Count;i++)
        {
			// characterId is declared inside the loop, so each delegate captures its own id rather
			// than the last one.
			int characterId=_rankingList[i].getBriefCharacter().getCharacterId();
			RankingDetailSetting itemListUI=AddItemToListAndGrid(characterId);
            
			// Passes true only for the current player's row.
			if(characterId.ToString()==character_manager.GetCurrentPlayerCharacter()._id)
			{
				itemListUI.Set_TowerRanking(_rankingList[i],delegate {VisitCharacter(characterId);},true);
			}
			else
			{
				itemListUI.Set_TowerRanking(_rankingList[i],delegate {VisitCharacter(characterId);},false);
			}

		}
        
        // Rows left over from a longer previous list are moved out of the grid. With 28 pooled
        // rows and 20 entries now, rows 20 to 27 go to backupList.
        for(int i=itemListInGridIndex;i< itemListInGrid.Count;i++)
		{
			itemListInGrid[i].transform.parent = backupList;
            itemListInGrid[i].transform.localPosition=Vector3.zero;
		}

        grid.GetComponent<UIGrid>().enabled =true;
		// Stops any running SpringPanel so it does not pull the panel away from the scroll
		// position reset below.
		if(gridPanel.GetComponent<SpringPanel>()!=null)
		gridPanel.GetComponent<SpringPanel>().enabled =false;
  
		gridPanel.transform.localPosition = new Vector3(-49.0f, 82.0f, 0.0f);
        gridPanel.clipOffset=new Vector2(0.0f,145.0f);
	}
	
	RankingDetailSetting AddItemToListAndGrid(int characterId)
	{
		RankingDetailSetting item;
        // Reuses a pooled row when one is left, reparenting it to grid in case it was parked under
        // backupList. With index 3 and character 42 the name is "ItemSlot3-42", and the index then
        // becomes 4.
        if(itemListInGridIndex < itemListInGrid.Count)
        {
        	itemListInGrid[itemListInGridIndex].gameObject.name = "ItemSlot"+itemListInGridIndex+"-"+characterId;
        	itemListInGrid[itemListInGridIndex].transform.parent = grid;
        	item=itemListInGrid[itemListInGridIndex++];
        }
        else
        {
            // When the pool is exhausted, a new row is created under grid, scaled to 0.49 and
            // added to the pool, so the next refresh reuses it.
            GameObject itemUI=NGUITools.AddChild(grid.gameObject, RANKINGSLOT);
		    itemUI.transform.localScale = new Vector3(0.49f,0.49f,1.0f);
		    itemUI.name = "ItemSlot"+itemListInGridIndex++ +"-"+characterId;
		    RankingDetailSetting itemDetailSetting=itemUI.GetComponent<RankingDetailSetting>();
		    itemListInGrid.Add(itemDetailSetting);
		    item=itemDetailSetting;
        }
        return item;
	}
	
	void TempRanking(int id)
	{
		// Builds random placeholder rankings for CLIENT or empty game mode: id 0 is the overall
		// list and 1 to 4 are one job each; any other id yields an empty list.
		List<CharacterScore> tempRank=new List<CharacterScore>();
              
        if(id==0)
        {
         tempRank.Add (new CharacterScore(new BriefCharacter(1,"Gai","male","thief",UnityEngine.Random.Range(1,41)),15000,1));
         tempRank.Add (new CharacterScore(new BriefCharacter(2,"Charlotte","female","mage",UnityEngine.Random.Range(1,41)),14000,2));
         tempRank.Add (new CharacterScore(new BriefCharacter(3,"Oswin","male","mage",UnityEngine.Random.Range(1,41)),13000,3));
         tempRank.Add (new CharacterScore(new BriefCharacter(4,"Wolfram","male","ranger",UnityEngine.Random.Range(1,41)),12500,5));
         tempRank.Add (new CharacterScore(new BriefCharacter(5,"Leonia","female","warrior",UnityEngine.Random.Range(1,41)),12400,6));
         tempRank.Add (new CharacterScore(new BriefCharacter(6,"Magnus","male","warrior",UnityEngine.Random.Range(1,41)),12300,9));
         tempRank.Add (new CharacterScore(new BriefCharacter(7,"Esmeralda","female","thief",UnityEngine.Random.Range(1,41)),12000,15));
         tempRank.Add (new CharacterScore(new BriefCharacter(8,"Frey","female","ranger",UnityEngine.Random.Range(1,41)),11500,45));
         
         
             string[] gender=new string[]{"male","female"};
             string[] job=new string[]{"warrior",
			 	"mage",
			 	"ranger",
			 	"thief"};
             int previousindex=0;
             for(int i=0;i<20;i++)
             {
                 // previousindex grows by 1 to 499 per row because Random.Range excludes the upper
                 // bound, so scores strictly fall: steps of 120 then 300 give 9880 then 9580.
                 // After 20 rows the lowest possible score is 10000 - 20*499 = 20.
                 previousindex+=UnityEngine.Random.Range(1,500);
                 // Generated rows take ids 9 to 28 and ranks 51 to 70, after the eight fixed
                 // entries.
                 tempRank.Add (new CharacterScore(new BriefCharacter(i+9,"Player"+(i+1),gender[UnityEngine.Random.Range(0,2)],job[UnityEngine.Random.Range(0,4)],UnityEngine.Random.Range(1,41)),10000-previousindex,51+i));
             }
        
         }
		
        else if(id==1)
        {      
             string[] gender=new string[]{"male","female"};
             int previousindex=0;
             for(int i=0;i<20;i++)
             {
                 previousindex+=UnityEngine.Random.Range(1,500);
				 // Per-job lists use ids and ranks 1 to 20, with the job fixed.
				 tempRank.Add (new CharacterScore(new BriefCharacter(i+1,"Player"+(i+1),gender[UnityEngine.Random.Range(0,2)],"warrior",UnityEngine.Random.Range(1,41)),10000-previousindex,1+i));
             }
        }
        else if(id==2)
        {     
             string[] gender=new string[]{"male","female"};
             int previousindex=0;
             for(int i=0;i<20;i++)
             {
				previousindex+=UnityEngine.Random.Range(1,500);
                tempRank.Add (new CharacterScore(new BriefCharacter(i+1,"Player"+(i+1),gender[UnityEngine.Random.Range(0,2)],"mage",UnityEngine.Random.Range(1,41)),10000-previousindex,1+i));
             }
         }
         else if(id==3)
         {      
             string[] gender=new string[]{"male","female"};
             int previousindex=0;
             for(int i=0;i<20;i++)
             {
				previousindex+=UnityEngine.Random.Range(1,500);
				tempRank.Add (new CharacterScore(new BriefCharacter(i+1,"Player"+(i+1),gender[UnityEngine.Random.Range(0,2)],"ranger",UnityEngine.Random.Range(1,41)),10000-previousindex,1+i));
             }
        
         }
         else if(id==4)
         {     
             string[] gender=new string[]{"male","female"};
             int previousindex=0;
             for(int i=0;i<20;i++)
             {
				previousindex+=UnityEngine.Random.Range(1,500);
                tempRank.Add (new CharacterScore(new BriefCharacter(i+1,"Player"+(i+1),gender[UnityEngine.Random.Range(0,2)],"thief",UnityEngine.Random.Range(1,41)),10000-previousindex,1+i));
             }
         }
		_rankingList=tempRank;
	}
	//===============================================
	public void Set_RankingList(List<CharacterScore> newRankingList)
	{
		// Stores each reply by the step it answers, advances countGetRanking and immediately
		// requests the next list; step 0 only updates the player's rank label.
		if(countGetRanking<5)
		{
			if(countGetRanking==0)
			{
				SetMyRanking(newRankingList);
			}
			else if(countGetRanking==1)
			{
				_warriorRankList=newRankingList;
			}
			else if(countGetRanking==2)
			{
				_mageRankList=newRankingList;
			}
			else if(countGetRanking==3)
			{
				_rangerRankList=newRankingList;
			}
			else if(countGetRanking==4)
			{
				_thiefRankList=newRankingList;
			}
			countGetRanking++;
			Get_RankingList();
		}
		else
		{
			// From step 5 on, every reply is taken as the overall list and ends loading: the
			// default view is set and Loading(0) is called on the service.
			_allRankList=newRankingList;
			SetTopRankingOfAllJob();
			event_service.Loading(0);
		}
	}
	
	public void SetMyRanking(List<CharacterScore> newRankingList)
	{
		// Matches the entry by parsing the player's string _id as an int; the label then shows
		// that entry's rank.
		CharacterScore myData=newRankingList.Find(x=>x.getBriefCharacter().getCharacterId()==int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
		characterTowerRankNumberLabel.text=myData.getRank().ToString();
	}
	
	public void SetTopRankingOfAllJob()
	{
		// In CLIENT or empty mode, champions come from temporary data and are spawned into the
		// four slots at once. In every mode the heroes camera, models and panel are then hidden,
		// so the screen opens on the player view.
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			_allJobRankingList=GameTempDataUtility.SelectChampionList();
			for(int i=0;i<4;i++)
			{
				StartCoroutine(CreateChampionCharacter(_allJobRankingList[i],i));
			}
		}
		
		Camera_Heroes.SetActive(false);
		Champions.SetActive(false);
		Heroes_Panel.gameObject.SetActive(false);
	}
	
	public void SetChampionRanking(List<DisplayCharacterScore> championList)
	{
		_allJobRankingList=championList;
		// Always fills four slots; missing entries are passed as null, so their slots are hidden.
		for(int i=0;i<4;i++)
		{
			if(i<_allJobRankingList.Count)
			{
				StartCoroutine(CreateChampionCharacter(_allJobRankingList[i],i));
			}
			else
			{
				StartCoroutine(CreateChampionCharacter(null,i));
			}
			
		}
		// _allJobRankingList is now set, so this call shows the heroes view instead of requesting
		// again.
		Switch_To_Heroes();
	}
	
	public void SetTopRanking()
	{
		// CLIENT or empty mode regenerates random data each time the tab is chosen; other modes
		// show the list that Set_RankingList stored for this step.
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			TempRanking(0);
		}
		else
		{
			_rankingList=_allRankList;
		}
		
		rankingJobHeader.text=string.Empty+Localization.Get("bt_toprank");
		UpdateItemInList();
	}
	
	public void SetWarriorRanking()
	{
		// TempRanking ids map warrior 1, mage 2, ranger 3 and thief 4, the same order as the
		// server request chain.
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			TempRanking(1);
		}
		else
		{
			_rankingList=_warriorRankList;
		}
		
		rankingJobHeader.text=string.Empty+Localization.Get("bt_warriorrank");
		UpdateItemInList();

	}
	
	public void SetMageRanking()
	{
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			TempRanking(2);
		}
		else
		{
			_rankingList=_mageRankList;
		}
		
		rankingJobHeader.text=string.Empty+Localization.Get("bt_magerank");
		UpdateItemInList();

	}
	
	public void SetRangerRanking()
    {
    	if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			TempRanking(3);
		}
		else
		{
			_rankingList=_rangerRankList;
		}
		
		rankingJobHeader.text=string.Empty+Localization.Get("bt_rangerrank");
		UpdateItemInList();
	}

	public void SetThiefRanking()
    {
    	if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			TempRanking(4);
		}
		else
		{
			_rankingList=_thiefRankList;
		}
		
		rankingJobHeader.text=string.Empty+Localization.Get("bt_assassinrank");
		UpdateItemInList();

	}
	//---------------------------------------------
	
	public void EnterTower()
	{
		// In CLIENT or empty mode the battle starts at once; otherwise only the start request is
		// sent and no scene change happens here.
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			EnterTowerResult();
		}
		else
		{
			event_service.sendStartTournamentBattle();
		}
	}
	
	public void EnterTowerResult()
	{
		// Clears the previous battle type and place name and sets the play mode to "toc" before
		// the pre-battle edits. Dungeon and stage are then set to "999" before the Battle scene
		// loads through the loading screen.
		character_manager.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;
		PlayerPrefs.SetString("Place_name",string.Empty);
		playerData._currentPlayMode = "toc";
		character_manager.editPlayerCharacterBasicDataBeforeBattle();
		playerData._currentDungeon="999";
		playerData._currentStage="999";
		PlayerPrefs.SetString("LoadResourceType", "clearCharacterBattleEffect,loadCharacterBattleEffect");
		Analytic_Controller.ChangeScene (Game_Analytic_Manager.Scene.Battle,"Tower");
		GameSceneUtility.LoadSceneWithLoading("Battle");
	}
	
	public void Switch_To_Heroes()
	{
		// With no champion list yet this only requests it; the view is shown later, when
		// SetChampionRanking calls back in.
		if(_allJobRankingList ==null)
		{
			GetChampionRanking();
		}
		else
		{
			Champions.SetActive(true);
			Camera_Heroes.SetActive(true);
			Camera_Player.SetActive(false);
				
			MyRank_Panel.gameObject.SetActive(false);
			Heroes_Panel.gameObject.SetActive(true);
			
			player.SetActive(false);
		}
	}
	
	 public void Switch_To_Player()
	{
	
		Champions.SetActive(false);
		Camera_Heroes.SetActive(false);
		Camera_Player.SetActive(true);
		
		MyRank_Panel.gameObject.SetActive(true);
		Heroes_Panel.gameObject.SetActive(false);
		
		// Puts the reactivated model back into its idle animation.
		player.SetActive(true);
		player.GetComponent<Animation>().Play("Idle");

	}
	
	//-------------------------------------------------
	
	public void VisitCharacter(int friendCharacterId)
	{
		// Follows the same mode split as EnterTower: locally the Visit scene opens directly, while
		// in server mode this controller registers with the friend service and requests the
		// friend's data.
		if(PlayerPrefs.GetString("GAME_MODE")=="CLIENT" || PlayerPrefs.GetString("GAME_MODE")==string.Empty)
		{
			 VisitCharacterResult();
		}
		else
		{
			friend_service.SetTowerController(this);
			friend_service.sendGetFriendCharacterData(friendCharacterId);
		}

	}
	
	public void VisitCharacterResult()
	{
		// Passes Tower as the previous scene to return to.
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit","Tower");
	}
	
	public void ChangeToStatusScene()
	{
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Status","Tower");

	}
	
	//-------------------------------------
	public void VisitChampionCharacter(string championNumber)
	{
		// The slot is the last character of the string, counted from one: "Champion3" gives 3 - 1
		// = index 2. Only the final digit is read.
		int position = int.Parse(championNumber.Substring(championNumber.Length-1,1))-1;
		Debug.Log("Visit Champion number "+position);
		int championCid =_allJobRankingList[position].getDisplayCharacter().getCharacterId();
		Debug.Log("Champion CharacterId = "+championCid);
		VisitCharacter(championCid);
	}
	
	public void ShowRefilEnergy()
	{
		energyTab.ShowPopUp();
	}
	
	//-----------------------------------
	
	void ShowStatusNotice()
	{
        // Skill points are stored as a string and parsed; the badge, which is the label's parent
        // object, shows only for counts above 0.
        int num= int.Parse(character_manager.GetCurrentPlayerCharacter()._skill_point);
		if(num>0)
		{
			statusNoticeLabel.text = num.ToString();
			statusNoticeLabel.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			statusNoticeLabel.transform.parent.gameObject.SetActive(false);
		}

	}
	
	void ShowTownShopNotice()
	{
		bool hasBlacksmithNotice=character_manager.CheckCanRefineCurrentEquipment();
		blacksmithNotice.transform.parent.gameObject.SetActive(hasBlacksmithNotice);

		bool hasNewShop=PlayerPrefs.GetInt("unlocknewshop")==1;
		itemshopNotice.transform.parent.gameObject.SetActive(hasNewShop);
		
		// The town shop badge is shown when either the blacksmith badge or the item shop badge is.
		townshopNotice.transform.parent.gameObject.SetActive(hasBlacksmithNotice||hasNewShop);
	}
	
	void ShowAllBasicNotice()
	{
		ShowStatusNotice();
		ShowTownShopNotice();
	}
	
}
