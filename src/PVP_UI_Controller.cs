/*
 * Runs the PVP lobby screen: it builds the arena stage and the player's character, shows the
 * player's rank, currencies and notice badges, fills a scrollable ranking table, and plays the
 * versus intro before loading the Battle scene. When GAME_MODE is "CLIENT" or empty, rankings,
 * visits and opponents are produced locally. Otherwise they come from the event and friend
 * services, which receive this controller and report back through the public result methods.
 * Online, Get_RankingList and Set_RankingList alternate through three requests (my rank, top,
 * friends), with countGetRanking as the shared step counter. GetAllComponent must run before
 * anything that touches the services, grid or character manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class PVP_UI_Controller : MonoBehaviour
{
    /// <summary>
    /// Ranking slot prefab loaded from Resources; AddItemToListAndGrid instantiates it only when
    /// the pool of existing slots runs out.
    /// </summary>
    private GameObject RANKINGSLOT;

    private EventSystem_Service event_service;
    private FriendSystem_Service friend_service;
    private Game_Sound_Manager SoundManager;
    private Game_Music_Manager MusicManager;
    private Game_Time_Manager time_manager;
    private Game_Analytic_Manager Analytic_Controller;
    private GameInstantiateUtility gameInstantiateUtility;
    private CharacterManager character_manager;

    /// <summary>
    /// Current character captured in CreatePlayerCharacter; VS reads its rank, score, name and
    /// level for the versus banner and sets its play mode.
    /// </summary>
    private PlayerCharacter playerData;

    private UIPanel gridPanel;
    /// <summary>
    /// Parking parent for pooled slots that the current ranking does not need, so they leave the
    /// scrolling grid without being destroyed.
    /// </summary>
    private Transform backupList;
    private Transform grid;
    private GameObject player;
    private GameObject opponent;

    /// <summary>
    /// The list currently shown in the grid; the three lists below are the online sources it is
    /// pointed at by the Set_*Ranking methods.
    /// </summary>
    private List<CharacterScore> _rankingList;
    private List<CharacterScore> _topRankingList;
    private List<CharacterScore> _myRankingList;
    private List<CharacterScore> _friendRankingList;

    /// <summary>
    /// Pool of every ranking slot ever created, reused across list switches; it only grows.
    /// </summary>
    private List<RankingDetailSetting> itemListInGrid;
    /// <summary>
    /// Number of pool slots used by the current fill; reset to 0 at the start of each
    /// UpdateItemInList.
    /// </summary>
    private int itemListInGridIndex;
    /// <summary>
    /// Online request step: 0 asks for my rank, 1 for the top list, 2 for the friend list; it is
    /// never reset, so later responses land in the friend list.
    /// </summary>
    private int countGetRanking;
    /// <summary>
    /// Guards GetAllComponent so the lookups and pool setup happen only once.
    /// </summary>
    private bool isGetComponent;

    //pvp character information
    public UILabel characterNameLabel;
    public UILabel characterPvpRankNumberLabel;
    public UILabel characterPvpScoreLabel;
    public UILabel characterPvpRankNameLabel;
    public UISprite characterPvpBadgeSprite;

    //PVP_Effect
    public GameObject Cam_1;
    public GameObject Cam_2;
    public GameObject White;
    public GameObject VS_UI;
    public GameObject VS_Effect;
    public GameObject Main_UI;
    public GameObject Pop_Up;

    //EnterPvpTime
    public Collider enterButtonCollider;
    public GameObject Lock;
    public Global_Timer pvpTimer; //pvpMatchTimer

    public ShowMoneyAndDiamond diamondTab;
    public ShowMoneyAndDiamond medalTab;
    public ShowMoneyAndDiamond energyTab;

    //Event notice menu
    public Button_Home_Lock[] eventButton;

    //basic notice
    public UILabel statusNoticeLabel;
    public UILabel townshopNotice;
    public UILabel blacksmithNotice;
    public UILabel itemshopNotice;

    // Use this for initialization
    void Start()
    {
        // Component lookups must finish before CreateAll starts, because the coroutine immediately
        // uses gameInstantiateUtility and character_manager.
        if (!isGetComponent)
        {
            GetAllComponent();
        }

        StartCoroutine(CreateAll());

        //Analytic
        Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();

        //Sound
        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();

        //Music
        MusicManager = GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();
        // Only switches tracks when the PVP clip is not already playing, so returning to this
        // scene does not restart the music; the volume change and the new track are started as
        // separate coroutines.
        if (MusicManager.Music_Source01.clip.name != "PVP")
        {
            MusicManager.Music_Source01.loop = true;
            StartCoroutine(MusicManager.VolumeTo_Source01(0f, 1f, 0f));
            StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.PVP, 0f));
        }
    }

    private void GetAllComponent()
    {
        // Scene paths are fixed; if the hierarchy under PVP/Main/Right_Panel changes, backupList
        // or grid becomes null and later ranking updates fail.
        RANKINGSLOT = (GameObject)Resources.Load("Prefabs/UI/RankingSlot", typeof(GameObject));

        friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();
        event_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<EventSystem_Service>();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        gameInstantiateUtility = GameObject.Find("Game_System_Manager").GetComponent<GameInstantiateUtility>();

        backupList = transform.Find("PVP/Main/Right_Panel/Rank_Table_Panel/BackupList");
        grid = transform.Find("PVP/Main/Right_Panel/Rank_Table_Panel/Scroll View");
        gridPanel = grid.transform.GetComponent<UIPanel>();
        itemListInGrid = new List<RankingDetailSetting>();

        // Set before the event button and notice checks so the guard is already true once lookups
        // are done.
        isGetComponent = true;
        for (int i = 0; i < eventButton.Length; i++)
        {
            // Each event menu button is locked or unlocked from the character's tutorial progress.
            eventButton[i].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
        }

        ShowAllBasicNotice();
    }

    /// <summary>
    /// Issues only the request for the current step; Set_RankingList advances countGetRanking and
    /// calls back here, so the three requests run strictly one after another.
    /// </summary>
    void Get_RankingList()
    {
        if (countGetRanking == 0)
        {
            // The controller is registered with the event service only on the first step, before
            // the first request goes out.
            event_service.SetPvpController(this);
            event_service.sendGetMyPvPRank();
        }
        else if (countGetRanking == 1)
        {
            event_service.sendGetTopPvPRank();
        }
        else if (countGetRanking == 2)
        {
            event_service.sendGetFriendPvPRank();
        }
    }

    IEnumerator CreateAll()
    {
        // Stage first, then the character, each awaited, so the player object exists before
        // labels, rankings and the fade-in that follow.
        yield return StartCoroutine(CreateStage());
        yield return StartCoroutine(CreatePlayerCharacter());

        SetAllCurrency();
        CheckPvpTime();
        // Locally the top ranking is built at once; online the chain of requests starts and the
        // table is filled only after the third response.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            Set_TopRanking();
        }
        else
        {
            Get_RankingList();
        }

        // The black overlay fades to transparent over 0.5 seconds, revealing the scene once
        // everything above has been created.
        TweenAlpha.Begin(GameObject.Find("Black_fade"), 0.5f, 0);
    }

    IEnumerator CreateStage()
    {
        time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
        // Day or night arena variant from the same asset bundle, chosen by the game clock.
        if (time_manager.IsDayTime())
        {
            yield return StartCoroutine(gameInstantiateUtility.CreateBattleSceneFromAssetBundle("battlestage_scene_bundle", "Arena_Day_BattleStage", true));
        }
        else
        {
            yield return StartCoroutine(gameInstantiateUtility.CreateBattleSceneFromAssetBundle("battlestage_scene_bundle", "Arena_Night_BattleStage", true));
        }
    }

    IEnumerator CreatePlayerCharacter()
    {
        playerData = character_manager.GetCurrentPlayerCharacter();
        // The character object arrives through the callback; after the yield, player has been set
        // and can be positioned.
        yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(playerData, GameInstantiateUtility.CreateCharacterType.PVPLobby, (GameObject x) =>
        {
            player = x;
        }));

        player.name = "MainCharacter";
        // Placed at x = -4 facing +x (90°); the opponent in VS stands at x = +4 facing -x, so the
        // two face each other.
        player.transform.position = new Vector3(-4f, 0, -13f);
        player.transform.localScale = new Vector3(14f, 14f, 14f);
        player.transform.localEulerAngles = new Vector3(0, 90, 0);
        player.GetComponent<Animation>().Play("Idle");

        gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(playerData, player);

        //if UAT
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            int playerRank = 0;
            if (playerData._pvpRank != null && playerData._pvpRank != string.Empty)
            {
                playerRank = int.Parse(playerData._pvpRank);
            }
            int playerScore = 0;
            if (playerData._pvpScore != null && playerData._pvpScore != string.Empty)
            {
                playerScore = int.Parse(playerData._pvpScore);
            }
            
            SetMyRanking(playerRank, playerScore);
        }
    }

    /// <summary>
    /// The label and badge use the given rank and score. The given rank is stored back on the
    /// current character as a string.
    /// </summary>
    private void SetMyRanking(int rank, int score)
    {
        int rankInt = rank;
        characterNameLabel.text = playerData._name;
        characterPvpRankNumberLabel.text = rankInt.ToString();
        characterPvpScoreLabel.text = score.ToString();
        characterPvpRankNameLabel.text = GameWordingUtility.Get_BadgeName(rankInt, score);
        characterPvpBadgeSprite.spriteName = GameWordingUtility.Get_BadgeSprite(rankInt, score);

        // Overwrites the character's stored rank, so when the player is missing from the online
        // list the stored rank becomes "0".
        character_manager.GetCurrentPlayerCharacter()._pvpRank = rankInt.ToString();
    }

    /// <summary>
    /// Each tab refreshes its own displayed amount.
    /// </summary>
    private void SetAllCurrency()
    {
        diamondTab.SetValue();
        medalTab.SetValue();
        energyTab.SetValue();
    }

    private void UpdateItemInList()
    {
        itemListInGridIndex = 0;

        // Each entry takes the next pooled slot or a new one; targetCharacterId is declared inside
        // the loop, so each click lambda captures its own id, not the last one.
        for (int i = 0; i < _rankingList.Count; i++)
        {
            int targetCharacterId = _rankingList[i].getBriefCharacter().getCharacterId();
            RankingDetailSetting item = AddItemToListAndGrid(targetCharacterId);
            // The last Set_PVPRanking argument is true only for the row whose id text equals the
            // current character's _id.
            if(targetCharacterId.ToString() == character_manager.GetCurrentPlayerCharacter()._id)
            {
                item.Set_PVPRanking(_rankingList[i], () => VisitCharacter(targetCharacterId),true);
            }
            else
            {
                item.Set_PVPRanking(_rankingList[i], () => VisitCharacter(targetCharacterId),false);
            }
            
        }

        //Remove extra gameObjects
        for (int i = itemListInGridIndex; i < itemListInGrid.Count; i++)
        {
            itemListInGrid[i].transform.parent = backupList;
            itemListInGrid[i].transform.localPosition = Vector3.zero;
        }

        //reset NGUI
        grid.GetComponent<UIGrid>().enabled = true;
        if (gridPanel.GetComponent<SpringPanel>() != null)
        {
            gridPanel.GetComponent<SpringPanel>().enabled = false;
        }
        gridPanel.transform.localPosition = new Vector3(-106f, 82f, 0);
        gridPanel.clipOffset = new Vector2(0, 145f);
    }

    private RankingDetailSetting AddItemToListAndGrid(int characterId)
    {
        RankingDetailSetting item;
        // Reuses the pool slot at the current index and re-parents it to the grid; the
        // post-increment means the name uses the old index, e.g. index 3 and id 42 give
        // "ItemSlot3-42" and the index becomes 4.
        if (itemListInGridIndex < itemListInGrid.Count)
        {
            itemListInGrid[itemListInGridIndex].gameObject.name = "ItemSlot" + itemListInGridIndex + "-" + characterId;
            itemListInGrid[itemListInGridIndex].transform.parent = grid;
            item = itemListInGrid[itemListInGridIndex++];
        }
        else
        {
            // Pool exhausted: a new slot is added under the grid at 0.49 scale and appended to the
            // pool, keeping the pool index and itemListInGridIndex in step.
            GameObject itemChild = NGUITools.AddChild(grid.gameObject, RANKINGSLOT);
            itemChild.transform.localScale = new Vector3(.49f, .49f, 1);
            itemChild.name = "ItemSlot" + itemListInGridIndex++ +"-"+ characterId;
            RankingDetailSetting itemSlot = itemChild.GetComponent<RankingDetailSetting>();

            itemListInGrid.Add(itemSlot);
            item = itemSlot;
        }

        return item;
    }

    /// <summary>
    /// level is "higher", "normal" or "lower", passed on by the three fight buttons in online mode;
    /// the same text goes to analytics.
    /// </summary>
    void EnterPvp(string level)
    {
        event_service.sendStartPvPBattle(level);
        Analytic_Controller.StartPVP(level);
    }

    void CheckPvpTime()
    {
        // Entry is open only when the character's current event list holds an event of type "pvp";
        // its end date drives the countdown timer from the current game time.
        if (character_manager.GetCurrentPlayerCharacter()._currentGameEventList != null
            && character_manager.GetCurrentPlayerCharacter()._currentGameEventList.Find(x => x._type == "pvp") != null)
        {
            EventData event_data = character_manager.GetCurrentPlayerCharacter()._currentGameEventList.Find(x => x._type == "pvp");
            pvpTimer.StartTimerWithTargetTime(time_manager.Get_CurrentGameTime(), event_data._end_date);
            enterButtonCollider.enabled = true;
            Lock.SetActive(false);
        }
        else
        {
            // No pvp event, or no event list: the enter button stops receiving clicks and the lock
            // overlay is shown.
            enterButtonCollider.enabled = false;
            Lock.SetActive(true);
        }
    }

    /// <summary>
    /// Builds _rankingList locally for id 0 (top), 1 (mine) or 2 (friends); any other id leaves an
    /// empty list. Random.Range with int bounds excludes the maximum, so levels fall in 1..40.
    /// </summary>
    private void TempRanking(int id)
    {
        List<CharacterScore> ranking = new List<CharacterScore>();
        if (id == 0) //toplist
        {
            ranking.Add(new CharacterScore(new BriefCharacter(1, "Gai",  "male", "thief", UnityEngine.Random.Range(1, 41)), 15000, 1));
            ranking.Add(new CharacterScore(new BriefCharacter(2, "Charlotte", "female", "mage", UnityEngine.Random.Range(1, 41)), 14000, 2));
            ranking.Add(new CharacterScore(new BriefCharacter(3, "Oswin", "male", "mage", UnityEngine.Random.Range(1, 41)), 13000, 3));
            ranking.Add(new CharacterScore(new BriefCharacter(4, "Wolfram", "male", "ranger", UnityEngine.Random.Range(1, 41)), 12500, 5));
            ranking.Add(new CharacterScore(new BriefCharacter(5, "Leonia", "female", "warrior", UnityEngine.Random.Range(1, 41)), 12400, 6));
            ranking.Add(new CharacterScore(new BriefCharacter(6, "Magnus", "male", "warrior", UnityEngine.Random.Range(1, 41)), 12300, 9));
            ranking.Add(new CharacterScore(new BriefCharacter(7, "Esmeralda", "female", "thief", UnityEngine.Random.Range(1, 41)), 12000, 15));
            ranking.Add(new CharacterScore(new BriefCharacter(8, "Frey", "female", "ranger", UnityEngine.Random.Range(1, 41)), 11500, 45));

            string[] gender = { "male", "female" };
            string[] job = { "warrior","mage","ranger","thief" };
            int score = 0;
            // Twenty generated rows with strictly falling scores and ranks 51 to 70; e.g.
            // increments 120 then 300 give 9880 at rank 51 and 9580 at rank 52. The lowest
            // possible final score is 10000 - 20×499 = 20.
            for (int i = 0; i < 20; i++)
            {
                score += UnityEngine.Random.Range(1,500);
                ranking.Add(new CharacterScore(new BriefCharacter(9+i, "Player" + (i + 1), gender[UnityEngine.Random.Range(0, 2)], job[UnityEngine.Random.Range(0, 4)], UnityEngine.Random.Range(1, 41)), 10000-score, 51+i));
            }

        }
        else if (id == 1)//mylist
        {
            ranking.Add(new CharacterScore(new BriefCharacter(1, "Gai", "male", "thief", UnityEngine.Random.Range(1, 41)), 15000, 1));
            ranking.Add(new CharacterScore(new BriefCharacter(3, "Oswin", "male", "mage", UnityEngine.Random.Range(1, 41)), 13000, 3));
            // The "my" list puts the current character at rank 10 with score 12100, so
            // UpdateItemInList highlights that row; its id and level must be numeric text for
            // int.Parse.
            ranking.Add(new CharacterScore(new BriefCharacter(
                int.Parse(character_manager.GetCurrentPlayerCharacter()._id),
                character_manager.GetCurrentPlayerCharacter()._name,
                character_manager.GetCurrentPlayerCharacter()._gender,
                character_manager.GetCurrentPlayerCharacter()._job,
                int.Parse(character_manager.GetCurrentPlayerCharacter()._lv)), 12100, 10));
            ranking.Add(new CharacterScore(new BriefCharacter(8, "Frey", "female", "ranger", UnityEngine.Random.Range(1, 41)), 11500, 45));

        }
        else if (id == 2)//friend
        {
            ranking.Add(new CharacterScore(new BriefCharacter(1, "Gai", "male", "thief", UnityEngine.Random.Range(1, 41)), 15000, 1));
            ranking.Add(new CharacterScore(new BriefCharacter(2, "Charlotte", "female", "mage", UnityEngine.Random.Range(1, 41)), 14000, 2));
            ranking.Add(new CharacterScore(new BriefCharacter(3, "Oswin", "male", "mage", UnityEngine.Random.Range(1, 41)), 13000, 3));
            ranking.Add(new CharacterScore(new BriefCharacter(4, "Wolfram", "male", "ranger", UnityEngine.Random.Range(1, 41)), 12500, 5));
            ranking.Add(new CharacterScore(new BriefCharacter(5, "Leonia", "female", "warrior", UnityEngine.Random.Range(1, 41)), 12400, 6));
            ranking.Add(new CharacterScore(new BriefCharacter(6, "Magnus", "male", "warrior", UnityEngine.Random.Range(1, 41)), 12300, 9));
            ranking.Add(new CharacterScore(new BriefCharacter(7, "Esmeralda", "female", "thief", UnityEngine.Random.Range(1, 41)), 12000, 15));
            ranking.Add(new CharacterScore(new BriefCharacter(8, "Frey", "female", "ranger", UnityEngine.Random.Range(1, 41)), 11500, 45));

        }
        _rankingList = ranking;
    }

    #region ResponseResult
    public void Set_RankingList(List<CharacterScore> newRankingList)
    {
        // Steps 0 and 1 store their list and fire the next request; only the third response
        // (friends) triggers the first table fill, showing the top list.
        if (countGetRanking < 2)
        {
            if (countGetRanking == 0)
            {
                _myRankingList = newRankingList;

                // The player's own row is matched by comparing the id as text; if absent, rank and
                // score show as 0.
                CharacterScore currentItem = _myRankingList.Find(x => x.getBriefCharacter().getCharacterId().ToString() == character_manager.GetCurrentPlayerCharacter()._id);
                if (currentItem == null)
                {
                    SetMyRanking(0,0);
                }
                else
                {
                    SetMyRanking(currentItem.getRank(),currentItem.getScore());
                }
            }
            else if (countGetRanking == 1)
            {
                _topRankingList = newRankingList;
            }

            countGetRanking++;
            Get_RankingList();
        }
        else
        {
            _friendRankingList = newRankingList;
            Set_TopRanking();
        }
    }

    /// <summary>
    /// Also the Top tab handler; online it shows whatever the top request stored, which is still
    /// null if the request chain has not reached that step.
    /// </summary>
    public void Set_TopRanking()
    {
        //if UAT
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            TempRanking(0);
        }
        else
        {
            // Switching tabs online reuses the lists already received, so no new request is sent.
            _rankingList = _topRankingList;
        }
        UpdateItemInList();
    }

    public void Set_MyRanking()
    {
        //if UAT
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            TempRanking(1);
        }
        else
        {
            _rankingList = _myRankingList;
        }
        UpdateItemInList();
    }

    public void Set_FriendRanking()
    {
        //if UAT
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            TempRanking(2);
        }
        else
        {
            _rankingList = _friendRankingList;
        }
        UpdateItemInList();
    }

    /// <summary>
    /// Locally the Visit scene opens at once; online the friend service is registered with this
    /// controller and asked for that character's data.
    /// </summary>
    public void VisitCharacter(int friendCharacterId)
    {
        Debug.Log("Visit Friend Id = " + friendCharacterId);
        //if UAT is not true we need to run online api
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            VisitCharacterResult();
        }
        else
        {
            friend_service.SetPvpController(this);
            friend_service.sendGetFriendCharacterData(friendCharacterId);
        }
    }

    /// <summary>
    /// Opens the Visit scene with "PVP" passed as the second scene name, and reports the scene
    /// change to analytics.
    /// </summary>
    public void VisitCharacterResult()
    {
        GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit", "PVP");
        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Visit, string.Empty);
    }
    #endregion

    public void ChangeToStatusScene()
    {
        GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Status", "PVP");
        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Status, string.Empty);
    }

    public void ChangeToPVPShopScene()
    {
        GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("PVP_Shop", "PVP");
        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.PVP_Shop, string.Empty);
    }

    /// <summary>
    /// The tween duration is near zero, so the panel moves to (0, 11, 0) almost at once.
    /// </summary>
    public void CheckEnterPVP(GameObject panel){
        TweenPosition.Begin(panel, 0.0001f, new Vector3(0f, 11f, 0f));
    }

    public void HigherLevelFight()
    {
        // Local fight: one generated enemy is added to the character manager, and VS then looks
        // the opponent up under id 99.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            character_manager.createAndAddPvPEnemyToListWithCharacter(new List<PvpCharacter>(){GameTempDataUtility.RandomPvPEnemy()});
            StartCoroutine(VS(99));
        }
        else
        {
            this.EnterPvp("higher");
        }
    }

    public void NormalLevelFight()
    {
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            character_manager.createAndAddPvPEnemyToListWithCharacter(new List<PvpCharacter>() { GameTempDataUtility.ChoosePvPEnemy(1) });
            StartCoroutine(VS(99));
        }
        else
        {
            this.EnterPvp("normal");
        }
    }

    /// <summary>
    /// The local branch uses the same enemy choice as NormalLevelFight; only the online level text
    /// differs.
    /// </summary>
    public void LowerLevelFight()
    {
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            character_manager.createAndAddPvPEnemyToListWithCharacter(new List<PvpCharacter>() { GameTempDataUtility.ChoosePvPEnemy(1) });
            StartCoroutine(VS(99));
        }
        else
        {
            this.EnterPvp("lower");
        }
    }

    /// <summary>
    /// Versus sequence: spawn the opponent, show both banners, play engage animations and cameras,
    /// then after about 6.5 seconds of waits set the battle state and load Battle.
    /// </summary>
    public IEnumerator VS(int enemyId)
    {
        PlayerCharacter enemyData = character_manager.GetPvPEnemyCharacter(enemyId.ToString());
        yield return StartCoroutine(gameInstantiateUtility.CreateCharacterWithDataAnyType(enemyData, GameInstantiateUtility.CreateCharacterType.PVPLobby, (GameObject x) =>
        {
            opponent = x;
        }));

        // The opponent mirrors the player's pose at x = +4 with yaw -90, at the same scale of 14.
        opponent.name = "Opponent_Character";
        opponent.transform.position = new Vector3(4f, 0, -13f);
        opponent.transform.localScale = new Vector3(14f,14f,14f);
        opponent.transform.localEulerAngles = new Vector3(0, -90, 0);
        
        gameInstantiateUtility.CreateEquipmentAtSpecificCharacter(enemyData, opponent);

        GameObject Effect_PVP = Instantiate(VS_Effect, new Vector3(0, 0, 0), Quaternion.identity);
        Effect_PVP.transform.parent = GameObject.Find("UI_Root/Camera").transform;
        Effect_PVP.transform.localScale = new Vector3(1.1f, 1.1f, 1f);
        Effect_PVP.transform.localPosition = new Vector3(0, 0, 0);
        // White and VS_UI are repointed to children of the new effect instance, so the later
        // tweens act on this copy, not the inspector objects.
        White = Effect_PVP.transform.Find("White").gameObject;
        VS_UI = Effect_PVP.transform.Find("VS").gameObject;

        // Main UI fades out over 0.1 seconds and the pop-up is hidden at once, leaving the versus
        // effect on screen.
        TweenAlpha.Begin(Main_UI, 0.1f, 0);
        TweenAlpha.Begin(Pop_Up, 0f, 0);
        SoundManager.PlaySFX_Exclaimation(Game_Sound_Manager.AudioIndex.PVP_INTRO);

        // Empty text or "0" skips parsing and keeps 0; for the player's rank, TryParse also leaves
        // 0 when the text is not a number.
        int playerRank = 0;
        if (playerData._pvpRank != string.Empty && playerData._pvpRank != "0")
        {
            int.TryParse(playerData._pvpRank, out playerRank);
        }
        int playerScore = 0;
        if (playerData._pvpScore != string.Empty && playerData._pvpScore != "0")
        {
            playerScore = int.Parse(playerData._pvpScore);
        }

        int enemyRank = 0;
        if (enemyData._pvpRank != string.Empty && enemyData._pvpRank != "0")
        {
            enemyRank = int.Parse(enemyData._pvpRank);
        }
        int enemyScore = 0;
        if (enemyData._pvpScore != string.Empty && enemyData._pvpScore != "0")
        {
            enemyScore = int.Parse(enemyData._pvpScore);
        }
        // Panel 1 shows the player and panel 2 the opponent; the "total rank" labels show the raw
        // score text, not the parsed value.
        Effect_PVP.transform.Find("Name_1_Panel/Badge_sprite").GetComponent<UISprite>().spriteName = GameWordingUtility.Get_BadgeSprite(playerRank, playerScore);
        Effect_PVP.transform.Find("Name_1_Panel/Badge_sprite/Rank_name").GetComponent<UILabel>().text = GameWordingUtility.Get_BadgeName(playerRank, playerScore);
        Effect_PVP.transform.Find("Name_1_Panel/Name").GetComponent<UILabel>().text = playerData._name;
        Effect_PVP.transform.Find("Name_1_Panel/Label_LV_Amount").GetComponent<UILabel>().text = playerData._lv;
        Effect_PVP.transform.Find("Name_1_Panel/Shade (1)/Label_total_rank").GetComponent<UILabel>().text = playerData._pvpScore;
        Effect_PVP.transform.Find("Name_2_Panel/Badge_sprite").GetComponent<UISprite>().spriteName = GameWordingUtility.Get_BadgeSprite(enemyRank, enemyScore);
        Effect_PVP.transform.Find("Name_2_Panel/Badge_sprite/Rank_name").GetComponent<UILabel>().text = GameWordingUtility.Get_BadgeName(enemyRank, enemyScore);
        Effect_PVP.transform.Find("Name_2_Panel/Name").GetComponent<UILabel>().text = enemyData._name;
        Effect_PVP.transform.Find("Name_2_Panel/Label_LV_Amount").GetComponent<UILabel>().text = enemyData._lv;
        Effect_PVP.transform.Find("Name_2_Panel/Shade (1)/Label_total_rank").GetComponent<UILabel>().text = enemyData._pvpScore;

        yield return new WaitForSeconds(.1f);

        // Each fighter plays Engage once and then returns to Idle through the queue.
        player.GetComponent<Animation>().Play("Engage");
        player.GetComponent<Animation>().PlayQueued("Idle");
        opponent.GetComponent<Animation>().Play("Engage");
        opponent.GetComponent<Animation>().PlayQueued("Idle");

        // Two versus cameras are spawned at fixed world points near each fighter's position.
        Instantiate(Resources.Load("Prefabs/PVP/VS_Camera_Player_1", typeof(GameObject)), new Vector3(-3.8f, -0.4f, -13.58f), Quaternion.identity);
        Instantiate(Resources.Load("Prefabs/PVP/VS_Camera_Player_2", typeof(GameObject)), new Vector3(3.56f, -0.21f, -13.52f), Quaternion.identity);

        // Timeline after the cameras: 5.5s hold, outro sound and VS grows 4× over 0.8s, 0.5s later
        // the white overlay fades in over 0.3s, then 0.4s more before the scene change.
        yield return new WaitForSeconds(5.5f);
        SoundManager.PlaySFX_Exclaimation(Game_Sound_Manager.AudioIndex.PVP_OUTRO);

        iTween.ScaleTo(VS_UI, iTween.Hash("scale", new Vector3(4f, 4f, 1f), "time", 0.8f, "easetype", iTween.EaseType.easeInExpo));

        yield return new WaitForSeconds(.5f);
        TweenAlpha.Begin(White, .3f, 1);

        yield return new WaitForSeconds(.4f);
        
        // Battle state is reset and marked as pvp, and the character's data is prepared before the
        // Battle scene loads.
        character_manager.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;
        PlayerPrefs.SetString("Place_name", string.Empty);
        playerData._currentPlayMode = "pvp";
        character_manager.editPlayerCharacterBasicDataBeforeBattle();

        // A comma-separated list of resource steps is stored in PlayerPrefs ahead of the Battle
        // scene loading.
        PlayerPrefs.SetString("LoadResourceType", "clearCharacterBattleEffect,clearPvpCharacterBattleEffect,loadCharacterBattleEffect,loadPvpCharacterBattleEffect");
        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Battle,"PVP");
        GameSceneUtility.LoadSceneWithLoading("Battle");
    }
    
    //notice
    private void ShowStatusNotice()
    {

        // The badge shows the unspent skill point count, e.g. "3" shows 3; at 0 or below its
        // parent object is hidden. The text must be numeric for int.Parse.
        int skillPoint = int.Parse(character_manager.GetCurrentPlayerCharacter()._skill_point);
        if (skillPoint > 0)
        {
            statusNoticeLabel.text = skillPoint.ToString();
            statusNoticeLabel.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            statusNoticeLabel.transform.parent.gameObject.SetActive(false);
        }
    }
    
    private void ShowTownShopNotice()
    {
        // The blacksmith badge follows refine availability and the item shop badge follows the
        // "unlocknewshop" pref equal to 1 (an absent key reads 0); the town shop badge shows when
        // either is on.
        bool isRefineEquipmentAvailable = character_manager.CheckCanRefineCurrentEquipment();
        blacksmithNotice.transform.parent.gameObject.SetActive(isRefineEquipmentAvailable);
        
        bool isNewProductAvailable = PlayerPrefs.GetInt("unlocknewshop") == 1;
        itemshopNotice.transform.parent.gameObject.SetActive(isNewProductAvailable);
        townshopNotice.transform.parent.gameObject.SetActive(isRefineEquipmentAvailable || isNewProductAvailable);
    }
    
    /// <summary>
    /// Called once from GetAllComponent, so the badges reflect the state when the lobby opened.
    /// </summary>
    private void ShowAllBasicNotice()
    {
        ShowStatusNotice();
        ShowTownShopNotice();
    }

    /// <summary>
    /// Forwards to the energy tab, which shows its own refill pop-up.
    /// </summary>
    public void ShowRefilEnergy(){
        energyTab.ShowPopUp();
    }
}
