/*
 * Runs the player token on a dungeon board. It steps the token floor by floor, starts whatever
 * event waits on the floor where it stops, and shows floating notification sprites for HP, MP and
 * status changes. Start looks up every scene object by path, and Prepare_Player_Setting waits for
 * the board built by Setting_Dungeon before placing the player from the floor saved in
 * PlayerPrefs. Moving advances one floor per run and starts a new run of itself while steps remain
 * and no event is pending; SelectEvent picks a handler from the event string, and most inline
 * handlers end with FinishMoving and FinishEvent, which clear the isMoving and isEvent flags and
 * restore the UI. When GAME_MODE is "SERVER", the walk result from DungeonSystem_Service overrides
 * the local floor, remaining steps and event; when it is "CLIENT" or empty, HP and MP changes are
 * applied here. Floor, move turn and remaining steps are saved in PlayerPrefs so a later load of
 * the scene can resume from the same spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class Player_Moving : MonoBehaviour
{
    /// <summary>
    /// Floor the player stands on. Most methods read its eventType, eventCondition, value1 and
    /// value2. It is reassigned by ChangeCurrentEventFloor, Warp_Event, CheckResultWithServerData
    /// and Player_Setting, so a reader must not cache it across a step.
    /// </summary>
    public Dungeon_FloorAndEvent currentEventFloor;
    public CharacterManager characterManager;
    private StatusEffectManager statusEffectManager;
    public GO_Button goButton;
    public Minigame_Button minigameController_OK;
    public Minigame_Button minigameController_CANCEL;
    public Auto_Battle_Button autoButton;
    public Bag_Dungeon bagController;
    private List<string> passSubStage;
    /// <summary>
    /// Direction string taken from the floor being left, at indexNextFloor, before the player
    /// steps. TurnDirection maps it to a facing sprite and animation.
    /// </summary>
    private string nextDirection;

    /// <summary>
    /// Filled in by the callback of Setting_Dungeon.Create_Dungeon. Prepare_Player_Setting waits
    /// until it is non-null before touching the board.
    /// </summary>
    public GameObject currentDungeon;
    public GameObject transition_panel;
    public GameObject UI_Leftside,UI_Rightside;
    public GameObject walkParticle;

    private DungeonSystem_Service dungeon_service;
    private BattleSystem_Service battle_service;
    private AutoPlayController autoController;

    private Atlas_Dungeon_Controller atlas_controller;
    private Atlas_ItemIcon_Controller atlas_item_controller;

    private Setting_Dungeon setting_dungeon;
    private BG_Color bg_controller;

    private Dungeon_Popup_Detail_controller name_popup_detail;
    private Loots_UI_Controller lootsUIController;
    private LearnSkillUIController learnSkillUIController;

    private Mana_Guage UI_BarMP;
    private Hitpoint_UI UI_BarHP;
    /// <summary>
    /// Five digit widgets each for current and max HP, found in Start under the names
    /// Cur_Digit_0..4 and Max_Digit_0..4, and refreshed together by UpdateHPUI.
    /// </summary>
    private Hitpoint_UI[] UI_CurrentHP, UI_MaxHP;

    private Animator SpriteAnimationController;
    private UISprite playerSprite;
    private UISprite shadowSprite;
    private Camera currentCamera;
    private GameObject shadow;
    private GameObject dungeonRoot;
    /// <summary>
    /// Crossroad panel prefab. It is loaded the first time a crossroad is reached and reused after
    /// that; each crossroad adds a new instance of it.
    /// </summary>
    private GameObject CROSSROAD;
    /// <summary>
    /// Buff list of the current character, taken in Player_Setting. Until then it is null, so
    /// CheckBuffData and CheckBuffDataInDungeon must run only after Player_Setting.
    /// </summary>
    private List<BuffData> _buffDataList;
    /// <summary>
    /// Item id set by Use_Item_Event and read by UseItemResult. In client mode the first sets it
    /// right before starting the second.
    /// </summary>
    private string useItemId;
    /// <summary>
    /// Event that SelectEvent dispatches on. It starts as the floor's eventType, and in SERVER mode
    /// the walk result can replace it with the block event or the final block event.
    /// </summary>
    private string checkEvent;

    /// <summary>
    /// Reward data copied from the server walk result in CheckResultWithServerData. It is left
    /// unchanged in client mode.
    /// </summary>
    public System.Collections.ArrayList itemReward;
    public int gold = 0, gem = 0;
    
    [HideInInspector]
    public float zoomSize;
    [HideInInspector]
    public int remainMove = 0;
    [HideInInspector]
    public int indexNextFloor = 0;
    [HideInInspector]
    public int moveTurn = 0;
    [HideInInspector]
    public bool isMoving = false, isEvent = false, isStop = true;
    [HideInInspector]
    public bool isClear = false;
    [HideInInspector]
    public bool isPlayingMysteryEgg = false;
    [HideInInspector]
    public bool isHalt = false;
    [HideInInspector]
    public bool isSlow = false;
    [HideInInspector]
    public bool isTrapResist = false;
    [HideInInspector]
    public bool isWarp = false;
    [HideInInspector]
    public bool isGetBadStatusEffect = false;
    [HideInInspector]
    public int shrineStatusEffectId = 0;
    [HideInInspector]
    public bool isEffectGlowing = false;
    public string stageId;
    public string subStageId;
    /// <summary>
    /// Damage added up during one step so that spike and poison popups show the combined number.
    /// Moving and Player_Setting reset it to 0.
    /// </summary>
    private int allEventDmg = 0;
    /// <summary>
    /// Set by Regen_Well_Event so that the poison tick which follows in FinishEvent skips its popup
    /// one time. That tick clears it again.
    /// </summary>
    private bool isIgnoreHPUI = false;

    /// <summary>
    /// Lookup lists for CheckBuffDataInDungeon, picked by the numbers 1 and 2 in
    /// CheckBuffDataBuffType and CheckBuffDurationType.
    /// </summary>
    private List<string> BUFFDATA_CHECKBUFFTYPE_1 = new List<string>(){"regen","anti_status"};
    private List<string> BUFFDATA_CHECKBUFFTYPE_2 = new List<string>(){"atk_up","def_up"};
    private List<string> BUFFDATA_CHECKDURATIONTYPE_1 = new List<string>(){"battle_time","once"};
    private List<string> BUFFDATA_CHECKDURATIONTYPE_2 = new List<string>(){"always","battle"};

    //Mysterious Egg
    private Animator ME_Animator;
    private GameObject ME_Blackfade,ME_Floor,ME_Frame,ME_Particle;
    private UISprite ME_Event_Sprite;
    private UILabel ME_Header_Label;

    //Fallen Angel
    private GameObject FA_Blackfade,FA_Bad,FA_Good;
    private UISprite FA_Sprite;

    //Moving Indicator
    private GameObject Moving_Indicator,Move_Num_Shadow;
    private UISprite MOVE_LEFT_SPRITE;    

    //Effect Walk Glow
    private GameObject Effect_Walk_Glow;
    /// <summary>
    /// Seconds spent idle since the last step. Update adds to it and Moving resets it to 0.
    /// </summary>
    private float Effect_Walk_Delay;

    //Event Notification Panel
    private GameObject Event_Noification_Panel;
    /// <summary>
    /// Notification groups under Event_Noification_Panel. Each popup switches on one group, and
    /// SetEventNotificationPanel switches all of them off when it ends.
    /// </summary>
    private GameObject Group_HP_MP,Group_Move_Speed,Group_Abnormal_Status,Group_Element,Group_Crystal;
    private GameObject Group_BaseStat,Group_Critical;
    /// <summary>
    /// Five digit slots of the HP/MP popup, with DIGIT_1 the leftmost. Popups fill them
    /// right-aligned and hide the unused leading slots with alpha 0.
    /// </summary>
    private UISprite HP_MP_SIGN,HP_MP_ATTRIBUTE,HP_MP_DIGIT_1,HP_MP_DIGIT_2,HP_MP_DIGIT_3,HP_MP_DIGIT_4,HP_MP_DIGIT_5,HP_MP_MAX;
    private UISprite MOVE_ARROW,MOVE_TEXT;
    private UISprite ABNORMAL_STATUS,ABNORMAL_AFFIX,ABNORMAL_DIGIT_1;
    private UISprite ABNORMAL_DIGIT_2,ABNORMAL_DIGIT_3,ABNORMAL_PERCENT;
    private UISprite ELE_ARROW_UP,ELE_ARROW_DOWN,ELE_AFFIX,ELE_ELEMENT;
    private UISprite ELE_DIGIT_1,ELE_DIGIT_2,ELE_DIGIT_3,ELE_PERCENT;
    private UISprite CRY_ARROW_UP,CRY_ARROW_DOWN,CRY_AFFIX_TOP,CRY_AFFIX_BOT,CRY_CRYSTAL;
    private UISprite CRY_DIGIT_1,CRY_DIGIT_2;
    private UISprite BASE_ARROW_UP,BASE_ARROW_DOWN,BASE_AFFIX;
    private UISprite BASE_DIGIT_1,BASE_DIGIT_2,BASE_PERCENT;
    private UISprite CRIT_ARROW_UP,CRIT_ARROW_DOWN,CRIT_CRITICAL,CRIT_AFFIX;
    private UISprite CRIT_DIGIT_1,CRIT_DIGIT_2;

    //Halt Sign
    private GameObject Halt_Sign;

    //BuffIcon
    private List<UISprite> _buffIconList;
    /// <summary>
    /// Parent of the buff icon grid. Start finds it as the sibling BuffIcon under the HP bar's
    /// parent.
    /// </summary>
    private Transform buffIconParent;

    //Analytic Game Event
    private Game_Analytic_Manager Analytic_Controller;

    //Audio
    public Game_Sound_Manager SoundManager;
    private Game_Music_Manager MusicManager;

    /// <summary>
    /// Resolves every collaborator with GameObject.Find and GetComponent. A missing object or path
    /// makes a later line throw, so renaming scene objects means changing these paths. The order
    /// matters only where characterManager must be found before its first use.
    /// </summary>
    void Start()
    {
        dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
        battle_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<BattleSystem_Service>();
        characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        statusEffectManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<StatusEffectManager>();
        atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_Dungeon_Controller>();
        atlas_item_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>();
        Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
        autoController = GameObject.Find("Game_System_Manager").GetComponent<AutoPlayController>();
        dungeonRoot = GameObject.Find("DungeonRoot");
        setting_dungeon = GameObject.Find("DungeonSetting").GetComponent<Setting_Dungeon>();
        currentCamera = GameObject.Find("Camera").GetComponent<Camera>();
        shadow = transform.parent.Find("Shadow").gameObject;
        playerSprite = GetComponent <UISprite>();
        shadowSprite = shadow.GetComponent <UISprite>();
        SpriteAnimationController = GetComponent<Animator>();
        bg_controller = GameObject.Find("UI/Camera/MainCamAnchor/BG_Panel/DungeonBackground").GetComponent<BG_Color>();
        transition_panel = GameObject.Find("Transition_fade_Panel");
        name_popup_detail = GameObject.Find("Stage_Detail_Panel").GetComponent<Dungeon_Popup_Detail_controller>();
        lootsUIController = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/Loot_Popup_Panel").GetComponent<Loots_UI_Controller>();
        learnSkillUIController = GameObject.Find("UI/Camera/MainCamAnchor/Pause_Panel/ComboList").GetComponent<LearnSkillUIController>();
        UI_Leftside = GameObject.Find("UI_Panel/LeftSide_UI_Panel");
        UI_Rightside = GameObject.Find("UI_Panel/RightSide_UI_Panel");
        Moving_Indicator = GameObject.Find("UI_Panel/Moving_Indicator");
        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
        MusicManager = GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();

        //Prepare Status
        zoomSize = 1.0f;
        isStop = true;
        moveTurn = 0;
        // Stats with equipment are computed locally only in client mode, meaning GAME_MODE
        // "CLIENT" or unset. In SERVER mode they are left as they are.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            characterManager.CalculateStatusWithEquipment();
        }
        
        // Only the Dungeon scene builds the board. The build and Prepare_Player_Setting start in
        // the same frame, and the second waits for the callback to fill currentDungeon.
        if (GameSceneUtility.GetCurrentSceneName() == "Dungeon")
        {
            //Prepare setting
            StartCoroutine(setting_dungeon.Create_Dungeon(characterManager.GetCurrentPlayerCharacter()._currentStage,characterManager.GetCurrentPlayerCharacter()._currentSubStage, (x) =>
                currentDungeon = x));
            StartCoroutine(Prepare_Player_Setting());

            Move_Num_Shadow = GameObject.Find("UI_Panel/Moving_Indicator/Shadow");
            MOVE_LEFT_SPRITE = GameObject.Find("UI_Panel/Moving_Indicator/MOVE_LEFT").GetComponent<UISprite>();
        }

        //Mysterious Egg
        ME_Animator = GameObject.Find("MainCamAnchor/Mysterious_Eggs/Main_Controller").GetComponent<Animator>();
        ME_Blackfade = GameObject.Find("MainCamAnchor/Mysterious_Eggs/Black_Cover");
        ME_Floor = GameObject.Find("MainCamAnchor/Special_Event_Panel/Floor");
        ME_Frame = GameObject.Find("MainCamAnchor/Special_Event_Panel/Frame");
        ME_Event_Sprite = GameObject.Find("MainCamAnchor/Special_Event_Panel/Floor/Event").GetComponent<UISprite>();
        ME_Header_Label = GameObject.Find("MainCamAnchor/Special_Event_Panel/Frame/Header").GetComponent<UILabel>();
        // The black covers start hidden. The egg and shrine sequences switch them on when they
        // run.
        ME_Blackfade.SetActive(false);

        //Fallen Angel
        FA_Sprite = GameObject.Find("MainCamAnchor/Fallen_Angel/Sprite").GetComponent<UISprite>();
        FA_Blackfade = GameObject.Find("MainCamAnchor/Fallen_Angel/Black_Cover");
        FA_Bad = GameObject.Find("MainCamAnchor/Special_Event_Panel/Fallen_Angel_Bad");
        FA_Good = GameObject.Find("MainCamAnchor/Special_Event_Panel/Fallen_Angel_Good");
        FA_Blackfade.SetActive(false);

        //Effect Walk Glow
        Effect_Walk_Glow = UI_Rightside.transform.Find("GO_Button/GO/Effect_Walk_Glow").gameObject;
        Effect_Walk_Glow.SetActive(false);

        //Event Notification Panel
        Event_Noification_Panel = GameObject.Find("UI/Event_Notification_Panel");
        
        //Halt Sign
        Halt_Sign = GameObject.Find("MainCamAnchor/UI_Panel/HALT_SIGN");

        //Set Event Notification Group
        Group_HP_MP = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group");
        Group_Move_Speed = GameObject.Find("UI/Event_Notification_Panel/Move_Speed_Group");
        Group_Abnormal_Status = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group");
        Group_Element = GameObject.Find("UI/Event_Notification_Panel/Element_Group");
        Group_Crystal = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group");
        Group_BaseStat = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group");
        Group_Critical = GameObject.Find("UI/Event_Notification_Panel/Critical_Group");

        //Set Event Notification Group's Child
        HP_MP_SIGN = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/SIGN").GetComponent<UISprite>();
        HP_MP_ATTRIBUTE = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/ATTRIBUTE").GetComponent<UISprite>();
        HP_MP_DIGIT_1 = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/DIGIT_1").GetComponent<UISprite>();
        HP_MP_DIGIT_2 = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/DIGIT_2").GetComponent<UISprite>();
        HP_MP_DIGIT_3 = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/DIGIT_3").GetComponent<UISprite>();
        HP_MP_DIGIT_4 = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/DIGIT_4").GetComponent<UISprite>();
        HP_MP_DIGIT_5 = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/DIGIT_5").GetComponent<UISprite>();
        HP_MP_MAX = GameObject.Find("UI/Event_Notification_Panel/HP_MP_Group/MAX").GetComponent<UISprite>();
        MOVE_ARROW = GameObject.Find("UI/Event_Notification_Panel/Move_Speed_Group/ARROW").GetComponent<UISprite>();
        MOVE_TEXT = GameObject.Find("UI/Event_Notification_Panel/Move_Speed_Group/TEXT").GetComponent<UISprite>();
        ABNORMAL_STATUS = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group/STATUS").GetComponent<UISprite>();
        ABNORMAL_AFFIX = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group/AFFIX").GetComponent<UISprite>();
        ABNORMAL_DIGIT_1 = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group/DIGIT_1").GetComponent<UISprite>();
        ABNORMAL_DIGIT_2 = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group/DIGIT_2").GetComponent<UISprite>();
        ABNORMAL_DIGIT_3 = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group/DIGIT_3").GetComponent<UISprite>();
        ABNORMAL_PERCENT = GameObject.Find("UI/Event_Notification_Panel/Abnormal_Status_Group/Percent").GetComponent<UISprite>();
        ELE_ARROW_UP = GameObject.Find("UI/Event_Notification_Panel/Element_Group/ARROW_UP").GetComponent<UISprite>();
        ELE_ARROW_DOWN = GameObject.Find("UI/Event_Notification_Panel/Element_Group/ARROW_DOWN").GetComponent<UISprite>();
        ELE_AFFIX = GameObject.Find("UI/Event_Notification_Panel/Element_Group/AFFIX").GetComponent<UISprite>();
        ELE_ELEMENT = GameObject.Find("UI/Event_Notification_Panel/Element_Group/ELEMENT").GetComponent<UISprite>();
        ELE_DIGIT_1 = GameObject.Find("UI/Event_Notification_Panel/Element_Group/DIGIT_1").GetComponent<UISprite>();
        ELE_DIGIT_2 = GameObject.Find("UI/Event_Notification_Panel/Element_Group/DIGIT_2").GetComponent<UISprite>();
        ELE_DIGIT_3 = GameObject.Find("UI/Event_Notification_Panel/Element_Group/DIGIT_3").GetComponent<UISprite>();
        ELE_PERCENT = GameObject.Find("UI/Event_Notification_Panel/Element_Group/Percent").GetComponent<UISprite>();
        CRY_ARROW_UP = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/ARROW_UP").GetComponent<UISprite>();
        CRY_ARROW_DOWN = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/ARROW_DOWN").GetComponent<UISprite>();
        CRY_AFFIX_TOP = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/AFFIX_Bot").GetComponent<UISprite>();
        CRY_AFFIX_BOT = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/AFFIX_Top").GetComponent<UISprite>();
        CRY_CRYSTAL = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/CRYSTAL").GetComponent<UISprite>();
        CRY_DIGIT_1 = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/DIGIT_1").GetComponent<UISprite>();
        CRY_DIGIT_2 = GameObject.Find("UI/Event_Notification_Panel/Crystal_Group/DIGIT_2").GetComponent<UISprite>();
        BASE_ARROW_UP = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group/ARROW_UP").GetComponent<UISprite>();
        BASE_ARROW_DOWN = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group/ARROW_DOWN").GetComponent<UISprite>();
        BASE_AFFIX = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group/AFFIX").GetComponent<UISprite>();
        BASE_DIGIT_1 = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group/DIGIT_1").GetComponent<UISprite>();
        BASE_DIGIT_2 = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group/DIGIT_2").GetComponent<UISprite>();
        BASE_PERCENT = GameObject.Find("UI/Event_Notification_Panel/Base_Stat_Group/Percent").GetComponent<UISprite>();
        CRIT_ARROW_UP = GameObject.Find("UI/Event_Notification_Panel/Critical_Group/ARROW_UP").GetComponent<UISprite>();
        CRIT_ARROW_DOWN = GameObject.Find("UI/Event_Notification_Panel/Critical_Group/ARROW_DOWN").GetComponent<UISprite>();
        CRIT_CRITICAL = GameObject.Find("UI/Event_Notification_Panel/Critical_Group/CRITICAL").GetComponent<UISprite>();
        CRIT_AFFIX = GameObject.Find("UI/Event_Notification_Panel/Critical_Group/AFFIX").GetComponent<UISprite>();
        CRIT_DIGIT_1 = GameObject.Find("UI/Event_Notification_Panel/Critical_Group/DIGIT_1").GetComponent<UISprite>();
        CRIT_DIGIT_2 = GameObject.Find("UI/Event_Notification_Panel/Critical_Group/DIGIT_2").GetComponent<UISprite>();

        //Setting Active Event Notification Group
        Group_HP_MP.SetActive(false);
        Group_Move_Speed.SetActive(false);
        Group_Abnormal_Status.SetActive(false);
        Group_Element.SetActive(false);
        Group_Crystal.SetActive(false);
        Group_BaseStat.SetActive(false);
        Group_Critical.SetActive(false);

        // Five digits each for current and max HP, which sets the length the lookup loop below
        // relies on.
        UI_CurrentHP = new Hitpoint_UI[5];
        UI_MaxHP = new Hitpoint_UI[5];

        //Set HP_MP_Bar
        for (int i = 0;i < UI_CurrentHP.Length;i++)
        {
            UI_CurrentHP[i] = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Player_Stat_Panel/Cur_Digit_"+i).GetComponent<Hitpoint_UI>();
            UI_MaxHP[i] = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Player_Stat_Panel/Max_Digit_"+i).GetComponent<Hitpoint_UI>();
        }
        UI_BarHP = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Player_Stat_Panel/HP_Bar").GetComponent<Hitpoint_UI>();
        UI_BarMP = GameObject.Find("UI/Camera/MainCamAnchor/UI_Panel/LeftSide_UI_Panel/Player_Stat_Panel/Shield_Panel").GetComponent<Mana_Guage>();
    
        buffIconParent = UI_BarHP.transform.parent.Find("BuffIcon");
        _buffIconList = new List<UISprite>();

        name_popup_detail.Dungeon_Header_Setup(characterManager.GetCurrentPlayerCharacter()._currentDungeon,characterManager.GetCurrentPlayerCharacter()._currentStage,characterManager.GetCurrentPlayerCharacter()._currentSubStage);
    }

    //for Effect_walk_glow
    void Update()
    {
        // Counts idle time only while standing still with no glow shown. After 5 seconds (about
        // 300 frames at 60 fps) it shows the walk glow once. Moving clears isEffectGlowing and the
        // delay, so the count starts again after each step.
        if(!isMoving && !isEffectGlowing)
        {
            if(Effect_Walk_Delay < 5)
            {
                Effect_Walk_Delay += Time.deltaTime;
            }
            else
            {
                isEffectGlowing = true;
                
                Effect_Walk_Glow.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Order is significant. The board must exist before the background is set, and Figure_Setting
    /// starts PlayerLayerSetting, which reads currentEventFloor only after a 0.01 s wait; by then
    /// Player_Setting has assigned it in this same frame. CheckBuffDataInDungeon needs the buff
    /// list that Player_Setting assigns, so it must come after it.
    /// </summary>
    IEnumerator Prepare_Player_Setting()
    {
        yield return new WaitUntil(()=>currentDungeon != null);
        yield return StartCoroutine(bg_controller.Set_BGDungeon());
        // Registers this component with the dungeon service before any event can fire.
        dungeon_service.SetPlayerInDungeon(this);
        Figure_Setting();
        Player_Setting();
        Music_Setting();
        CheckBuffDataInDungeon();

        // The right-side black fade is removed and the glow shown only once the background has
        // finished loading.
        yield return new WaitUntil(()=>bg_controller.isFinishLoadBG);

        TweenAlpha.Begin(UI_Rightside.transform.Find("BlackFade").gameObject,0.5f,0f);
        
        Effect_Walk_Glow.SetActive(true);
    }

    /// <summary>
    /// Picks the dungeon track from the current dungeon id, and restarts playback only when the
    /// clip playing has a different name, so the track already playing is left alone. Ids starting
    /// with "4" and any unmatched id both get the daily track. An empty id reaches the Substring
    /// call and throws.
    /// </summary>
    private void Music_Setting()
    {
        string currentDungeon = characterManager.GetCurrentPlayerCharacter()._currentDungeon;
        MusicManager.Music_Source01.loop = true;

        if(currentDungeon == "101")
        {
            if(MusicManager.Music_Source01.clip.name != "Dun_CH01")
            {
                StartCoroutine(MusicManager.VolumeTo_Source01(0f,1f,0f));
                StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DUNGEON01,0f));
            }
        }
        else if(currentDungeon == "102")
        {
            if(MusicManager.Music_Source01.clip.name != "02_forest_dungeon")
            {
                StartCoroutine(MusicManager.VolumeTo_Source01(0f,1f,0f));
                StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DUNGEON,0f));
            }
        }
        else if(currentDungeon == "103" || currentDungeon == "214")
        {
            if(MusicManager.Music_Source01.clip.name != "Dun_CH03")
            {
                StartCoroutine(MusicManager.VolumeTo_Source01(0f,1f,0f));
                StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DUNGEON03,0f));
            }            
        }
        else if(currentDungeon == "104")
        {
            if(MusicManager.Music_Source01.clip.name != "Dun_CH04")
            {
                StartCoroutine(MusicManager.VolumeTo_Source01(0f,1f,0f));
                StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DUNGEON04,0f));
            }
        }
        else if(currentDungeon.Substring(0,1) == "4")
        {
            if(MusicManager.Music_Source01.clip.name != "Dun_Daily")
            {
                StartCoroutine(MusicManager.VolumeTo_Source01(0f,1f,0f));
                StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DUNGEON_DAILY,0f));
            }
        }
        else
        {
            if(MusicManager.Music_Source01.clip.name != "Dun_Daily")
            {
                StartCoroutine(MusicManager.VolumeTo_Source01(0f,1f,0f));
                StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DUNGEON_DAILY,0f));
            }
        }
    }

    /// <summary>
    /// Decides between resuming and starting fresh. A saved floor other than Walkway(0,0), with
    /// isClear false, means resume: the move turn and floor are restored and the player is warped
    /// there without animation. Otherwise the move turn is zeroed, the player is placed at
    /// Walkway(0,0) and the tutorial may start. In both paths the method ends by parenting the
    /// player to the board, refreshing the HP UI, applying a fixed zoom of 1.2 and taking the buff
    /// list.
    /// </summary>
    public void Player_Setting() 
    {
        if(PlayerPrefs.GetString("Current_Floor") != "Walkway(0,0)" && !isClear)
        {
            moveTurn = PlayerPrefs.GetInt("MoveTurn");           
            currentEventFloor = GameObject.Find(PlayerPrefs.GetString("Current_Floor")).GetComponent<Dungeon_FloorAndEvent>();
            ChangeCurrentEventFloor(false);
            MoveByWarp(currentEventFloor.transform.position,false);

            string state = PlayerPrefs.GetString("Current_State");
            // A saved state other than walk, done_battle, done_minigame or empty means an event
            // was left unfinished. The state is cleared first so a second reload does not start it
            // again, and then the floor's event is run again.
            if(state != "walk" && state != "done_battle" && state != "done_minigame" && state != string.Empty)
            {
                PlayerPrefs.SetString("Current_State",string.Empty);
                SelectEvent();
            }
            else if(state != string.Empty)
            {
                if(currentEventFloor.eventType == "crossroad")
                {
                    remainMove = PlayerPrefs.GetInt("RemainMove");
                    SelectEvent();
                }
            }
            // The resume path gives the auto player a delay of 2.0 and the fresh path a delay of
            // 1.0.
            autoController.SetComponent(this,2.0f);
        }
        else
        {
            PlayerPrefs.SetInt("MoveTurn",0);
            moveTurn = 0;

            currentEventFloor = GameObject.Find("Walkway(0,0)").GetComponent<Dungeon_FloorAndEvent>();
            ChangeCurrentEventFloor(false);
            MoveByWarp(currentEventFloor.transform.position,false);
            SET_FloorPosition();

            TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
            // StartTutorial runs only when no tutorial is active. The check is repeated after it,
            // so the stage name popup appears only if the tutorial is still inactive after that
            // call.
            if(!tutorialController.isActiveTutorial)
            {
                tutorialController.StartTutorial();
            }
            if(!tutorialController.isActiveTutorial)
            {
                name_popup_detail.Init_Label_setup(characterManager.GetCurrentPlayerCharacter()._currentDungeon,characterManager.GetCurrentPlayerCharacter()._currentStage,characterManager.GetCurrentPlayerCharacter()._currentSubStage,1.6f);
            }
            autoController.SetComponent(this,1.0f);
        }

        // The player's parent is moved under the board's Land_Panel so it scales and moves with
        // the board.
        transform.parent.parent = currentDungeon.transform.Find("Anchor/Land_Panel");
        UpdateHPUI();
        lootsUIController.updateCollectedItem();

        allEventDmg = 0;
        isStop = false;
        zoomSize = 1.2f;
        // The fixed zoom is applied with isUpdateValue false; zoomSize was set to the same 1.2
        // just before, so both stay in step.
        ZoomDungeon(true,1.2f,false);
        _buffDataList = characterManager.GetCurrentPlayerCharacter()._buffDataList;
    }

    private void Figure_Setting()
    {
        if(atlas_controller == null)
        {
            atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_Dungeon_Controller>();
        }
        // Gender and job are title-cased with the current culture to form the atlas lookup keys,
        // for example "warrior" becomes "Warrior".
        string figure_gender = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(characterManager.GetCurrentPlayerCharacter()._gender);
        string figure_job = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(characterManager.GetCurrentPlayerCharacter()._job);
        playerSprite.atlas = atlas_controller.SelectPlayerFigure(figure_job,figure_gender);
        playerSprite.spriteName = "Figure_Back";
        // Depth is set a moment later by PlayerLayerSetting. See Prepare_Player_Setting for why
        // that delay is enough.
        StartCoroutine(PlayerLayerSetting(0.01f));
    }

    /// <summary>
    /// Runs one step and then chains to the next. Example: with remainMove 3 and open pass floors,
    /// each run moves one floor and lowers the count to 2, 1 and then 0. Every step but the last
    /// starts a new Moving. On the last, moveTurn goes up, the counter hides and SelectEvent runs
    /// the floor's event whatever its condition.
    /// </summary>
    public IEnumerator Moving()
    {
        allEventDmg = 0;
        if(CanMove())
        {
            // The counter is lowered before it is shown, so the digit tells the steps left after
            // this one. Digit_2 appears while walking the first of three steps.
            remainMove--;

            iTween.ScaleTo(Moving_Indicator,new Vector3(1,1,1),0.1f);
            iTween.ScaleTo(Move_Num_Shadow,iTween.Hash(
                "scale",new Vector3(1,1,1),
                "time",0.2f,
                "easetype",iTween.EaseType.easeOutBack
            ));

            // The alpha is reset to 0 and then faded to 1 so the pop replays on every step, even
            // when the digit was already visible.
            TweenAlpha.Begin(MOVE_LEFT_SPRITE.gameObject,0f,0f);
            TweenAlpha.Begin(MOVE_LEFT_SPRITE.gameObject,0.15f,1f);            
            MOVE_LEFT_SPRITE.spriteName = "Digit_"+ remainMove;
            iTween.ScaleFrom(MOVE_LEFT_SPRITE.gameObject,iTween.Hash(
                "scale",new Vector3(4,4,1),
                "time",0.25f,
                "easetype",iTween.EaseType.easeInQuint
            ));

            // A slow from sticky glue lasts until the next step begins.
            isSlow = false;

            isMoving = true;
            isEffectGlowing = false;
            Effect_Walk_Glow.SetActive(false);
            Effect_Walk_Delay = 0f;
            // Moves currentEventFloor to the chosen exit and marks it passed, so the walk below
            // targets the new floor.
            ChangeCurrentEventFloor(true);
            MoveByWalking(currentEventFloor.transform.position);
            // The wait is roughly as long as the walk tweens in MoveByWalking, the last of which
            // ends at 0.58 + 0.15 s.
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            // A floor with no exit ends the roll. The counter is hidden and camera drag allowed
            // again, and because remainMove is now 0 the block below also runs, adding one to
            // moveTurn.
            remainMove = 0;
            iTween.ScaleTo(Move_Num_Shadow,iTween.Hash(
                "scale",new Vector3(0,0,0),
                "time",0.2f,
                "easetype",iTween.EaseType.easeInBack
            ));
            TweenAlpha.Begin(MOVE_LEFT_SPRITE.gameObject,0.2f,0f);
            bg_controller.AllowDragCam();
        }
        
        if(remainMove == 0)
        {            
            moveTurn++;
            iTween.ScaleTo(Move_Num_Shadow,iTween.Hash(
                "scale",new Vector3(0,0,0),
                "time",0.2f,
                "easetype",iTween.EaseType.easeInBack
            ));
            TweenAlpha.Begin(MOVE_LEFT_SPRITE.gameObject,0.2f,0f);
            yield return new WaitForSeconds(0.1f);
            bg_controller.AllowDragCam();
        }

        // A stop floor plays the halt sign and waits until HaltAnimation clears isHalt, about 0.7
        // s, before the event is dispatched.
        if(currentEventFloor.eventCondition == "stop")
        {
            isHalt = true;
            iTween.ScaleTo(Move_Num_Shadow,iTween.Hash(
                "scale",new Vector3(0,0,0),
                "time",0.2f,
                "easetype",iTween.EaseType.easeInBack
            ));
            TweenAlpha.Begin(MOVE_LEFT_SPRITE.gameObject,0.2f,0f);
            StartCoroutine(HaltAnimation());
            yield return new WaitUntil(()=>!isHalt);
        }

        // A hidden mystery floor is revealed only when the walk ends on it. Passing over it
        // mid-roll reveals nothing.
        if(currentEventFloor.eventHide == "mystery" && remainMove == 0)
        {        
            isPlayingMysteryEgg = true;
            StartCoroutine("MysteriousEgg_Animation");
            yield return new WaitUntil(()=>!isPlayingMysteryEgg);
        }

        SelectEvent();

        // The next step runs only when steps remain and no event holds control. Each run starts a
        // fresh coroutine and then returns, so no step waits on the one before it.
        if(remainMove > 0 && !isEvent && !isStop)
        {
            StartCoroutine(Moving());
        }
        else if(isMoving && !isEvent)
        {            
            isMoving = false;
            
            CheckBuffData();
            iTween.ScaleTo(Moving_Indicator,new Vector3(1,0,1),0.1f);
            FadeInUI();
        }
    }

    /// <summary>
    /// Drops the sign from 3x to 1x, shakes it, fades it out and then parks it out of view at
    /// (1000,1000,1). It clears isHalt last, which releases the waiting Moving.
    /// </summary>
    IEnumerator HaltAnimation()
    {
        SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.HALT);

        Halt_Sign.transform.localPosition = new Vector3(0,110,0);
        Halt_Sign.transform.localScale = new Vector3(3,3,1);
        TweenAlpha.Begin(Halt_Sign,0.25f,1f);
        iTween.ScaleTo(Halt_Sign,iTween.Hash(
            "scale",new Vector3(1,1,1),
            "time",0.2f,
            "easetype",iTween.EaseType.easeInQuint
        ));
        yield return new WaitForSeconds(0.2f);
        iTween.ShakePosition(Halt_Sign,iTween.Hash(
            "amount",new Vector3(0.05f,0.05f,0.0f),
            "time",0.15f,
            "delay",0.2f
        ));
        yield return new WaitForSeconds(0.3f);
        TweenAlpha.Begin(Halt_Sign,0.2f,0f);
        yield return new WaitForSeconds(0.2f);
        Halt_Sign.transform.position = new Vector3(1000,1000,1);
        isHalt = false;
        bg_controller.AllowDragCam();
    }

    /// <summary>
    /// Started by name in Moving, because StopCoroutine with a string can stop only coroutines
    /// started with that same string. This lets Stop_MysteriousEgg_Animation end it at any point.
    /// </summary>
    private IEnumerator MysteriousEgg_Animation()
    {        
        ME_Animator.Play("ME_Main_Controller");

        if(currentEventFloor.eventType == "treasure_chest")
        {
            // Chest floors build their sprite name from value1. Other events use the event type
            // itself as the sprite name.
            ME_Event_Sprite.spriteName = "Item_chest_"+currentEventFloor.value1;
        }
        else
        {
            ME_Event_Sprite.spriteName = ""+currentEventFloor.eventType;
        }

        // The header key is "label_en_" plus the lower-cased event type without underscores, so
        // "toxic_swamp" becomes "label_en_toxicswamp". The next line swaps the key for its
        // localized text.
        ME_Header_Label.text = "label_en_"+currentEventFloor.eventType.ToLower().Replace("_","");
        ME_Header_Label.text = Localization.Get(""+ME_Header_Label.text);

        SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.EVENT_MYSTERIOUSEGG);

        ME_Blackfade.SetActive(true);
        TweenAlpha.Begin(ME_Blackfade,0.2f,0.75f);

        yield return new WaitForSeconds(0.75f);        

        // The crack particle is parented to the egg panel and destroyed in
        // Stop_MysteriousEgg_Animation, so it does not outlive the reveal.
        ME_Particle = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Egg_crack",typeof(GameObject)));
        ME_Particle.transform.parent = GameObject.Find("Camera/MainCamAnchor/Mysterious_Eggs").transform;
        ME_Particle.transform.localPosition = new Vector3(0,0,0);

        TweenAlpha.Begin(ME_Floor,0.4f,1f);
        iTween.MoveTo(ME_Floor,iTween.Hash(
            "y",100,
            "easetype",iTween.EaseType.easeOutQuad,
            "time",0.5f,
            "islocal",true
        ));
        iTween.ScaleTo(ME_Floor,iTween.Hash("scale",new Vector3(1.3f,1.3f,1.0f),"easetype",iTween.EaseType.easeOutQuad,"time",0.5f));

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(ME_Frame,0.3f,1f);
        iTween.MoveTo(ME_Frame,iTween.Hash(
            "y",-120,
            "easetype",iTween.EaseType.easeOutQuint,
            "time",0.5f,
            "islocal",true
        ));

        yield return new WaitForSeconds(2f);

        Stop_MysteriousEgg_Animation();
    }

    /// <summary>
    /// Brings the floor sprite back to its real event type, fades and resets the floor and frame
    /// panels to their starting transforms, and destroys the particle. It clears
    /// isPlayingMysteryEgg last, so Moving goes on only after everything is reset.
    /// </summary>
    public void Stop_MysteriousEgg_Animation()
    {        
        StopCoroutine("MysteriousEgg_Animation");

        currentEventFloor.SetSpriteWithEventType(currentEventFloor.eventType);
        currentEventFloor.RemoveSpriteAnimation();

        TweenAlpha.Begin(ME_Blackfade,0.2f,0f);

        ME_Animator.Play("Hide");

        ME_Floor.transform.localScale = new Vector3(0.8f,0.8f,1f);
        TweenAlpha.Begin(ME_Floor,0,0);
        ME_Floor.transform.localPosition = new Vector3(0,0,0);

        TweenAlpha.Begin(ME_Frame,0,0);
        ME_Frame.transform.localPosition = new Vector3(0,-140,0);

        Destroy(ME_Particle);
        
        isPlayingMysteryEgg = false;
    }

    /// <summary>
    /// Builds one hop from timed tweens. The parent slides to the target in 0.4 s and dips 0.02
    /// times zoomSize at 0.42 s, then comes back up. The sprite rises 0.3 times zoomSize and falls.
    /// The shadow scales by 0.75 and then by 1.33, ending at about 0.9975 of its size. The camera
    /// follows, and the target floor dips. At zoom 1.2 the sprite rises 0.36.
    /// </summary>
    private void MoveByWalking(Vector3 newPosition)
    {        
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_MOVING);      

        // Depth is fixed 0.2 s into the hop, about halfway, against the floor being entered.
        StartCoroutine(PlayerLayerSetting(0.2f));
        iTween.MoveTo(transform.parent.gameObject,iTween.Hash("position",newPosition,"time",0.4f,"easetype",iTween.EaseType.easeInOutQuad));
        iTween.MoveBy(transform.parent.gameObject,iTween.Hash("y",-0.02f*zoomSize,"time",0.15f,"easetype",iTween.EaseType.easeOutQuad,"delay",0.42f));
        iTween.MoveBy(transform.parent.gameObject,iTween.Hash("y",0.02f*zoomSize,"time",0.15f,"easetype",iTween.EaseType.easeInQuad,"delay",0.58f));
        
        iTween.MoveBy(gameObject,iTween.Hash("y",0.3f*zoomSize,"time",0.2f,"easetype",iTween.EaseType.easeOutQuad));
        iTween.MoveBy(gameObject,iTween.Hash("y",-0.3f*zoomSize,"time",0.2f,"easetype",iTween.EaseType.easeInQuad,"delay",0.21f));
        
        iTween.ScaleBy(shadow,iTween.Hash("amount",new Vector3(0.75f,0.75f,0.75f),"time",0.2f,"easetype",iTween.EaseType.easeOutQuad));
        iTween.ScaleBy(shadow,iTween.Hash("amount",new Vector3(1.33f,1.33f,1.33f),"time",0.2f,"easetype",iTween.EaseType.easeInQuad,"delay",0.2f));

        iTween.MoveTo(currentCamera.gameObject,iTween.Hash("position",newPosition,"time",0.4f,"easetype",iTween.EaseType.easeInOutQuad));
        // The floor dip's onstart sends a jumpSmoke message to the player object as the dip
        // begins.
        iTween.MoveBy(currentEventFloor.gameObject,iTween.Hash("y",-0.02f*zoomSize,"time",0.15f,"easetype",iTween.EaseType.easeOutQuad,"delay",0.4f,"onstart","jumpSmoke","onstarttarget",gameObject));
        iTween.MoveBy(currentEventFloor.gameObject,iTween.Hash("y",0.02f*zoomSize,"time",0.15f,"easetype",iTween.EaseType.easeInQuad,"delay",0.55f));
        
    }

    /// <summary>
    /// Puts the player 3 depth units above its floor and the shadow 1 below the player. Switching
    /// each widget off and on makes the new depth take effect. After 0.3 s the local y is set back
    /// to 0, so any leftover hop offset does not build up across steps.
    /// </summary>
    IEnumerator PlayerLayerSetting(float delay)
    {
        yield return new WaitForSeconds(delay);
        playerSprite.depth = currentEventFloor.own_depth+3;
        shadowSprite.depth = playerSprite.depth-1;
        playerSprite.enabled = false;
        playerSprite.enabled = true;
        shadowSprite.enabled = false;
        shadowSprite.enabled = true;
        yield return new WaitForSeconds(0.3f);
        transform.localPosition = new Vector3(transform.localPosition.x,0,transform.localPosition.z);
    }

    /// <summary>
    /// Places the parent at once. The camera either snaps to the player or tweens there over 0.5 s
    /// with z forced to 0. Depth is fixed 0.1 s later.
    /// </summary>
    private void MoveByWarp(Vector3 newPosition,bool isTween)
    {
        transform.parent.position = newPosition;
        if(!isTween)
        {
            currentCamera.transform.position = transform.position;
        }
        else
        {
            iTween.MoveTo(currentCamera.gameObject,iTween.Hash("position",new Vector3(transform.position.x,transform.position.y,0),"time",0.5f,"easetype",iTween.EaseType.easeInOutQuad,"islocal",false));
        }
        StartCoroutine(PlayerLayerSetting(0.1f));
    }

    /// <summary>
    /// Reads the exit direction from the floor being left before switching, then finds the next
    /// floor by its GameObject name in nextFloor at indexNextFloor and resets the index to 0. The
    /// new or current floor is marked passed and the sprite turned. If the floor has no exits,
    /// nextDirection keeps its previous value.
    /// </summary>
    public void ChangeCurrentEventFloor(bool isChangeFloor)
    {
        if(currentEventFloor.nextDirection.Count > 0)
        {
            nextDirection = currentEventFloor.nextDirection[indexNextFloor];
        }

        if(isChangeFloor)
        {
            currentEventFloor = GameObject.Find(currentEventFloor.nextFloor[indexNextFloor]).GetComponent<Dungeon_FloorAndEvent>();
            indexNextFloor = 0;
        }
        
        currentEventFloor.PassThisEvent();        

        TurnDirection();
    }

    /// <summary>
    /// A floor with a null or empty exit list blocks movement. On a warp floor, locked exits are
    /// removed first and the list is checked again, so a warp whose exits are all locked also
    /// blocks. Other floor types are not pruned here.
    /// </summary>
    private bool CanMove()
    {
        bool isCanMove = true;
        if(currentEventFloor.nextDirection == null || currentEventFloor.nextDirection.Count == 0 )
        {
            isCanMove = false;
        }
        else if(currentEventFloor.eventType == "warp")
        {
            RemoveLockFloor();
            if(currentEventFloor.nextDirection.Count == 0)
                isCanMove = false;
        }
        return isCanMove;
    }

    /// <summary>
    /// Four facings come from two sprites combined with two animations: top uses back/L, bottom
    /// front/L, right front/R and left back/R. Any other value leaves the facing as it was.
    /// </summary>
    private void TurnDirection()
    {
        if(nextDirection == "top")
        {
            playerSprite.spriteName = "Figure_Back";
            SpriteAnimationController.Play("Character_Animation_L");
        }
        else if(nextDirection == "bottom")
        {
            playerSprite.spriteName = "Figure_Front";
            SpriteAnimationController.Play("Character_Animation_L");
        }
        else if(nextDirection == "right")
        {
            playerSprite.spriteName = "Figure_Front";
            SpriteAnimationController.Play("Character_Animation_R");
        }
        else if(nextDirection == "left")
        {
            playerSprite.spriteName = "Figure_Back";
            SpriteAnimationController.Play("Character_Animation_R");
        }
    }

    /// <summary>
    /// With isFix, size is an absolute scale, and the camera heads to the player position
    /// multiplied by size over the current scale. The scale is read before its tween moves it, so
    /// at scale 1, size 1.2 and player x 1, the camera heads to x 1.2. Without isFix, size is a
    /// change added to zoomSize and clamped to 0.5..2, and the camera stays put.
    /// </summary>
    public void ZoomDungeon(bool isFix,float size,bool isUpdateValue)
    {
        if(isFix)
        {
            iTween.ScaleTo(dungeonRoot,iTween.Hash("scale",new Vector3(size,size,1),"time",0.3f,"easetype",iTween.EaseType.easeInBack));
            if(isUpdateValue)
                zoomSize = size;
            iTween.MoveTo(currentCamera.gameObject,iTween.Hash(
                "position",transform.position * (size / dungeonRoot.transform.localScale.x),
                "time",0.3f,
                "easetype",iTween.EaseType.easeInBack
                )
            );
        }
        else if(zoomSize < 2 || size < 0)
            if(zoomSize > 0.5 || size > 0)
            {
                float newSize = zoomSize;
                newSize += size;
                if(newSize > 2)
                {
                    newSize = 2;
                }
                else if(newSize < 0.5)
                {
                    newSize = 0.5f;
                }
                iTween.ScaleTo(dungeonRoot,iTween.Hash("scale",new Vector3(newSize,newSize,1),"time",0.3f,"easetype",iTween.EaseType.easeInBack));
                if(isUpdateValue)
                    zoomSize = newSize;
            }
    }

    /// <summary>
    /// Dispatches only when the floor is not a pass floor or the walk has ended. A pass floor
    /// mid-walk only resets the branch index, which lets Moving keep stepping.
    /// </summary>
    private void SelectEvent()
    {        
        if(currentEventFloor.eventCondition != "pass" || remainMove == 0)
        {
            isEvent = true;            

            if(currentEventFloor.eventCondition == "stop")
            {    
                // A stop floor that cuts the roll short counts the turn here. Moving counts it
                // only when remainMove reaches 0 by stepping, so the turn is counted exactly once.
                if(remainMove > 0)
                {
                    moveTurn++;
                }
                remainMove = 0;
            }            
            
            // The remaining steps are saved so Player_Setting can restore them when reloading onto
            // a crossroad.
            PlayerPrefs.SetInt("RemainMove",remainMove);

            checkEvent = currentEventFloor.eventType;

            // In SERVER mode, every floor except a crossroad mid-walk is checked against the walk
            // result, which can move the player and override the event. A warp takes the final
            // block event, anything else the block event.
            if(PlayerPrefs.GetString("GAME_MODE") == "SERVER")
            {
                if(checkEvent != "crossroad" || remainMove == 0)
                {
                    CheckResultWithServerData();

                    if(isWarp)
                    {
                        if(dungeon_service.currentWalkResultData != null)
                        {
                            checkEvent = dungeon_service.currentWalkResultData.getFinalBlockEvent();
                        }
                    }
                    else if(dungeon_service.currentWalkResultData != null)
                    {
                        checkEvent = dungeon_service.currentWalkResultData.getBlockEvent();
                    }
                }
            }
            
            // Chest events are reported together with value1, so the analytics label includes the
            // chest's grade.
            if(checkEvent == "treasure_chest")
            {
                Analytic_Controller.DungeonEvent(PlayerPrefs.GetString("Current_Dungeon"),"treasure_chest "+currentEventFloor.value1);
            }
            else
            {
                Analytic_Controller.DungeonEvent(PlayerPrefs.GetString("Current_Dungeon"),checkEvent);
            }

            // Timed events run as coroutines. Crossroad, chest, minigame, door and dialog run as
            // plain calls that set up UI and return at once.
            if(checkEvent == "battle")
            {
                StartCoroutine(Battle_Event());
            }
            else if(checkEvent == "boss")
            {
                StartCoroutine(Boss_Event());
            }
            else if(checkEvent == "mini_boss")
            {
                StartCoroutine(Mini_Boss_Event());
            }
            else if(checkEvent == "regen_well")
            {
                StartCoroutine(Regen_Well_Event());
            }
            else if(checkEvent == "mana_shrine")
            {
                StartCoroutine(Mana_Shrine_Event());
            }
            else if(checkEvent == "spike")
            {
                StartCoroutine(Spike_Event());
            }
            else if(checkEvent == "toxic_swamp")
            {
                StartCoroutine(Toxic_Swamp_Event());
            }
            else if(checkEvent == "sticky_glue")
            {
                StartCoroutine(Sticky_Glue_Event());
            }
            else if(checkEvent == "warp")
            {
                StartCoroutine(Warp_Event(true));
            }
            else if(checkEvent == "crossroad")
            {
                Crossroad_Event();
            }
            else if(checkEvent == "treasure_chest")
            {
                Treasure_Chest_Event();
            }
            else if(checkEvent == "dialog")
            {
                Dialog_Event();
            }
            else if(checkEvent == "change_level")
            {
                StartCoroutine(Change_Dungeon_Level_Event());
            }
            else if(checkEvent == "shrine")
            {
                StartCoroutine(Shrine_Event());
            }
            else if(checkEvent == "mining_game")
            {
                Mini_Game_Mining_Event();
            }
            else if(currentEventFloor.eventType == "fishing_game")
            {
                Mini_Game_Fishing_Event();
            }
            else if(checkEvent == "condition_door")
            {
                Turn_Condition_Door_Event();
            }
            else
            {
                indexNextFloor = 0;
                FinishEvent();
            }
            // Saves the floor right after dispatch. Handlers that change scene or move the player
            // save again themselves.
            SET_FloorPosition();
        }
        else
        {
            indexNextFloor = 0;
        }
    }

    //----------------------Event_Type------------------------//

    public void FinishEvent()
    {
        isTrapResist = false;
        isEvent = false;

        lootsUIController.updateCollectedItem();
        bg_controller.AllowDragCam();
        iTween.ScaleTo(Moving_Indicator,new Vector3(1,0,1),0.1f);
        if(!isMoving)
        {
            CheckBuffData();
            UpdateHPUI();
        }
    }

    /// <summary>
    /// Ends the walk from inside an event handler and brings the UI back. Calling it before
    /// FinishEvent lets the poison tick run.
    /// </summary>
    public void FinishMoving()
    {
        isMoving = false;
        FadeInUI();
    }

    /// <summary>
    /// Saves the floor name, world position and move turn. Player_Setting reads "Current_Floor" and
    /// "MoveTurn" back when resuming.
    /// </summary>
    private void SET_FloorPosition()
    {
        PlayerPrefs.SetString("Current_Floor",currentEventFloor.gameObject.name);
        PlayerPrefs.SetFloat("OLDPOSX",currentEventFloor.transform.position.x);
        PlayerPrefs.SetFloat("OLDPOSY",currentEventFloor.transform.position.y);
        PlayerPrefs.SetFloat("OLDPOSZ",currentEventFloor.transform.position.z);
        PlayerPrefs.SetInt("MoveTurn",moveTurn);
    }

//----------------------ChangeScene & Fade------------------------//

    void ChangeSceneWithLoading(string sceneName)
    {
        GameSceneUtility.LoadSceneWithLoading(sceneName);
    }

    /// <summary>
    /// Fading in slides the panel from x -2000 to 0 so it covers the screen. Fading out mirrors it
    /// with x scale -1 and slides it on to x 2000, so it leaves in the same direction it came from.
    /// </summary>
    private void FadeTransition(bool isFadeIn)
    {
        if(isFadeIn)
        {
            transition_panel.transform.localPosition = new Vector3(-2000,0,-250);
            transition_panel.transform.localScale = new Vector3(1,1,1);
            TweenPosition.Begin(transition_panel,0.5f,new Vector3(0,0,-250));
        }
        else
        {
            transition_panel.transform.localScale = new Vector3(-1,1,1);
            TweenPosition.Begin(transition_panel,0.5f,new Vector3(2000,0,-250));
        }
    }

//----------------------Function------------------------//

    void LogEvent()
    {
        Debug.Log("Event Type = "+currentEventFloor.eventType + " Event Condition = "+currentEventFloor.eventCondition + " Event Hide = "+currentEventFloor.eventHide + " Value1 = "+currentEventFloor.value1 + " Value2 = "+currentEventFloor.value2);
    }

    /// <summary>
    /// Covers the screen and fades the music, then waits 0.8 s for the cover before saving the
    /// floor and logging analytics. In client mode it clears the battle type, which marks a normal
    /// battle, and loads the Battle scene. In SERVER mode it sends a battle start request instead.
    /// </summary>
    public IEnumerator Battle_Event()
    {
        FadeTransition(true);
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_BATTLE_TRANSITION);
        StartCoroutine(MusicManager.VolumeTo_Source01(1f,0f,0f));

        yield return new WaitForSeconds(0.8f);
        SET_FloorPosition();
        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Battle,PlayerPrefs.GetString("Current_Dungeon"));

        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            characterManager.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;
            ConvertBuffData();
            ChangeSceneWithLoading("Battle");
        }
        else
        {
            battle_service.sendStartBattle();
        }        
    }

    public IEnumerator Boss_Event()
    {
        // Stages whose id starts with "102070" play a story scene first until that stage is
        // cleared. The wait ends once CheckStoryFinish returns false. A stage id shorter than six
        // characters makes Substring throw.
        if(characterManager.GetCurrentPlayerCharacter()._currentStage.Substring(0,6) == "102070" && !characterManager.CheckClearStage(characterManager.GetCurrentPlayerCharacter()._currentStage))
        {
            yield return new WaitForSeconds(0.8f);
            StoryManager storyManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<StoryManager>();
            storyManager.CreateStoryObject("0207_middle");
            yield return new WaitUntil(()=>!storyManager.CheckStoryFinish());
        }

        FadeTransition(true);
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_BATTLE_TRANSITION);
        StartCoroutine(MusicManager.VolumeTo_Source01(1f,0f,0f));  
        
        yield return new WaitForSeconds(0.8f);        

        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Battle,PlayerPrefs.GetString("Current_Dungeon"));
        SET_FloorPosition();

        // Boss floors pass value1 on as the battle type. In SERVER mode the guildboss play mode
        // uses the guild boss request.
        characterManager.GetCurrentPlayerCharacter()._currentBattleType = currentEventFloor.value1;
        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {  
            ConvertBuffData();
            ChangeSceneWithLoading("Battle");
        }
        else
        {
            if(characterManager.GetCurrentPlayerCharacter()._currentPlayMode == "guildboss")
            {
                battle_service.sendGuildBossStartBattle();
            }
            else
            {
                battle_service.sendStartBattle();
            }
        }
    }

    /// <summary>
    /// Sets the battle type from value1 and loads the Battle scene directly whatever the GAME_MODE,
    /// without the music fade used by the other battle events.
    /// </summary>
    public IEnumerator Mini_Boss_Event()
    {
        FadeTransition(true);
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_BATTLE_TRANSITION);
        yield return new WaitForSeconds(0.8f);
        Analytic_Controller.ChangeScene(Game_Analytic_Manager.Scene.Battle,PlayerPrefs.GetString("Current_Dungeon"));
        SET_FloorPosition();

        characterManager.GetCurrentPlayerCharacter()._currentBattleType = currentEventFloor.value1;
        ConvertBuffData();
        ChangeSceneWithLoading("Battle");
    }


    /// <summary>
    /// Heals floor(max HP × value1 / 100); max HP 850 and value1 "30" give 255. SetHP applies it
    /// only in client mode and clamps the result to max HP. The popup shows the plus sign, HP and
    /// MAX with the digits hidden.
    /// </summary>
    public IEnumerator Regen_Well_Event()
    {
        // FinishMoving runs before FinishEvent below, so FinishEvent sees isMoving false and runs
        // a poison tick, and this flag hides that tick's popup. If there is no poison buff, the
        // flag stays set until a later tick.
        isIgnoreHPUI = true;
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_HEALING);
        int regenPoint = Mathf.FloorToInt(int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp) * (int.Parse(currentEventFloor.value1) / 100f));

        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
           SetHP(regenPoint);
        }

        Group_HP_MP.SetActive(true);
        HP_MP_SIGN.spriteName = "Digit_plus";
        HP_MP_ATTRIBUTE.spriteName = "Affix_HP";
        HP_MP_MAX.alpha = 1f;
        HP_MP_DIGIT_1.alpha = 0f;
        HP_MP_DIGIT_2.alpha = 0f;
        HP_MP_DIGIT_3.alpha = 0f;
        HP_MP_DIGIT_4.alpha = 0f;
        HP_MP_DIGIT_5.alpha = 0f;

        // Standard popup entry: scale 1.2, alpha set to 0 at once, placed 0.3 above the player,
        // faded in over 0.2 s and lifted by 0.1.
        Event_Noification_Panel.transform.localScale = new Vector3(1.2f,1.2f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0,0);
        Event_Noification_Panel.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+0.3f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0.2f,1f);
        
        iTween.MoveBy(Event_Noification_Panel,iTween.Hash(
            "y",0.1f,
            "time",0.3f,
            "easetype",iTween.EaseType.easeOutBack
        ));
        
        // The player flashes green for 0.15 s and then returns to white.
        TweenColor.Begin(gameObject,0.15f,new Color(0,1,0,1));
        yield return new WaitForSeconds(0.15f);
        TweenColor.Begin(gameObject,0.15f,new Color(1,1,1,1));

        FinishMoving();
        FinishEvent();

        // Holds for 0.6 s, then grows to 2x while fading out over 0.3 s. Afterwards the group is
        // hidden and the panel parked out of view at (-1000,1000,1).
        yield return new WaitForSeconds(0.6f);

        TweenAlpha.Begin(Event_Noification_Panel,0.3f,0f);
        iTween.ScaleTo(Event_Noification_Panel,new Vector3(2,2,1),0.3f);

        yield return new WaitForSeconds(0.3f);

        Group_HP_MP.SetActive(false);
        Event_Noification_Panel.transform.position = new Vector3(-1000,1000,1);
    }

    /// <summary>
    /// In client mode, value1 / 100 is added to the current mana. When the sum passes max MP it is
    /// clamped to max and the mana gauge field is set to "0".
    /// </summary>
    public IEnumerator Mana_Shrine_Event()
    {
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_HEALING);
        int currentManaPoint = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentManaPoint);
        currentManaPoint += int.Parse(currentEventFloor.value1) / 100;

        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if(currentManaPoint > int.Parse(characterManager.GetCurrentPlayerCharacter()._status._mp))
            {
                currentManaPoint = int.Parse(characterManager.GetCurrentPlayerCharacter()._status._mp);
                characterManager.GetCurrentPlayerCharacter()._currentManaGuage = "0";
            }
            characterManager.GetCurrentPlayerCharacter()._currentManaPoint = currentManaPoint.ToString();
        }

        Group_HP_MP.SetActive(true);
        HP_MP_SIGN.spriteName = "Digit_plus";
        HP_MP_ATTRIBUTE.spriteName = "Affix_MP";
        HP_MP_MAX.alpha = 0f;
        HP_MP_DIGIT_1.spriteName = "Digit_1g";
        HP_MP_DIGIT_1.alpha = 1f;
        HP_MP_DIGIT_2.spriteName = "Digit_0g";
        HP_MP_DIGIT_2.alpha = 1f;
        HP_MP_DIGIT_3.spriteName = "Digit_0g";
        HP_MP_DIGIT_3.alpha = 1f;
        HP_MP_DIGIT_4.alpha = 0f;
        HP_MP_DIGIT_5.alpha = 0f;        

        Event_Noification_Panel.transform.localScale = new Vector3(1.2f,1.2f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0,0);
        Event_Noification_Panel.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+0.3f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0.2f,1f);
        
        iTween.MoveBy(Event_Noification_Panel,iTween.Hash(
            "y",0.1f,
            "time",0.3f,
            "easetype",iTween.EaseType.easeOutBack
        ));
        
        TweenColor.Begin(gameObject,0.15f,new Color(0,1,0,1));
        yield return new WaitForSeconds(0.15f);
        TweenColor.Begin(gameObject,0.15f,new Color(1,1,1,1));

        FinishMoving();
        FinishEvent();

        yield return new WaitForSeconds(0.6f);

        TweenAlpha.Begin(Event_Noification_Panel,0.3f,0f);
        iTween.ScaleTo(Event_Noification_Panel,new Vector3(2,2,1),0.3f);

        yield return new WaitForSeconds(0.3f);

        Group_HP_MP.SetActive(false);
        Event_Noification_Panel.transform.position = new Vector3(-1000,1000,1);

    }

    /// <summary>
    /// Unless trap resist is on, deals floor(max HP × value1 / 100); max HP 1000 and value1 "15"
    /// give 150. The popup shows allEventDmg, the total for this step, not only this hit. Finishing
    /// and hiding the popup run either way.
    /// </summary>
    public IEnumerator Spike_Event()
    {
        if(!isTrapResist)
        {
            SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_SPIKE);
            int damagePoint = Mathf.FloorToInt(int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp) * (int.Parse(currentEventFloor.value1) / 100f));
            allEventDmg += damagePoint;

            if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
            {
                SetHP(damagePoint * -1);
            }
            
            GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapSpike_activate",typeof(GameObject)));
            
            // The effect's render queue is set just above the player's draw call so it draws over
            // the player.
            SetRenderQ(Trap_Effect,true);
            Trap_Effect.transform.position = gameObject.transform.position;

            iTween.ShakePosition(GameObject.Find("UI/Camera"),new Vector3(0.1f,0.1f,0f),0.1f);

            Group_HP_MP.SetActive(true);
            HP_MP_SIGN.spriteName = "Digit_minus";
            HP_MP_ATTRIBUTE.spriteName = "Affix_HP";
            HP_MP_MAX.alpha = 0f;
            HP_MP_DIGIT_1.alpha = 1f;
            HP_MP_DIGIT_2.alpha = 1f;
            HP_MP_DIGIT_3.alpha = 1f;
            HP_MP_DIGIT_4.alpha = 1f;
            HP_MP_DIGIT_5.alpha = 1f;

            // Fills the slots right-aligned by size. Totals under 10 use slot 3, under 100 slots
            // 2–3, under 1000 slots 2–4, under 10000 slots 2–5, and under 100000 all five. For
            // 150, slots 2–4 read 1, 5 and 0. At 100000 or more no branch matches and the digit
            // sprites keep their previous names.
            if(allEventDmg < 10)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.alpha = 0f;
                HP_MP_DIGIT_3.spriteName = "Digit_"+allEventDmg%10+"r";
                HP_MP_DIGIT_4.alpha = 0f;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(allEventDmg < 100)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(allEventDmg/10)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+allEventDmg%10+"r";
                HP_MP_DIGIT_4.alpha = 0f;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(allEventDmg < 1000)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(allEventDmg/100)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+(allEventDmg/10)%10+"r";
                HP_MP_DIGIT_4.spriteName = "Digit_"+allEventDmg%10+"r";
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(allEventDmg < 10000)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(allEventDmg/1000)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+(allEventDmg/100)%10+"r";
                HP_MP_DIGIT_4.spriteName = "Digit_"+(allEventDmg/10)%10+"r";
                HP_MP_DIGIT_5.spriteName = "Digit_"+allEventDmg%10+"r";
            }
            else if(allEventDmg < 100000)
            {
                HP_MP_DIGIT_1.spriteName = "Digit_"+(allEventDmg/10000)%10+"r";
                HP_MP_DIGIT_2.spriteName = "Digit_"+(allEventDmg/1000)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+(allEventDmg/100)%10+"r";
                HP_MP_DIGIT_4.spriteName = "Digit_"+(allEventDmg/10)%10+"r";
                HP_MP_DIGIT_5.spriteName = "Digit_"+allEventDmg%10+"r";
            }

            Event_Noification_Panel.transform.localScale = new Vector3(1.2f,1.2f,1);
            TweenAlpha.Begin(Event_Noification_Panel,0,0);
            Event_Noification_Panel.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+0.5f,1);
            TweenAlpha.Begin(Event_Noification_Panel,0.2f,1f);
            
            iTween.MoveBy(Event_Noification_Panel,iTween.Hash(
                "y",-0.1f,
                "time",0.25f,
                "easetype",iTween.EaseType.easeInBounce
            ));
            
            TweenColor.Begin(gameObject,0.15f,new Color(1,0,0,1));
            yield return new WaitForSeconds(0.15f);
            TweenColor.Begin(gameObject,0.15f,new Color(1,1,1,1));
        }

        FinishMoving();
        FinishEvent();

        yield return new WaitForSeconds(0.6f);

        TweenAlpha.Begin(Event_Noification_Panel,0.3f,0f);
        iTween.ScaleTo(Event_Noification_Panel,new Vector3(2,2,1),0.3f);

        yield return new WaitForSeconds(0.3f);

        Group_HP_MP.SetActive(false);
        Event_Noification_Panel.transform.position = new Vector3(-1000,1000,1);
    }

    /// <summary>
    /// value1 holds the status effect id shown in the popup. The particle is named
    /// "poison_particle" and, if the buff list already holds a poison buff, parented under it, so
    /// ActivateBuffData can find it by that name and replay it on each tick.
    /// </summary>
    public IEnumerator Toxic_Swamp_Event()
    {
        yield return new WaitForSeconds(0.1f);
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_POISON);
        string poisonId = currentEventFloor.value1;        

        StartCoroutine(SetEventNotificationPanel(poisonId,0.75f));

        TweenColor.Begin(gameObject,0.15f,new Color(1,0,1,1));
        yield return new WaitForSeconds(0.15f);
        TweenColor.Begin(gameObject,0.15f,new Color(1,1,1,1));

        GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapToxicSwamp_activate",typeof(GameObject)));
        Trap_Effect.name = "poison_particle";
        SetRenderQ(Trap_Effect,true);
        Trap_Effect.transform.position = gameObject.transform.position;

        BuffData poison = _buffDataList.Find(x=>x._buffType.Equals("poison"));
        if(poison != null)
        {
            Trap_Effect.transform.parent = poison.transform;
        }

        // FinishEvent runs before FinishMoving here, so isMoving is still true when FinishEvent
        // checks it, and its poison tick and HP refresh are skipped for this step.
        FinishEvent();
        FinishMoving();
    }
    
    /// <summary>
    /// Marks the player slowed until the next step and shows the move-speed group with the decrease
    /// arrow, using the same popup timing as the other traps.
    /// </summary>
    public IEnumerator Sticky_Glue_Event()
    {
        isSlow = true;
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_QUICKSAND);

        Group_Move_Speed.SetActive(true);
        MOVE_TEXT.spriteName = "Affix_MOVE";
        MOVE_ARROW.spriteName = "S_icon_DECR";

        Event_Noification_Panel.transform.localScale = new Vector3(1.2f,1.2f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0,0);
        Event_Noification_Panel.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+0.5f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0.2f,1f);
        
        iTween.MoveBy(Event_Noification_Panel,iTween.Hash(
            "y",-0.1f,
            "time",0.25f,
            "easetype",iTween.EaseType.easeInBounce
        ));
        
        TweenColor.Begin(gameObject,0.15f,new Color(1,0,1,1));
        yield return new WaitForSeconds(0.15f);
        TweenColor.Begin(gameObject,0.15f,new Color(1,1,1,1));

        GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapQuicksand_activate",typeof(GameObject)));
        SetRenderQ(Trap_Effect,true);
        Trap_Effect.transform.position = gameObject.transform.position;

        FinishMoving();
        FinishEvent();

        yield return new WaitForSeconds(0.6f);

        TweenAlpha.Begin(Event_Noification_Panel,0.3f,0f);
        iTween.ScaleTo(Event_Noification_Panel,new Vector3(2,2,1),0.3f);

        yield return new WaitForSeconds(0.3f);

        Group_Move_Speed.SetActive(false);
        Event_Noification_Panel.transform.position = new Vector3(-1000,1000,1);

    }

    /// <summary>
    /// The full sequence takes about 10.45 s for a curse and 10.15 s for a bless, adding the waits
    /// along each path. The cover, shine and aura open it, the charge effect comes after 1.7 s, and
    /// the result after a further 3 s. Only the curse path swaps the sprite to its evil face with a
    /// scale-in.
    /// </summary>
    public IEnumerator Shrine_Event()
    {       
        FA_Blackfade.SetActive(true);
        TweenAlpha.Begin(FA_Blackfade,0.2f,0.75f);

        yield return new WaitForSeconds(0.75f);

        GameObject FA_Shine = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/FallenAngel_Appear_Light",typeof(GameObject)));
        FA_Shine.transform.parent = GameObject.Find("MainCamAnchor/Fallen_Angel").transform;
        FA_Shine.transform.localPosition = new Vector3(0,0,0);

        GameObject FA_AURA = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/FallenAngel_Appear_Aura",typeof(GameObject)));
        FA_AURA.transform.parent = GameObject.Find("MainCamAnchor/Fallen_Angel").transform;
        FA_AURA.transform.localPosition = new Vector3(0,0,0);
        
        iTween.MoveTo(FA_Sprite.gameObject,iTween.Hash(
            "position",new Vector3(0,50,0),
            "time",1.5f,
            "easetype",iTween.EaseType.easeOutQuad,
            "islocal",true
        ));

        if(isGetBadStatusEffect)
        {
            SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.EVENT_FALLENANGEL_CURSE);
        }
        else
        {
            SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.EVENT_FALLENANGEL_BLESS);
        }

        yield return new WaitForSeconds(1.7f);

        GameObject FA_CHARGE = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/FallenAngel_Charge",typeof(GameObject)));
        FA_CHARGE.transform.parent = GameObject.Find("MainCamAnchor/Fallen_Angel").transform;
        FA_CHARGE.transform.localPosition = new Vector3(0,0,0);

        yield return new WaitForSeconds(3f);
        
        if(isGetBadStatusEffect)
        {
            Destroy(FA_Shine,0f);
            Destroy(FA_AURA,0f);
            GameObject FA_BAD = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/FallenAngel_Result_Bad",typeof(GameObject)));
            FA_BAD.transform.parent = GameObject.Find("MainCamAnchor/Fallen_Angel").transform;
            FA_BAD.transform.localPosition = new Vector3(0,0,0);

            yield return new WaitForSeconds(0.3f);

            FA_Sprite.spriteName = "SF_evil";
            FA_Sprite.alpha = 0f;
            iTween.ScaleFrom(FA_Sprite.gameObject,iTween.Hash(
                "scale",new Vector3(2.5f,2.5f,1),
                "time",0.5f,
                "easetype",iTween.EaseType.easeInBack
            ));             
            TweenAlpha.Begin(FA_Sprite.gameObject,0.25f,1f);
            
            yield return new WaitForSeconds(0.5f);

            TweenAlpha.Begin(FA_Bad,0.5f,1f);

            yield return new WaitForSeconds(1.5f);
            // Results are moved out of view before their delayed Destroy, so they vanish at once
            // and are removed 2 s later.
            FA_BAD.transform.position = new Vector3(-1000,-1000,1);

            Destroy(FA_BAD,2f);
        }
        else
        {
            Destroy(FA_Shine,0f);
            GameObject FA_GOOD = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/FallenAngel_Result_Good",typeof(GameObject)));
            FA_GOOD.transform.parent = GameObject.Find("MainCamAnchor/Fallen_Angel").transform;
            FA_GOOD.transform.localPosition = new Vector3(0,0,0);

            yield return new WaitForSeconds(0.5f);

            TweenAlpha.Begin(FA_Good,0.5f,1f);

            yield return new WaitForSeconds(1.5f);
            FA_GOOD.transform.position = new Vector3(-1000,-1000,1);

            Destroy(FA_GOOD,2f);
        }
        yield return new WaitForSeconds(1.5f);
        TweenAlpha.Begin(FA_Blackfade.gameObject,0.2f,0f);
        TweenAlpha.Begin(FA_Sprite.gameObject,0.2f,0f);
        TweenAlpha.Begin(FA_Bad,0.2f,0f);
        TweenAlpha.Begin(FA_Good,0.2f,0f);

        yield return new WaitForSeconds(0.2f);

        // The sprite is moved back above the screen to y 600 so the next shrine can slide it in
        // again.
        FA_Sprite.transform.localPosition = new Vector3(0,600,0);

        StartCoroutine(SetEventNotificationPanel(shrineStatusEffectId.ToString(),0.7f));

        // The shown effect must exist in the status list. If Find returns null, the _type access
        // on the next line throws. A poison effect gets the same named particle as the toxic
        // swamp.
        StatusEffect tempStatusEffect = statusEffectManager._list.Find(x=>x._id == shrineStatusEffectId.ToString());
        if(tempStatusEffect._type.Equals("poison"))
        {
            GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_TrapToxicSwamp_activate",typeof(GameObject)));        
            Trap_Effect.name = "poison_particle";
            SetRenderQ(Trap_Effect,true);
            Trap_Effect.transform.position = gameObject.transform.position;

            BuffData poison = _buffDataList.Find(x=>x._buffType.Equals("poison"));
            if(poison != null)
            {
                Trap_Effect.transform.parent = poison.transform;
            }
        }

        yield return new WaitForSeconds(1f);

        FinishMoving();
        FinishEvent();
    }

    /// <summary>
    /// Finds the destination by name: value1 in client mode, or the final block id from the server
    /// walk result turned into a block name in SERVER mode. With isTween, the player fades out and
    /// squashes to (0.2,3) for 0.5 s before moving, then fades back in and scales to 1.2. Without
    /// it, the move is instant.
    /// </summary>
    public IEnumerator Warp_Event(bool isTween)
    {
        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            currentEventFloor = GameObject.Find(currentEventFloor.value1).GetComponent<Dungeon_FloorAndEvent>();
        }
        else
        {
            currentEventFloor = GameObject.Find(ChangeIdToBlockName(dungeon_service.currentWalkResultData.getFinalBlockId())).GetComponent<Dungeon_FloorAndEvent>();
        }

        if(isTween)
        {
            TweenAlpha.Begin(gameObject,0.2f,0);
            TweenAlpha.Begin(shadow,0.2f,0);
            TweenScale.Begin(gameObject.transform.parent.gameObject,0.2f,new Vector3(0.2f,3,1));   
            GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Effect_Dungeon_Shiftcircle_activate",typeof(GameObject)));          
            SetRenderQ(Trap_Effect,true);
            Trap_Effect.transform.position = gameObject.transform.position;
            SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.EVENT_SHIFTCIRCLE01);
            yield return new WaitForSeconds(0.5f);
        }

        // Called with false so the destination floor is marked passed and the facing taken from
        // its own first exit, without stepping on to a further floor.
        ChangeCurrentEventFloor(false);
        
        MoveByWarp(currentEventFloor.transform.position,isTween);
        
        SET_FloorPosition();

        if(isTween)
        {
            yield return new WaitForSeconds(0.2f);

            SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.EVENT_SHIFTCIRCLE02);
            TweenAlpha.Begin(gameObject,0.2f,1);
            TweenAlpha.Begin(shadow,0.2f,0.45f);
            TweenScale.Begin(gameObject.transform.parent.gameObject,0.2f,new Vector3(1.2f,1.2f,1));

            yield return new WaitForSeconds(0.3f);
        }

        FinishMoving();
        FinishEvent();
    }

    /// <summary>
    /// Loads another sub-stage behind the transition cover. The current sub-stage is added to the
    /// passed list first. The new id is the stage id joined with value2 as strings in client mode,
    /// or the server's final sub-stage id in SERVER mode.
    /// </summary>
    public IEnumerator Change_Dungeon_Level_Event()
    {        
        FadeTransition(true);

        yield return new WaitForSeconds(0.5f);
        moveTurn = 0;

        characterManager.GetCurrentPlayerCharacter()._passedSubStageInDungeon.Add(characterManager.GetCurrentPlayerCharacter()._currentSubStage);
        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            Debug.Log(characterManager.GetCurrentPlayerCharacter()._currentStage);
            characterManager.GetCurrentPlayerCharacter()._currentSubStage = characterManager.GetCurrentPlayerCharacter()._currentStage + currentEventFloor.value2;
            Debug.Log(characterManager.GetCurrentPlayerCharacter()._currentSubStage);
        }
        else
        {
            characterManager.GetCurrentPlayerCharacter()._currentSubStage = dungeon_service.currentWalkResultData.getFinalSubStageId().ToString();
        }
        // The player is moved out to DungeonRoot before the old board is destroyed, because
        // Destroy also removes children and would take the player with it.
        transform.parent.parent = GameObject.Find("DungeonRoot").transform;
        Destroy(currentDungeon);

        // The wait below gives the new board time to settle before the player is parented under
        // its Land_Panel and the background is set.
        yield return StartCoroutine(setting_dungeon.Create_Dungeon(characterManager.GetCurrentPlayerCharacter()._currentStage,characterManager.GetCurrentPlayerCharacter()._currentSubStage, (x) => 
            currentDungeon = x));
        
        yield return new WaitForSeconds(0.5f);

        transform.parent.parent = currentDungeon.transform.Find("Anchor/Land_Panel");
        yield return StartCoroutine(bg_controller.Set_BGDungeon());

        TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
        if(!tutorialController.isActiveTutorial)
        {
            name_popup_detail.Init_Label_setup(characterManager.GetCurrentPlayerCharacter()._currentDungeon,characterManager.GetCurrentPlayerCharacter()._currentStage,characterManager.GetCurrentPlayerCharacter()._currentSubStage,0.1f);
        }

        FadeTransition(false);
        // Places the player without animation on the destination. In client mode that is value1 of
        // the floor that triggered the change. The auto player gets 3 s of extra delay to cover
        // the transition.
        StartCoroutine(Warp_Event(false));
        
        autoController.SetExtraDelayTime(3.0f);
    }

    /// <summary>
    /// Leaves isEvent set and does not call FinishEvent, so Moving stops stepping while the panel
    /// is open. Locked exits are removed before Check_Road, so the panel shows only open ways. With
    /// one way left, that way is chosen automatically.
    /// </summary>
    public void Crossroad_Event()
    {
        isEvent = true;
        currentEventFloor.isChooseWay = true;
        if(CROSSROAD == null)
        {
            CROSSROAD = (GameObject )Resources.Load("Prefabs/Dungeon/CrossRoad_Panel_New",typeof(GameObject));
        }
        // The panel is added under the dungeon root at the player's position, with its layer set
        // to UI.
        GameObject temp = NGUITools.AddChild(dungeonRoot,CROSSROAD);
        temp.transform.position = transform.parent.position;
        temp.layer = LayerMask.NameToLayer("UI");
        TweenAlpha.Begin(temp,0.1f,1f);
        Cross_Road_Control tempCross = temp.GetComponent<Cross_Road_Control>();
        RemoveLockFloor();
        tempCross.Check_Road(currentEventFloor.nextDirection);

        autoController.SetCrossroad(tempCross);

        if(tempCross.wayCount == 1)
        {
            tempCross.ForceChooseWay();
        }
    }

    public void Treasure_Chest_Event()
    {
        GameObject tempChest = null;
        // Value1 picks the chest prefab by number or by name: "1" or "common", "2" or "uncommon",
        // "3" or "rare". Any other value leaves tempChest null, and the next line throws.
        if(currentEventFloor.value1 == "1" || currentEventFloor.value1 == "common")
        {
            tempChest = (GameObject) Instantiate(Resources.Load("Prefabs/Chest/Chest_A",typeof(GameObject)));
        }
        else if(currentEventFloor.value1 == "2" || currentEventFloor.value1 == "uncommon")
        {
            tempChest = (GameObject) Instantiate(Resources.Load("Prefabs/Chest/Chest_B",typeof(GameObject)));
        }
        else if(currentEventFloor.value1 == "3" || currentEventFloor.value1 == "rare")
        {
            tempChest = (GameObject) Instantiate(Resources.Load("Prefabs/Chest/Chest_C",typeof(GameObject)));
        }

        // The chest is placed in front of the UI camera at a fixed pose. It plays Fall, then the
        // queued Shake. The tap controller keeps this component and hands the chest to the auto
        // player. isEvent stays set.
        tempChest.transform.parent = GameObject.Find("UI/Camera").transform;
        tempChest.transform.localPosition = new Vector3(0,-100,-350);
        tempChest.transform.eulerAngles = new Vector3(20,-150,10);
        tempChest.transform.Find("Box").GetComponent<Animation>().Play("Fall");
        tempChest.transform.Find("Box").GetComponent<Animation>().PlayQueued("Shake");
        tempChest.name = "Dungeon_Chest";

        Dungeon_Treasure_Controller tempTreasure_Controller = tempChest.transform.Find("ChestTapPanel/Finger").GetComponent<Dungeon_Treasure_Controller>();
        tempTreasure_Controller.SetComponent(this);
        autoController.SetTreasureChest(tempTreasure_Controller);
    }

    /// <summary>
    /// Opens the mining prompt by bringing the OK button's parent forward to z -20 and scaling it
    /// to 1.125, with camera drag disabled while it is shown. Both buttons go to the auto player.
    /// The fishing prompt below differs only in its label key.
    /// </summary>
    public void Mini_Game_Mining_Event()
    {
        bg_controller.NotAllowDragCam();
        minigameController_OK.transform.parent.localPosition = new Vector3(0,0,-20);
        TweenScale.Begin(minigameController_OK.transform.parent.gameObject,0.1f,new Vector3(1.125f,1.125f,1));
        minigameController_OK.id = 0;
        UILabel tempLabel = minigameController_OK.transform.parent.Find("Text").GetComponent<UILabel>();
        tempLabel.text = "" + Localization.Get("label_entermine");

        autoController.SetMinigame(minigameController_OK,minigameController_CANCEL );
    }

    public void Mini_Game_Fishing_Event()
    {
        bg_controller.NotAllowDragCam();
        minigameController_OK.transform.parent.localPosition = new Vector3(0,0,-20);
        TweenScale.Begin(minigameController_OK.transform.parent.gameObject,0.1f,new Vector3(1.125f,1.125f,1));
        minigameController_OK.id = 0;
        UILabel tempLabel = minigameController_OK.transform.parent.Find("Text").GetComponent<UILabel>();
        tempLabel.text = "" + Localization.Get("label_enterpond");

        autoController.SetMinigame(minigameController_OK,minigameController_CANCEL );
    }

    /// <summary>
    /// Marks the door floor passed and ends the event at once.
    /// </summary>
    public void Turn_Condition_Door_Event()
    {
        currentEventFloor.PassThisEvent();
        FinishEvent();
    }

    public void Dialog_Event()
    {

    }

    /// <summary>
    /// In client mode one item is taken from the string amount and the result shown, but only when
    /// the amount is above 0; at 0 nothing happens. In SERVER mode only the slot id is sent to the
    /// dungeon service.
    /// </summary>
    public void Use_Item_Event(InventoryItem useitem)
    {
        useItemId = useitem._item_id;
        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if(int.Parse(useitem._amount) > 0)
            {
                useitem._amount = (int.Parse(useitem._amount) - 1).ToString();
                StartCoroutine(UseItemResult());
            }
        }
        else
        {
            dungeon_service.sendUseItem(int.Parse(useitem._slot_id));
        }
    }

    /// <summary>
    /// Makes two passes over the item's status effects. The first applies each effect found, sums a
    /// shown value and counts groups of ids by their first two characters. The second shows one
    /// popup per group, 1.2 s apart, with the sum averaged over the group count. Every id must be
    /// at least two characters long for Substring.
    /// </summary>
    public IEnumerator UseItemResult()
    {
        Item useItem = atlas_item_controller.Get_ItemWithItemId(useItemId);
        Analytic_Controller.UseItem(useItem._name,1);

        float value = 0;
        int countStatusEffect = 0;
        string checkStatusEffect = string.Empty;
        for(int i = 0;i < useItem._statusEffectList.Count;i++)
        {
            StatusEffect tempStatusEffect = statusEffectManager._list.Find(x=>x._id.Equals(useItem._statusEffectList[i]));
            if(tempStatusEffect != null)
            {
                // HP effects heal by the raw _atr_value in client mode, clamped by SetHP. CP
                // effects refill skill use counts by _atr_value and then rebuild the skill list.
                if(tempStatusEffect._type == "hp")
                {
                    if(int.Parse(tempStatusEffect._atr_value) > 1000)
                    {
                        GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Dungeon_Status_HP_1",typeof(GameObject)));            
                        SetRenderQ(Trap_Effect,true);
                        Trap_Effect.transform.position = gameObject.transform.position;
                    }
                    else
                    {
                        GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Dungeon_Status_HP_1",typeof(GameObject)));            
                        SetRenderQ(Trap_Effect,true);
                        Trap_Effect.transform.position = gameObject.transform.position;                    
                    }
                    if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
                    {
                        SetHP(int.Parse(tempStatusEffect._atr_value));
                    }
                }
                else if(tempStatusEffect._type == "cp")
                {
                    GameObject Trap_Effect = (GameObject) Instantiate(Resources.Load("Prefabs/Effect/Dungeon/Dungeon_Status_HP_1",typeof(GameObject)));            
                    SetRenderQ(Trap_Effect,true);
                    Trap_Effect.transform.position = gameObject.transform.position;          

                    characterManager.editPlayerCharacterRefillAllLearnSkillCount(int.Parse(tempStatusEffect._atr_value));
                    learnSkillUIController.SetLearnSkillList();
                }

                // A percent HP effect is turned into points using max HP for the shown sum: "20"
                // with max HP 500 adds 100. Other effects add _atr_value as it is.
                if(tempStatusEffect._atr_affect_type == "percent")
                {
                    Debug.Log(tempStatusEffect._id+" "+tempStatusEffect._type+" "+tempStatusEffect._atr_value);
                    if(tempStatusEffect._type == "hp")
                    {
                        value += (float.Parse(tempStatusEffect._atr_value) * int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp) / 100);
                    }
                    else
                    {
                        value += float.Parse(tempStatusEffect._atr_value);
                    }
                }
                else
                {
                    value += float.Parse(tempStatusEffect._atr_value);
                }
                
                // A new group starts only when the two-character prefix differs from the one
                // before. Ids "1101", "1102", "1201" give the prefixes "11", "11" and "12", so the
                // count is 2 and two popups show the sum divided by 2.
                if(checkStatusEffect != useItem._statusEffectList[i].Substring(0,2))
                {                
                    checkStatusEffect = useItem._statusEffectList[i].Substring(0,2);
                    countStatusEffect++;
                }
            }
        }
        checkStatusEffect = string.Empty;
        for(int i = 0;i < useItem._statusEffectList.Count;i++)
        {
            if(checkStatusEffect != useItem._statusEffectList[i].Substring(0,2))
            {
                checkStatusEffect = useItem._statusEffectList[i].Substring(0,2);
                if(countStatusEffect > 0)
                {
                    StartCoroutine(SetEventNotificationPanel(useItem._statusEffectList[i],0.75f,value / countStatusEffect));
                }
                else
                {
                    StartCoroutine(SetEventNotificationPanel(useItem._statusEffectList[i],0.75f,value));
                }

                yield return new WaitForSeconds(1.2f);
            }
        }

        bagController.UpdateAllBagItem();

        yield return new WaitForSeconds(0.15f);

        FinishMoving();
        FinishEvent();
    }

    /// <summary>
    /// Only the first poison buff in the list is ticked, once per call. Calls come from the end of
    /// a walk and from FinishEvent when not moving.
    /// </summary>
    private void CheckBuffData()
    {
        int poisonIndex = _buffDataList.FindIndex(x=>x._buffType.Equals("poison"));
        if(poisonIndex != -1)
        {
            StartCoroutine(ActivateBuffData(poisonIndex));
        }
    }

    /// <summary>
    /// Damage is round(max HP × _hp_per / 100) and is added to HP, so a negative _hp_per lowers it.
    /// Max HP 1000 and _hp_per "-5" take 50, and the popup shows the absolute total for the step.
    /// In client mode HP is clamped to 1..max, so a tick never drops HP below 1, and the buff's
    /// life time is reduced.
    /// </summary>
    IEnumerator ActivateBuffData(int index)
    {
        int currentHitPoint = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentHitpoint);
        int damage = 0;

        if(_buffDataList[index]._buffType.Equals("poison"))
        {
            damage = Mathf.RoundToInt(int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp) * (int.Parse(_buffDataList[index]._status._hp_per) / 100f));
            allEventDmg += Mathf.Abs(damage);
            // The particle must be a child named poison_particle under the buff. It is moved onto
            // the player and switched off and on so it plays again.
            GameObject poisonParticle = _buffDataList[index].transform.Find("poison_particle").gameObject;
            poisonParticle.transform.position = this.transform.position;
            poisonParticle.SetActive(false);
            poisonParticle.SetActive(true);

            // When Regen_Well_Event has set isIgnoreHPUI, this tick shows no popup and clears the
            // flag. Damage and life time are still applied below.
            if(!isIgnoreHPUI)
            {
            Group_HP_MP.SetActive(true);
            HP_MP_SIGN.spriteName = "Digit_minus";
            HP_MP_ATTRIBUTE.spriteName = "Affix_HP";
            HP_MP_MAX.alpha = 0f;
            HP_MP_DIGIT_1.alpha = 1f;
            HP_MP_DIGIT_2.alpha = 1f;
            HP_MP_DIGIT_3.alpha = 1f;
            HP_MP_DIGIT_4.alpha = 1f;
            HP_MP_DIGIT_5.alpha = 1f;

            int tempDmg = Mathf.Abs(allEventDmg);

            if(tempDmg < 10)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.alpha = 0f;
                HP_MP_DIGIT_3.spriteName = "Digit_"+tempDmg%10+"r";
                HP_MP_DIGIT_4.alpha = 0f;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(tempDmg < 100)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(tempDmg/10)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+tempDmg%10+"r";
                HP_MP_DIGIT_4.alpha = 0f;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(tempDmg < 1000)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(tempDmg/100)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+(tempDmg/10)%10+"r";
                HP_MP_DIGIT_4.spriteName = "Digit_"+tempDmg%10+"r";
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(tempDmg < 10000)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(tempDmg/1000)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+(tempDmg/100)%10+"r";
                HP_MP_DIGIT_4.spriteName = "Digit_"+(tempDmg/10)%10+"r";
                HP_MP_DIGIT_5.spriteName = "Digit_"+tempDmg%10+"r";
            }
            else if(tempDmg < 100000)
            {
                HP_MP_DIGIT_1.spriteName = "Digit_"+(tempDmg/10000)%10+"r";
                HP_MP_DIGIT_2.spriteName = "Digit_"+(tempDmg/1000)%10+"r";
                HP_MP_DIGIT_3.spriteName = "Digit_"+(tempDmg/100)%10+"r";
                HP_MP_DIGIT_4.spriteName = "Digit_"+(tempDmg/10)%10+"r";
                HP_MP_DIGIT_5.spriteName = "Digit_"+tempDmg%10+"r";
            }

            Event_Noification_Panel.transform.localScale = new Vector3(1.2f,1.2f,1);
            TweenAlpha.Begin(Event_Noification_Panel,0,0);
            Event_Noification_Panel.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+0.5f,1);
            TweenAlpha.Begin(Event_Noification_Panel,0.2f,1f);
            
            iTween.MoveBy(Event_Noification_Panel,iTween.Hash(
                "y",-0.1f,
                "time",0.25f,
                "easetype",iTween.EaseType.easeInBounce
            ));
            
            TweenColor.Begin(gameObject,0.15f,new Color(1,0,0,1));
            yield return new WaitForSeconds(0.15f);
            TweenColor.Begin(gameObject,0.15f,new Color(1,1,1,1));

            yield return new WaitForSeconds(0.6f);

            TweenAlpha.Begin(Event_Noification_Panel,0.3f,0f);
            iTween.ScaleTo(Event_Noification_Panel,new Vector3(2,2,1),0.3f);

            yield return new WaitForSeconds(0.3f);

            Group_HP_MP.SetActive(false);
            Event_Noification_Panel.transform.position = new Vector3(-1000,1000,1);
            }
            else
            {
                isIgnoreHPUI = false;
            }
        }

        if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            currentHitPoint += damage;
            if(currentHitPoint > int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp))
            {
                currentHitPoint = int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp);
            }
            else if(currentHitPoint <= 0)
            {
                currentHitPoint = 1;
            }
            characterManager.GetCurrentPlayerCharacter()._currentHitpoint = currentHitPoint.ToString();

            // When _time_to_turn_rate is non-zero, life time drops by 1 / rate per tick; otherwise
            // it drops by 1.
            if(_buffDataList[index]._time_to_turn_rate != 0)
            {
                _buffDataList[index]._life_time -= (1 / _buffDataList[index]._time_to_turn_rate);
            }
            else
            {
                _buffDataList[index]._life_time--;
            }
        }
        UpdateHPUI();
    }

    /// <summary>
    /// Removes a buff only if it is not permanent and has no times remaining, destroying its
    /// GameObject as well. It returns true on removal, when the list shifts, so a caller walking
    /// the list by index must not advance after a true result.
    /// </summary>
    private bool RemoveBuffData(int index)
    {
        bool isRemove = false;
        if(!_buffDataList[index]._permanent)
        {
            if(_buffDataList[index]._times_remain <= 0)
            {
                Destroy(_buffDataList[index].gameObject);
                _buffDataList.RemoveAt(index);
                isRemove = true;
            }
        }
        return isRemove;
    }

    private void ConvertBuffData()
    {

    }

    /// <summary>
    /// Sets the effect and all its children to the player sprite's draw call render queue plus 1,
    /// or minus 1 when isUpper is false, so the effect draws just above or below the player. The
    /// effect needs a SetRenderQueue component.
    /// </summary>
    private void SetRenderQ(GameObject obj,bool isUpper)
    {
        SetRenderQueue tempSetRenderQueue = obj.GetComponent<SetRenderQueue>();
        int upper = 1;
        if(!isUpper)
        {
            upper = -1;
        }
        tempSetRenderQueue.SetRenderQueueWithAllChild(transform.GetComponent<UISprite>().drawCall.renderQueue+upper);
    }

    /// <summary>
    /// Does nothing without a walk result. Otherwise it snaps the player to the server's block when
    /// it differs, except on a crossroad mid-walk, and copies remaining steps, gold, gem, items and
    /// trap resist. It also overwrites the floor's eventType under the same crossroad exception.
    /// </summary>
    private void CheckResultWithServerData()
    {
        if(dungeon_service.currentWalkResultData != null)
        {
            if(currentEventFloor.gameObject.name != ChangeIdToBlockName(dungeon_service.currentWalkResultData.getBlockId()))
            {
                if(currentEventFloor.eventType != "crossroad" || remainMove == 0)
                {
                    currentEventFloor = GameObject.Find(ChangeIdToBlockName(dungeon_service.currentWalkResultData.getBlockId())).GetComponent<Dungeon_FloorAndEvent>();
                    ChangeCurrentEventFloor(false);
                    MoveByWarp(currentEventFloor.transform.position,false);
                    SET_FloorPosition();
                }
            }
            remainMove = dungeon_service.currentWalkResultData.getRemainingWalkStep();
            gold = dungeon_service.currentWalkResultData.getGold();
            gem = dungeon_service.currentWalkResultData.getGem();
            itemReward = dungeon_service.currentWalkResultData.getReceivedItemList();
            isTrapResist = dungeon_service.currentWalkResultData.isTrapResist();

            if(currentEventFloor.eventType != dungeon_service.currentWalkResultData.getBlockEvent())
            {
                if(currentEventFloor.eventType != "crossroad" || remainMove == 0)
                {
                    currentEventFloor.eventType = dungeon_service.currentWalkResultData.getBlockEvent();
                }
            }
        }
    }

    /// <summary>
    /// Removes locked exits in place from both parallel lists. The index advances only when an exit
    /// is kept, because RemoveAt shifts the next entry into the same slot. The floor's lists stay
    /// shortened after this.
    /// </summary>
    private void RemoveLockFloor()
    {
        for(int i = 0;i < currentEventFloor.nextDirection.Count;)
        {
            if(GameObject.Find(currentEventFloor.nextFloor[i]).GetComponent<Dungeon_FloorAndEvent>().isLock)
            {
                currentEventFloor.nextFloor.RemoveAt(i);
                currentEventFloor.nextDirection.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Decodes a six-character block id. The first three characters are x and the last three z; in
    /// each, a leading "1" means negative and the next two digits are the size, with leading zeros
    /// dropped by int.Parse. "105002" becomes "Walkway(-5,2)". Shorter ids make Substring throw.
    /// </summary>
    private string ChangeIdToBlockName(string blockId)
    {
        string currentBlock = blockId;
        string xPos = currentBlock.Substring(0,3);
        string zPos = currentBlock.Substring(3,3);

        if(xPos.Substring(0,1) == "1")
        {
            xPos = "-"+int.Parse(xPos.Substring(1,2));
        }
        else
        {
            xPos = int.Parse(xPos.Substring(1,2)).ToString();
        }
        
        if(zPos.Substring(0,1) == "1")
        {
            zPos = "-"+int.Parse(zPos.Substring(1,2));
        }
        else
        {
            zPos = int.Parse(zPos.Substring(1,2)).ToString();
        }

        return "Walkway("+xPos+","+zPos+")";
    }

    /// <summary>
    /// Refreshes all HP digits, the HP bar and the mana gauge from the character's current values.
    /// </summary>
    private void UpdateHPUI()
    {
            for(int i = 0;i < UI_CurrentHP.Length;i++)
            {
                UI_CurrentHP[i].UpdateHPUI();
                UI_MaxHP[i].UpdateHPUI();
            }
            UI_BarHP.UpdateHPUI();
            UI_BarMP.ShowGuage();
    }

    /// <summary>
    /// Adds a signed amount and clamps the result to 1..max HP, so events never reduce HP to 0.
    /// Current 40 plus -100 gives 1; current 490 plus 30 with max 500 gives 500.
    /// </summary>
    private void SetHP(int addHP)
    {
        int currentHP = int.Parse(characterManager.GetCurrentPlayerCharacter()._currentHitpoint);        
        currentHP += addHP;

        if(currentHP > int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp))
        {
            currentHP = int.Parse(characterManager.GetCurrentPlayerCharacter()._status._hp);
        }
        else if(currentHP < 1)
        {
            currentHP = 1;
        }

        characterManager.GetCurrentPlayerCharacter()._currentHitpoint = currentHP.ToString();
    }

    /// <summary>
    /// Returns the sprite suffix "g" for a positive value, "r" for a negative one and an empty
    /// string for zero.
    /// </summary>
    private string GetSuffixValue(float value)
    {
        string suffix = string.Empty;
        if(value > 0)
        {
            suffix = "g";
        }
        else if(value < 0)
        {
            suffix = "r";
        }
        return suffix;
    }

    /// <summary>
    /// Returns the digit pos places from the right of the absolute value as text, or "0" when the
    /// number is shorter. 25 gives "5" at pos 1, "2" at pos 2 and "0" at pos 3. It expects whole
    /// numbers: for 2.5, pos 2 returns ".".
    /// </summary>
    private string GetDigit(float value,int pos)
    {
        string result = Mathf.Abs(value).ToString();
        if(pos <= result.Length)
            result = result.Substring(result.Length-pos,1);
        else
        {
            result = "0";
        }
        return result;
    }

    /// <summary>
    /// Hides a slot whose digit is 0, so a single-digit value shows no leading zero: 7 at pos 2
    /// gives alpha 0.
    /// </summary>
    private int GetAlpha(float value,int pos)
    {
        if(int.Parse(GetDigit(value,pos)) == 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Shorthand that passes a realValue of 0, which makes the full overload show the effect's own
    /// _atr_value.
    /// </summary>
    private IEnumerator SetEventNotificationPanel(string statusEffectId,float delay)
    {
        StartCoroutine(SetEventNotificationPanel(statusEffectId,delay,0f));
        yield return new WaitForSeconds(0f);
    }

    /// <summary>
    /// A realValue of 0 means the value comes from the effect's _atr_value, parsed as an int, with
    /// an empty string staying 0. The effect type then picks one group: HP/MP/CP, base stat,
    /// critical, crystal, status ailment or element. The popup enters like the others, holds for
    /// delay seconds, fades out over 0.3 s, and at the end switches off every group, including any
    /// another popup had opened.
    /// </summary>
    private IEnumerator SetEventNotificationPanel(string statusEffectId,float delay,float realValue)
    {
        StatusEffect tempStatusEffect = statusEffectManager._list.Find(x=>x._id == statusEffectId);        
        float value = 0;
        if(realValue == 0)
        {
            if(tempStatusEffect._atr_value != string.Empty)
            {
                value = int.Parse(tempStatusEffect._atr_value);
            }
        }
        else
        {
            value = realValue;
        }
        string suffixValue = GetSuffixValue(value);

        if(tempStatusEffect._type == "hp" || tempStatusEffect._type == "mp" || tempStatusEffect._type == "cp")
        {
            Group_HP_MP.SetActive(true);
            string suffix = "g";
            if(value > 0)
            {
                SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.DUNGEON_HEALING);
                HP_MP_SIGN.spriteName = "Digit_plus";
            }
            else
            {
                HP_MP_SIGN.spriteName = "Digit_minus";
                suffix = "r";
            }

            if(tempStatusEffect._type == "hp")
            {
                HP_MP_ATTRIBUTE.spriteName = "Affix_HP";
            }
            else if(tempStatusEffect._type == "mp")
            {            
                HP_MP_ATTRIBUTE.spriteName = "Affix_MP";
            }
            else if(tempStatusEffect._type == "cp")
            {
                HP_MP_ATTRIBUTE.spriteName = "Affix_CP";            
            }            
            HP_MP_MAX.alpha = 0f;
            HP_MP_DIGIT_1.alpha = 1f;
            HP_MP_DIGIT_2.alpha = 1f;
            HP_MP_DIGIT_3.alpha = 1f;
            HP_MP_DIGIT_4.alpha = 1f;
            HP_MP_DIGIT_5.alpha = 1f;

            // Same right-aligned layout as the spike popup, using Floor on the float: 250 fills
            // slots 2–4 with 2, 5 and 0, and the slots get the plus or minus suffix chosen above.
            if(value < 10)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.alpha = 0f;
                HP_MP_DIGIT_3.spriteName = "Digit_"+Mathf.Round(value)+suffix;
                HP_MP_DIGIT_4.alpha = 0f;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(value < 100)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+Mathf.Floor(value/10)+suffix;
                HP_MP_DIGIT_3.spriteName = "Digit_"+Mathf.Floor(value%10)+suffix;
                HP_MP_DIGIT_4.alpha = 0f;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(value < 1000)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+Mathf.Floor(value/100)+suffix;
                HP_MP_DIGIT_3.spriteName = "Digit_"+(Mathf.Floor(value/10)%10)+suffix;
                HP_MP_DIGIT_4.spriteName = "Digit_"+Mathf.Floor(value%10)+suffix;
                HP_MP_DIGIT_5.alpha = 0f;
            }
            else if(value < 10000)
            {
                HP_MP_DIGIT_1.alpha = 0f;
                HP_MP_DIGIT_2.spriteName = "Digit_"+Mathf.Floor(value/1000)+suffix;
                HP_MP_DIGIT_3.spriteName = "Digit_"+(Mathf.Floor(value/100)%10)+suffix;
                HP_MP_DIGIT_4.spriteName = "Digit_"+(Mathf.Floor(value/10)%10)+suffix;
                HP_MP_DIGIT_5.spriteName = "Digit_"+Mathf.Floor(value%10)+suffix;
            }
            else if(value < 100000)
            {
                HP_MP_DIGIT_1.spriteName = "Digit_"+Mathf.Floor(value/10000)+suffix;
                HP_MP_DIGIT_2.spriteName = "Digit_"+(Mathf.Floor(value/1000)%10)+suffix;
                HP_MP_DIGIT_3.spriteName = "Digit_"+(Mathf.Floor(value/100)%10)+suffix;
                HP_MP_DIGIT_4.spriteName = "Digit_"+(Mathf.Floor(value/10)%10)+suffix;
                HP_MP_DIGIT_5.spriteName = "Digit_"+Mathf.Floor(value%10)+suffix;
            }
        }
        else if(tempStatusEffect._type == "atk" || tempStatusEffect._type == "def")
        {
            Group_BaseStat.SetActive(true);
            BASE_AFFIX.spriteName = "Affix_"+tempStatusEffect._type.ToUpper();
            if(value > 0)
            {
                BASE_ARROW_UP.alpha = 1f;
                BASE_ARROW_DOWN.alpha = 0f;
            }
            else
            {
                BASE_ARROW_UP.alpha = 0f;
                BASE_ARROW_DOWN.alpha = 1f;
            }
            // Two-digit display: the tens slot is hidden when its digit is 0 and the ones slot is
            // always shown. The percent sign appears only for percent effects.
            BASE_DIGIT_1.spriteName = "Digit_"+(GetDigit(value,2))+suffixValue;
            BASE_DIGIT_1.alpha = GetAlpha(value,2);
            BASE_DIGIT_2.spriteName = "Digit_"+(GetDigit(value,1))+suffixValue;            
            BASE_DIGIT_2.alpha = 1f;
            if(tempStatusEffect._atr_affect_type == "percent")
            {                
                BASE_PERCENT.alpha = 1f;
            }
            else
            {
                BASE_PERCENT.alpha = 0f;
            }
        }
        else if(tempStatusEffect._type == "cri_rate" || tempStatusEffect._type == "cri_dmg")
        {
            Group_Critical.SetActive(true);
            CRIT_CRITICAL.alpha = 1f;
            CRIT_AFFIX.alpha = 1f;
            if(tempStatusEffect._type.Contains("dmg"))
            {
                CRIT_AFFIX.spriteName = "Affix_DMG";
            }
            else
            {
                CRIT_AFFIX.spriteName = "Affix_CHANCE";
            }
            if(value > 0f)
            {
                CRIT_ARROW_UP.alpha = 1f;
                CRIT_ARROW_DOWN.alpha = 0f;
            }
            else
            {
                CRIT_ARROW_UP.alpha = 0f;
                CRIT_ARROW_DOWN.alpha = 1f;
            }
            CRIT_DIGIT_1.spriteName = "Digit_"+(GetDigit(value,2))+suffixValue;
            CRIT_DIGIT_1.alpha = GetAlpha(value,2);
            CRIT_DIGIT_2.spriteName = "Digit_"+(GetDigit(value,1))+suffixValue;            
            CRIT_DIGIT_2.alpha = 1f;
        }
        else if(tempStatusEffect._type == "hp_crystal_count" || tempStatusEffect._type == "hp_crystal_rate" || tempStatusEffect._type == "mp_crystal_count" || tempStatusEffect._type == "mp_crystal_rate")
        {
            Group_Crystal.SetActive(true);
            CRY_AFFIX_TOP.alpha = 1f;
            CRY_AFFIX_BOT.alpha = 1f;
            if(tempStatusEffect._type.Contains("hp"))
            {
                CRY_AFFIX_BOT.spriteName = "Affix_HP";
                CRY_CRYSTAL.spriteName = "S_icon_Heart_C";
            }
            else
            {
                CRY_AFFIX_BOT.spriteName = "Affix_MP";
                CRY_CRYSTAL.spriteName = "S_icon_Mana_C";
            }
            if(tempStatusEffect._type.Contains("count"))
            {
                CRY_AFFIX_TOP.spriteName = "Affix_OUTPUT";
            }
            else
            {
                CRY_AFFIX_TOP.spriteName = "Affix_RATE";
            }
            CRY_DIGIT_1.spriteName = "Digit_"+(GetDigit(value,2))+suffixValue;
            CRY_DIGIT_1.alpha = GetAlpha(value,2);
            CRY_DIGIT_2.spriteName = "Digit_"+(GetDigit(value,1))+suffixValue;
            CRY_DIGIT_2.alpha = 1f;

            if(value > 0f)
            {
                CRY_ARROW_UP.alpha = 1f;
                CRY_ARROW_DOWN.alpha = 0f;
            }
            else
            {
                CRY_ARROW_UP.alpha = 0f;
                CRY_ARROW_DOWN.alpha = 1f;
            }
        }
        else if(tempStatusEffect._type == "regen" || tempStatusEffect._type.Contains("poison") || tempStatusEffect._type.Contains("silence") || tempStatusEffect._type.Contains("sleep") || tempStatusEffect._type.Contains("stun") || 
            tempStatusEffect._type.Contains("atk_down") || tempStatusEffect._type.Contains("def_down"))
        {
            Group_Abnormal_Status.SetActive(true);
            ABNORMAL_STATUS.alpha = 1f;
            Debug.Log(tempStatusEffect);
            // Resist types show their value with a percent sign that moves 25 units right per
            // digit: x 50 for one digit, 75 for two and 100 for three. Other ailments show only
            // the icon.
            if(tempStatusEffect._type.Contains("_rst"))
            {
                ABNORMAL_AFFIX.alpha = 1f;
                ABNORMAL_PERCENT.alpha = 1f;

                if(value < 10)
                {
                    ABNORMAL_DIGIT_1.spriteName = "Digit_"+Mathf.Round(value);
                    ABNORMAL_DIGIT_3.alpha = 0f;
                    ABNORMAL_DIGIT_2.alpha = 0f;
                    ABNORMAL_DIGIT_1.alpha = 1f;
                    ABNORMAL_PERCENT.transform.localPosition = new Vector3(50,43,0);
                }
                else if(value < 100)
                {
                    ABNORMAL_DIGIT_1.spriteName = "Digit_"+Mathf.Floor(value/10);
                    ABNORMAL_DIGIT_1.alpha = 1f;
                    ABNORMAL_DIGIT_2.spriteName = "Digit_"+Mathf.Floor(value%10);
                    ABNORMAL_DIGIT_2.alpha = 1f;
                    ABNORMAL_DIGIT_3.alpha = 0f;
                    ABNORMAL_PERCENT.transform.localPosition = new Vector3(75,43,0);
                }
                else if(value < 1000)
                {
                    ABNORMAL_DIGIT_1.spriteName = "Digit_"+Mathf.Floor(value/100);
                    ABNORMAL_DIGIT_1.alpha = 1f;
                    ABNORMAL_DIGIT_2.spriteName = "Digit_"+Mathf.Floor(value/10)%10;
                    ABNORMAL_DIGIT_2.alpha = 1f;
                    ABNORMAL_DIGIT_3.spriteName = "Digit_"+Mathf.Floor(value%10);
                    ABNORMAL_DIGIT_3.alpha = 1f;
                    ABNORMAL_PERCENT.transform.localPosition = new Vector3(100,43,0);
                }
            }
            else
            {
                ABNORMAL_AFFIX.alpha = 0f;
                ABNORMAL_PERCENT.alpha = 0f;
                ABNORMAL_DIGIT_1.alpha = 0f;
                ABNORMAL_DIGIT_2.alpha = 0f;
                ABNORMAL_DIGIT_3.alpha = 0f;
            }

            if(tempStatusEffect._type == "regen")
            {
                ABNORMAL_STATUS.spriteName = "AB_Regeneration";
            }
            else if(tempStatusEffect._type.Contains("poison"))
            {
                ABNORMAL_STATUS.spriteName = "AB_POISON";
            }
            else if(tempStatusEffect._type.Contains("silence"))
            {
                ABNORMAL_STATUS.spriteName = "AB_SILENT";
            }
            else if(tempStatusEffect._type.Contains("sleep"))
            {
                ABNORMAL_STATUS.spriteName = "AB_SLEEP";
            }
            else if(tempStatusEffect._type.Contains("stun"))
            {
                ABNORMAL_STATUS.spriteName = "AB_STUNNED";
            }
            else if(tempStatusEffect._type.Contains("atk_down_rst"))
            {
                ABNORMAL_STATUS.spriteName = "AB_ATK-DOWN";
            }
            else if(tempStatusEffect._type.Contains("def_down_rst"))
            {
                ABNORMAL_STATUS.spriteName = "AB_DEF-DOWN";
            }
        }
        else if(tempStatusEffect._type.Contains("fire") || tempStatusEffect._type.Contains("water") || tempStatusEffect._type.Contains("wind") || tempStatusEffect._type.Contains("earth") || tempStatusEffect._type.Contains("dark") || tempStatusEffect._type.Contains("light"))
        {
            Group_Element.SetActive(true);
            ELE_AFFIX.alpha = 1f;
            ELE_ELEMENT.alpha = 1f;
            if(tempStatusEffect._type.Contains("def"))
            {
                ELE_AFFIX.spriteName = "Affix_DEF";
                ELE_PERCENT.alpha = 1f;
            }
            else if(tempStatusEffect._type.Contains("dmg"))
            {
                ELE_AFFIX.spriteName = "Affix_ATK";
                ELE_PERCENT.alpha = 1f;
            }
            else
            {
                ELE_AFFIX.spriteName = "Affix_OUTPUT";
                ELE_PERCENT.alpha = 0f;
            }
            // The element icon comes from the type's text before its first underscore, so
            // "fire_def" gives "Affix_FIRE". A type with no underscore makes Substring throw.
            // Three digits are shown, with zero hundreds and tens slots hidden.
            ELE_ELEMENT.spriteName = "Affix_"+tempStatusEffect._type.Substring(0,tempStatusEffect._type.IndexOf('_')).ToUpper();
            if(value > 0)
            {
                ELE_ARROW_UP.alpha = 1f;
                ELE_ARROW_DOWN.alpha = 0f;
            }
            else
            {
                ELE_ARROW_UP.alpha = 0f;
                ELE_ARROW_DOWN.alpha = 1f;
            }
            ELE_DIGIT_1.spriteName = "Digit_"+(GetDigit(value,3))+suffixValue;
            ELE_DIGIT_1.alpha = GetAlpha(value,3);
            ELE_DIGIT_2.spriteName = "Digit_"+(GetDigit(value,2))+suffixValue;
            ELE_DIGIT_2.alpha = GetAlpha(value,2);
            ELE_DIGIT_3.spriteName = "Digit_"+(GetDigit(value,1))+suffixValue;
            ELE_DIGIT_3.alpha = 1f;
        }

        Event_Noification_Panel.transform.localScale = new Vector3(1.2f,1.2f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0,0);
        Event_Noification_Panel.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y+0.5f,1);
        TweenAlpha.Begin(Event_Noification_Panel,0.2f,1f);
        
        iTween.MoveBy(Event_Noification_Panel,iTween.Hash(
            "y",-0.1f,
            "time",0.25f,
            "easetype",iTween.EaseType.easeInBounce
        ));
        
        yield return new WaitForSeconds(delay);

        TweenAlpha.Begin(Event_Noification_Panel,0.3f,0f);
        iTween.ScaleTo(Event_Noification_Panel,new Vector3(2,2,1),0.3f);

        yield return new WaitForSeconds(0.3f);

        Event_Noification_Panel.transform.position = new Vector3(-1000,1000,1);

        Group_HP_MP.SetActive(false);
        Group_Move_Speed.SetActive(false);
        Group_Abnormal_Status.SetActive(false);
        Group_Element.SetActive(false);
        Group_Crystal.SetActive(false);
        Group_BaseStat.SetActive(false);
        Group_Critical.SetActive(false);

    }

    /// <summary>
    /// Does nothing when no auto button is assigned.
    /// </summary>
    public void FadeInAutoUI()
    {
        if(autoButton != null)
        if(!autoButton.Get_ButtonActive())
        {
            autoButton.ShowButton();
        }
    }

    public void FadeOutAutoUI()
    {
        if(autoButton != null)
        if(!autoButton.Get_ButtonActive())
        {
            autoButton.HideButton();
        }
    }

    /// <summary>
    /// Shows the walk particle and both UI sides over 0.05 s. An exception, for example from an
    /// unassigned field, is logged and the rest of the method is skipped.
    /// </summary>
    public void FadeInUI()
    {
        try
        {            
            walkParticle.SetActive(true);            
            TweenAlpha.Begin(UI_Leftside,0.05f,1);
            TweenAlpha.Begin(UI_Rightside,0.05f,1);
            if(!autoButton.Get_ButtonActive())
            {
                autoButton.ShowButton();
            }
        }
        catch(System.Exception e)
        {
            Debug.Log("Error "+e);
        }
    }

    public void FadeOutUI()
    {
        try
        {            
          walkParticle.SetActive(false);
          TweenAlpha.Begin(UI_Leftside,0.05f,0);
          TweenAlpha.Begin(UI_Rightside,0.05f,0);

        if(!autoButton.Get_ButtonActive())
        {
            autoButton.HideButton();
        }
        }
        catch(System.Exception e)
        {
            Debug.Log("Error "+e);
        }
    }

    /// <summary>
    /// True when the current sub-stage is already in the character's passed list, which
    /// Change_Dungeon_Level_Event fills as the player leaves each sub-stage.
    /// </summary>
    public bool CheckPassedSubStage()
    {
        return characterManager.GetCurrentPlayerCharacter()._passedSubStageInDungeon.Contains(characterManager.GetCurrentPlayerCharacter()._currentSubStage);
    }

    public Atlas_ItemIcon_Controller Get_AtlasItem()
    {
        return atlas_item_controller;
    }
    
    /// <summary>
    /// Reuses the icon at index or instantiates a new one. A warrior's remaining_dmg_up uses the
    /// immortal sprite. If the sprite is not in the atlas, the icon is destroyed and a reused one
    /// is removed from the list; otherwise it is parented, added if new, and the grid laid out
    /// again.
    /// </summary>
    public void SetBuffIcon(string iconName,int index)
    {
        bool isAddNewIconBuff = false;
        UISprite tempIcon;
        if(index < _buffIconList.Count)
        {
            tempIcon = _buffIconList[index];
        }
        else
        {
            isAddNewIconBuff = true;
            tempIcon = (UISprite)Instantiate(Resources.Load("Prefabs/Battle/Icon/Player_Condition",typeof(UISprite)));
        }
        if(iconName == "remaining_dmg_up" && characterManager.GetCurrentPlayerCharacter()._job.ToLower() == "warrior")
        {
            tempIcon.spriteName = "battle_status_immortal";
        }
        else
        {
            tempIcon.spriteName = "battle_status_"+iconName;
        }
        

        if(tempIcon.GetAtlasSprite() == null)
        {
            Debug.Log("Not Found SpriteName = battle_status_"+iconName);
            if(!isAddNewIconBuff)
                _buffIconList.Remove(tempIcon);
            Destroy(tempIcon.gameObject);

        }
        else
        {
            tempIcon.transform.parent = buffIconParent;
            tempIcon.transform.localScale = new Vector3(1,1,1);
            tempIcon.gameObject.name = "Player_Condition_"+iconName;
            if(isAddNewIconBuff)            
                _buffIconList.Add(tempIcon);
            SetIconPosition();
        }
    }

    /// <summary>
    /// Lays icons in rows of 7, 40 units apart, downward: index 9 goes to column 2, row 1, at
    /// (80,-40).
    /// </summary>
    private void SetIconPosition()
    {
        for(int i = 0;i < _buffIconList.Count;i++)
        {
            if(_buffIconList[i].transform != null)
            {
                int y = Mathf.FloorToInt(i/7);
                _buffIconList[i].transform.localPosition = new Vector3((i%7)*40,-40*y, 0);
            }
        }
    }

    /// <summary>
    /// Shows icons for buffs lasting battle or battle_time, and for regen or anti_status buffs
    /// lasting always or battle. Icon slots are numbered only over the shown buffs, so they stay
    /// packed with no gaps.
    /// </summary>
    public void CheckBuffDataInDungeon()
    {
        int iconPosition = 0;
        for(int i = 0;i < _buffDataList.Count ; i++)
        {
            if(_buffDataList[i]._duration_type == "battle" || _buffDataList[i]._duration_type == "battle_time" || (CheckBuffDataBuffType(_buffDataList[i]._buffType,1) && CheckBuffDurationType(_buffDataList[i]._duration_type,2)))
            {
                SetBuffIcon(_buffDataList[i]._buffIconName,iconPosition++);
            }
        }
    }

    /// <summary>
    /// List number 1 or 2 picks the lookup list. Any other number leaves it null, and Contains then
    /// throws.
    /// </summary>
    private bool CheckBuffDataBuffType(string type,int listNumber)
    {
        List<string> tempList;
        if(listNumber == 1)
        {
            tempList = BUFFDATA_CHECKBUFFTYPE_1;
        }
        else if(listNumber == 2)
        {
            tempList = BUFFDATA_CHECKBUFFTYPE_2;
        }
        else
        {
            tempList = null;
        }

        return tempList.Contains(type);
    }

    private bool CheckBuffDurationType(string durationType,int listNumber)
    {
        List<string> tempList;
        if(listNumber == 1)
        {
            tempList = BUFFDATA_CHECKDURATIONTYPE_1;
        }
        else if(listNumber == 2)
        {
            tempList = BUFFDATA_CHECKDURATIONTYPE_2;
        }
        else
        {
            tempList = null;
        }

        return tempList.Contains(durationType);
    }

    public bool Get_FinishUseItem()
    {
        return dungeon_service.Get_FinishUseItem();
    }

}
