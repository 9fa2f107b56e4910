/*
 * Runs the player character through a battle scene. Start caches scene objects by hierarchy path
 * and loads stats and saved HP from the character manager. It then either hands the wave to the
 * tower controller or spawns monsters through the monster generator. Normal attacks and skills
 * pick a living target with CheckSelectMonster, play an animation or a skill cinematic, and apply
 * damage through the damage calculator; each skill coroutine ends in AdjustRotation, which clears
 * the attack flags and restores the battle UI. Incoming damage flows through getHit or
 * getHitFromEffect into SetHP, which clamps HP and starts the death path (Fallen, then a revive
 * offer or Defeated). Update starts the victory path (StageBossDie or Winpose, then WinposeResult)
 * once remainingMonsters hits zero after the monsters have started, and the GAME_MODE PlayerPrefs
 * string, where empty counts as client, chooses the client or server branch at several points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character_Action : MonoBehaviour
{
    /// <summary>
    /// Cached in Start from a fixed scene path. SettingReportBattle and Calculate_Status fetch it
    /// again when it is null, so both still work if called while this field is unset.
    /// </summary>
    public CharacterManager character_manager;
    /// <summary>
    /// Taken from the object named "Character" in Start; this file does not use it after that.
    /// </summary>
    public Atlas_ItemIcon_Controller atlas_controller;
    public BuffData_Controller buff_controller;
    public TreasureChestBattle_Controller treasureChestBattleController;
    public Character_Face_Expression Character_Face;
    /// <summary>
    /// Sphere panel component; the target's element effect, sphere refills, sphere clearing on
    /// victory and defeat, and combo reset on revive all go through it.
    /// </summary>
    public GenSphere generator;
    /// <summary>
    /// Monster generator on the main camera. Its amount is the monster count that sizes the
    /// per-monster arrays, bounds selectMon and names the objects DestroyAllMonster removes.
    /// </summary>
    public GenMonster genMon;
    /// <summary>
    /// Shield gauge; Start binds it to this character, skills spend mana from it, Revive adds to it
    /// and the server win report reads its guage value.
    /// </summary>
    public Shield_Count shield_guage;
    public TowerOfChampion_Controller towerOfChampionController;
    public PVP_Result_Controller pvpResultController;
    /// <summary>
    /// Attack, block, combo and camera-reset flows live on this component on the main camera; this
    /// class only passes it the character, the target and the action settings.
    /// </summary>
    public Character_Attack characterAttack;
    public Game_ResourcePool_Manager resourcePoolManager;
    /// <summary>
    /// The "Status" child of the current player character model held by the character manager,
    /// which is a different object from statusEffectObject below.
    /// </summary>
    public GameObject statusEffectList;
    /// <summary>
    /// This object's own StatusEffectList child, the same object that holds buff_controller.
    /// </summary>
    public GameObject statusEffectObject;

    private Game_Analytic_Manager Analytic_Controller;
    /// <summary>
    /// Damage calculator. Attack passes an empty skill id and each skill passes its own id; the
    /// skills that hit several monsters also use the list of targets it returns.
    /// </summary>
    private Calculate_Damage damage_controller;
    /// <summary>
    /// Sphere combo counter; its isStop flag is set while the battle UI is faded out or the
    /// character has fallen, and cleared when the UI fades back in.
    /// </summary>
    private Sphere_Combo_Num currentSphereNum;
    /// <summary>
    /// Auto battle button; its active state decides whether AdjustRotation moves to the next target
    /// and whether the fade methods hide or show the button.
    /// </summary>
    private Auto_Battle_Button autoButton;
    /// <summary>
    /// The legacy Animation component on this object. All character clips, such as Idle, Danger,
    /// Hit, Die, Revive, Win and the skill clips, play through it.
    /// </summary>
    private Animation characterAnimation;

    /// <summary>
    /// The three skill buttons are cached in Start while visible. Start may then deactivate the
    /// second and third by job level, and CheckSkill only refreshes the ones still active.
    /// </summary>
    private Skill_Botton Skill_1_Object;
    private Skill_Botton Skill_2_Object;
    private Skill_Botton Skill_3_Object;

    private Game_Sound_Manager SoundManager;
    private Game_Music_Manager MusicManager;

    /// <summary>
    /// Dungeon id of the current stage; Defeated compares it with four fixed ids to choose which
    /// analytics event to send.
    /// </summary>
    public string Stage_main;
    /// <summary>
    /// Stage id of the current stage, copied in Start from the player character.
    /// </summary>
    public string Stage_num;
    /// <summary>
    /// Battle type. "boss" and "special_boss" pick the boss victory path and the boss result
    /// screen, and a non-empty value sets up the treasure chest in client mode.
    /// </summary>
    public string Boss_Type;

    /// <summary>
    /// One slot per monster, sized in CreateMonster to genMon.amount and indexed by Monster.number
    /// minus one; AdjustRotation reads the current target's slot to decide whether auto mode moves
    /// on to the next monster.
    /// </summary>
    public int[] currentDamageAllMonster;
    /// <summary>
    /// One slot per monster, sized in CreateMonster; ClearWinElement zeroes every slot before each
    /// attack and skill.
    /// </summary>
    public int[] winElement;

    /// <summary>
    /// Attack animation variant: Attack sets it to 3 on a critical hit or to 1 or 2 at random, and
    /// SkillSetup sets it to 0.
    /// </summary>
    public int ranAction;
    /// <summary>
    /// Revives still available: MAX_REVIVE minus the character's saved revive count. Fallen offers
    /// a revive only while it is above zero, and RevivePrice reads it.
    /// </summary>
    public int Revive_Remaining;
    /// <summary>
    /// Current HP. SetHP keeps it between 0 and Stat_Hitpoint; Start loads it from the save, and
    /// Winpose writes it to PlayerPrefs and to the server win report.
    /// </summary>
    public int currentHitPoint;
    /// <summary>
    /// Loaded from the saved character in Start. Winpose stores it and adds it to the shield gauge
    /// value for the server win report.
    /// </summary>
    public int currentManaPoint;
    /// <summary>
    /// Read only by the potion branch of the Snoozefox skill after the damage calculation; this
    /// file never writes it.
    /// </summary>
    public int ownDamageHitPoint;
    public int ownDamageManaPoint;
    /// <summary>
    /// Hit counter for the multi-hit skills. Their damage loops repeat while it stays above zero
    /// and never change it themselves, so the damage calculator call inside the loop is what must
    /// bring it down.
    /// </summary>
    public int currentMultiDamageHit;
    public int currentDamage;
    public int exp_earned;
    public int job_exp_earned;
    public int money_earned;

    /// <summary>
    /// BonusSphereDrop uses the Number fields as the number of attempts and the Chance fields as a
    /// percent from 0 to 100 for each attempt.
    /// </summary>
    public float plusPercentHeartSphereNumber;
    public float plusPercentHeartSphereChance;
    public float plusPercentManaSphereNumber;
    public float plusPercentManaSphereChance;

    public float currentComboDuration;

    /// <summary>
    /// Element and attack id passed to the attack and combo flows; this file passes them on without
    /// setting them.
    /// </summary>
    public string current_element;
    public string currentAttackID;

    /// <summary>
    /// Set by SetHP when HP reaches zero and cleared at the end of Revive. While it is set,
    /// SelectActionMode plays nothing but Die and stop-all, and CheckEndBattleCondition reports the
    /// battle as over.
    /// </summary>
    public bool isDead;
    /// <summary>
    /// Set when an attack or skill starts and cleared in AdjustRotation. While it is set, hits do
    /// not interrupt with the Hit clip, and SetCharacterIdelAnimation queues its idle clip rather
    /// than cross-fading at once.
    /// </summary>
    public bool isAttacking;
    /// <summary>
    /// Cleared in AdjustRotation; while it is set, CheckDeadlyCropAction refuses the deadly crop
    /// hop.
    /// </summary>
    public bool isCombo;
    /// <summary>
    /// Set by SkillSetup and cleared in AdjustRotation. It keeps SetHP and
    /// SetCharacterIdelAnimation from changing the idle clip during a skill cinematic.
    /// </summary>
    public bool isSkilling;
    /// <summary>
    /// While set, getHit takes the block branch, with half or buff-adjusted damage and block
    /// effects. SkillSetup clears it.
    /// </summary>
    public bool isBlock;
    /// <summary>
    /// Cleared before the damage calculation in Attack and read just after it, so only that call
    /// can turn it on for the animation choice.
    /// </summary>
    public bool isCritical;
    public bool isCalculateElement;
    public bool haveBomb;
    /// <summary>
    /// Set as soon as victory is detected, and again by Winpose. It stops the victory check in
    /// Update from firing twice and makes CheckEndBattleCondition report the battle as over.
    /// </summary>
    public bool isWinning;
    public bool isExtraParticle;
    /// <summary>
    /// Set by AutoBlock when a block notice is due and cleared at the end of getHit, so it covers
    /// at most one incoming hit.
    /// </summary>
    public bool autoBlock;
    /// <summary>
    /// Set on the last line of Start, after every cached reference and UI binding is ready.
    /// </summary>
    public bool isGetComponent;
    /// <summary>
    /// Set only when a boss battle is won while GAME_MODE is "SERVER".
    /// </summary>
    public bool isCanUpdateTutorial;

    /// <summary>
    /// The character's position when Start ran.
    /// </summary>
    public Vector3 startPosition;
    /// <summary>
    /// Position the character moves to for a normal attack, computed in Attack from the target's
    /// position and scale.
    /// </summary>
    private Vector3 Attack_pos;

    private int TapCount;
    /// <summary>
    /// Revive limit per battle: Start and Revive subtract the saved revive count from it, and
    /// RevivePrice derives the diamond cost from how many revives are used.
    /// </summary>
    private int MAX_REVIVE = 3;
    /// <summary>
    /// Set by Defeated so Update keeps turning the result camera after a loss, just as isWinning
    /// does after a win.
    /// </summary>
    private bool defeated;
    /// <summary>
    /// Turned on by Defeated and Winpose; while it is on, Update spins Winning_Cam_Target, and with
    /// it the parented main camera, at 15 degrees per second.
    /// </summary>
    private bool isRotateWinningCam;

    /// <summary>
    /// The shield button; AutoBlock places its guard notice at this button's position.
    /// </summary>
    private GameObject Shield_Object;

    /// <summary>
    /// The Stat_ block is filled by Calculate_Status from the character manager's current status
    /// strings, except the two experience values, which Start parses from the save.
    /// </summary>
    public int Stat_CurrentExp;
    public int Stat_CurrentJobExp;
    public int Stat_Level;
    public int Stat_Job_level;
    public int Stat_Hitpoint;
    public int Stat_Manapoint;
    public int Stat_Attack;
    public int Stat_Attack_Error;
    public int Stat_Defence;
    public int Stat_Critical_chance;
    public int Stat_Critical_damage;
    public int Stat_MP_Drop_Rate;
    public int Stat_HP_Drop_Rate;
    public int Stat_MP_Drop_Amount;
    public int Stat_HP_Drop_Amount;
    /// <summary>
    /// Fixed at 5 by Calculate_Status, whatever the character data holds.
    /// </summary>
    public int Stat_Sphere;
    public int Stat_Fire_Chance;
    public int Stat_Water_Chance;
    public int Stat_Wind_Chance;
    public int Stat_Earth_Chance;
    public int Stat_Light_Chance;
    public int Stat_Dark_Chance;
    public int Stat_Fire_DMG;
    public int Stat_Water_DMG;
    public int Stat_Wind_DMG;
    public int Stat_Earth_DMG;
    public int Stat_Light_DMG;
    public int Stat_Dark_DMG;
    public int Stat_Fire_DEF;
    public int Stat_Water_DEF;
    public int Stat_Wind_DEF;
    public int Stat_Earth_DEF;
    public int Stat_Light_DEF;
    public int Stat_Dark_DEF;
    public int Stat_Poison_Resis;
    public int Stat_Stun_Resis;
    public int Stat_Sleep_Resis;
    public int Stat_Silent_Resis;
    public int Stat_Weaponbreak_Resis;
    public int Stat_Shieldbreak_Resis;
    public string Stat_Class;
    public string Stat_Sex;

    /// <summary>
    /// Monsters of the current wave, filled by the generator callback in CreateMonster; selectMon
    /// and Monster.number are 1-based positions in it.
    /// </summary>
    public List<Monster_Action> AllMonster;
    /// <summary>
    /// The current target, set by CheckSelectMonster. Skills, bonus sphere changes and the troll
    /// reflect effect act on this monster.
    /// </summary>
    public Monster_Action Monster;
    /// <summary>
    /// Living monsters left. Start of the victory path and CheckEndBattleCondition both key on it
    /// reaching zero, and CheckSelectMonster only searches for a target while it is positive.
    /// </summary>
    public int remainingMonsters;
    /// <summary>
    /// 1-based index of the current target in AllMonster; CheckSelectMonster wraps it back to 1
    /// once it passes genMon.amount.
    /// </summary>
    public int selectMon;
    /// <summary>
    /// Update only checks for victory while this is true; the tower branch clears it after ending a
    /// wave.
    /// </summary>
    public bool isMonsterStart;

    private Lock_Controller Target_Select;

    /// <summary>
    /// Parallel lists built by SettingReportBattle: an item id and its amount at the same index.
    /// </summary>
    public List<string> dropListItemID;
    public List<int> dropListAmount;
    /// <summary>
    /// Count of entries in dropListItemID after SettingReportBattle; in client mode these are
    /// distinct item ids.
    /// </summary>
    public int LootCount;

    public UIRoot cameraRoot;
    /// <summary>
    /// Separate camera for skill cinematics, disabled in Start and enabled only while a skill
    /// coroutine runs.
    /// </summary>
    private Camera skillCamera;
    private Collider colliderUICamera;
    private GameObject UI_Camera;
    private GameObject Winning_Cam_Target;
    private GameObject SkillCameraAnimator;

    /// <summary>
    /// Where the character stood before being moved off-stage for a skill; skill coroutines put the
    /// character back here.
    /// </summary>
    private Vector3 originalCharacterPosition;
    /// <summary>
    /// SetCameraFOV fills FOV and EndFOV; Update lowers FOV toward EndFOV while isChangingFOV is
    /// set.
    /// </summary>
    private float EndFOV;
    private float FOV;
    private bool isChangingFOV;

    public GameObject Music;
    public GameObject Block_success;
    public GameObject Block_Effect;
    public GameObject DAMAGEPOINT;
    public GameObject extraParticle;

    private List<GameObject> amplifySubEffect;
    /// <summary>
    /// The "CurrentCombo" object, cached the first time it is found so fadeInBattleUI can
    /// reactivate it after it was hidden.
    /// </summary>
    private GameObject comboParticle;
    private GameObject amplifyEffect;

    private UISprite Skill_1_Icon;
    private UISprite Skill_2_Icon;
    private UISprite Skill_3_Icon;
    private UISprite Class_Icon;
    private UISprite Pre_result;
    private Battle_Result_Controller Result_Controller;
    private UILabel Result_Header;
    public bool isSkip;
    public UILabel hp_Label;
    public GameObject Player_HP_Panel;
    public GameObject Monster_HP_Panel;
    public GameObject Shield_Panel;
    public GameObject Skill_Panel;
    public GameObject Sphere_Panel;
    public GameObject Next_Sphere_Panel;
    public GameObject Next_Sphere_Slot_Panel;
    public GameObject Victory_Text;
    public GameObject Combination_Num_Panel;
    public GameObject Revive_Panel;
    public GameObject Right_Panel;
    public GameObject Tower_Panel;
    /// <summary>
    /// Five current-HP and five max-HP digit widgets, found by numbered names in Start, plus the
    /// bar below; SetHPUI binds them and UpdateHPUI redraws them.
    /// </summary>
    private Hitpoint_UI[] UI_CurrentHP;
    private Hitpoint_UI[] UI_MaxHP;
    private Hitpoint_UI UI_BarHP;
    private UILabel ReviveText;
    private GameObject Warrior_Combo_Panel;
    private GameObject Mage_Combo_Panel;
    private GameObject Ranger_Combo_Panel;
    private GameObject Thief_Combo_Panel;

    public List<string> monsterName;
    public List<string> monsterID;
    public List<int> monsterAmount;

    /// <summary>
    /// Seconds since the last tower wave was cleared; Update waits until it passes 1.5 before
    /// ending the wave.
    /// </summary>
    private float WaitTowerTime;

    void Start()
    {
        // GameObject.Find only returns active objects, so every panel cached here must be active
        // when Start runs; panels hidden later keep their cached reference.
        Music = GameObject.Find("Music");
        UI_Camera = GameObject.Find("UI/Camera");
        Winning_Cam_Target = GameObject.Find("All_Point/Cam_Rotate_point");
        SkillCameraAnimator = GameObject.Find("All_Point/SkillPoint/Skill_Camera_Animator");

        // The managers are looked up once here and reused; Calculate_Status and
        // SettingReportBattle look up the character manager again if it is null.
        character_manager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
        resourcePoolManager = GameObject.Find("Game_ResourcePool_Manager").GetComponent<Game_ResourcePool_Manager>();
        Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
        MusicManager = GameObject.Find("Game_Music_Manager").GetComponent<Game_Music_Manager>();

        // The main camera holds the monster generator, the damage calculator and the attack flow
        // component.
        genMon = GameObject.Find("Main Camera").GetComponent<GenMonster>();
        generator = GameObject.Find("UI/Camera/Anchor/Sphere_Panel").GetComponent<GenSphere>(); //Setting Up Generator Script
        shield_guage = GameObject.Find("UI/Camera/Anchor/Player_HP_Panel/Shield_Panel/Shield_Guage").GetComponent<Shield_Count>();
        damage_controller = GameObject.Find("Main Camera").GetComponent<Calculate_Damage>();
        characterAnimation = gameObject.GetComponent<Animation>();
        characterAttack = GameObject.Find("Main Camera").GetComponent<Character_Attack>();
        Target_Select = GameObject.Find("All_Target_Lock").GetComponent<Lock_Controller>();
        atlas_controller = GameObject.Find("Character").GetComponent<Atlas_ItemIcon_Controller>();
        Result_Controller = GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<Battle_Result_Controller>();
        treasureChestBattleController = GameObject.Find("Treasure_Chest_Camera").GetComponent<TreasureChestBattle_Controller>();
        towerOfChampionController = GameObject.Find("UI/Camera").GetComponent<TowerOfChampion_Controller>();
        pvpResultController = GameObject.Find("UI/Camera/Anchor/PVP_Result_Panel").GetComponent<PVP_Result_Controller>();
        currentSphereNum = GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Combination_Num_Panel").GetComponent<Sphere_Combo_Num>();
        autoButton = GameObject.Find("UI/Camera/Anchor/AutoPlay_Panel/Auto_Button").GetComponent<Auto_Battle_Button>();

        Shield_Object = GameObject.Find("Sphere_Panel/Shield_Button");

        Character_Face = gameObject.GetComponent<Character_Face_Expression>();
        // The buff controller lives on this object's StatusEffectList child and receives this
        // character at the SetPlayerData call below.
        buff_controller = transform.Find("StatusEffectList").GetComponent<BuffData_Controller>();
        statusEffectList = character_manager.GetCurrentPlayerCharacter().gameObject.transform.Find("Status").gameObject;
        statusEffectObject = transform.Find("StatusEffectList").gameObject;

        colliderUICamera = UI_Camera.GetComponent<Collider>();
        // The skill camera stays off until a skill coroutine turns it on, so the main camera
        // renders normal play.
        skillCamera = GameObject.Find("All_Point/SkillCamera").GetComponent<Camera>();
        skillCamera.enabled = false;
        buff_controller.SetPlayerData(this);


        // The chest controller gathers its components while its object is still active, and only
        // then is that object hidden until treasure is set up.
        treasureChestBattleController.GetAllComponent();
        treasureChestBattleController.gameObject.SetActive(false);
        Result_Header = GameObject.Find("Result_Panel/UI_Panel/Header").GetComponent<UILabel>();
        ReviveText = GameObject.Find("UI/Camera/Anchor/Revive_Panel/Text").GetComponent<UILabel>();
        Pre_result = GameObject.Find("UI/Camera/Anchor/Pre_Result_Panel/Victory").GetComponent<UISprite>();

        // The skill buttons are found while all three are visible; the job level check near the
        // end of Start may deactivate two of them afterwards.
        Skill_1_Object = GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill1").GetComponent<Skill_Botton>();
        Skill_2_Object = GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill2").GetComponent<Skill_Botton>();
        Skill_3_Object = GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill3").GetComponent<Skill_Botton>();
        Skill_1_Icon = GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill1/Skill1_Sprite").GetComponent<UISprite>();
        Skill_2_Icon = GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill2/Skill2_Sprite").GetComponent<UISprite>();
        Skill_3_Icon = GameObject.Find("UI/Camera/Anchor/Skill_Panel/Skill3/Skill3_Sprite").GetComponent<UISprite>();

        UI_BarHP = GameObject.Find("UI/Camera/Anchor/Player_HP_Panel/HP_Bar").GetComponent<Hitpoint_UI>();
        // Five digit slots each for current and max HP; the loop below finds them by the index in
        // their name.
        UI_CurrentHP = new Hitpoint_UI[5];
        UI_MaxHP = new Hitpoint_UI[5];
        for (int i = 0; i < UI_CurrentHP.Length; i++)
        {
            UI_CurrentHP[i] = GameObject.Find("UI/Camera/Anchor/Player_HP_Panel/Cur_Digit_" + i).GetComponent<Hitpoint_UI>();
            UI_MaxHP[i] = GameObject.Find("UI/Camera/Anchor/Player_HP_Panel/Max_Digit_" + i).GetComponent<Hitpoint_UI>();
        }

        Player_HP_Panel = GameObject.Find("UI/Camera/Anchor/Player_HP_Panel");
        Monster_HP_Panel = GameObject.Find("UI/Camera/Anchor/Monster_HP_Panel");
        Shield_Panel = GameObject.Find("UI/Camera/Anchor/Player_HP_Panel/Shield_Panel");
        Skill_Panel = GameObject.Find("UI/Camera/Anchor/Skill_Panel");
        Sphere_Panel = GameObject.Find("UI/Camera/Anchor/Sphere_Panel");
        Next_Sphere_Panel = GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Next_Sphere_Panel");
        Next_Sphere_Slot_Panel = GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Next_Sphere_Panel/Next_Sphere_Slot_Panel");
        Victory_Text = GameObject.Find("UI/Camera/Anchor/Pre_Result_Panel/Victory");
        Combination_Num_Panel = GameObject.Find("UI/Camera/Anchor/Sphere_Panel/Combination_Num_Panel");
        Revive_Panel = GameObject.Find("UI/Camera/Anchor/Revive_Panel");
        cameraRoot = GameObject.Find("UI").GetComponent<UIRoot>();
        Right_Panel = GameObject.Find("UI/Camera/Anchor/Right_Panel");

        // All four class combo panels are hidden below and then only the one matching Stat_Class
        // is turned back on.
        Warrior_Combo_Panel = GameObject.Find("UI/Camera/Anchor/Pause_Panel/Combo_Panel_Warrior");
        Mage_Combo_Panel = GameObject.Find("UI/Camera/Anchor/Pause_Panel/Combo_Panel_Mage");
        Ranger_Combo_Panel = GameObject.Find("UI/Camera/Anchor/Pause_Panel/Combo_Panel_Ranger");
        Thief_Combo_Panel = GameObject.Find("UI/Camera/Anchor/Pause_Panel/Combo_Panel_Thief");

        Tower_Panel = GameObject.Find("UI/Camera/Anchor/Tower_Rank_Panel");

        // Stage, battle type, sex and class come from the current player character; Stat_Class is
        // read again by Calculate_Status.
        Stage_main = character_manager.GetCurrentPlayerCharacter()._currentDungeon;
        Stage_num = character_manager.GetCurrentPlayerCharacter()._currentStage;
        Boss_Type = character_manager.GetCurrentPlayerCharacter()._currentBattleType;
        // Example: a saved revive count of 1 gives 3 - 1 = 2 revives left.
        Revive_Remaining = MAX_REVIVE - character_manager._playerList[character_manager.characterIndex]._currentReviveCount;
        Stat_Sex = character_manager.GetCurrentPlayerCharacter()._gender;
        Stat_Class = character_manager.GetCurrentPlayerCharacter()._job;

        startPosition = transform.position;

        // In tower mode the tower controller drives waves; in every other mode this object spawns
        // monsters itself and hides the tower panel.
        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
        {
            towerOfChampionController.StartTower(this);
        }
        else
        {
            Tower_Panel.SetActive(false);
            StartCoroutine(CreateMonster());
        }

        // The guild boss display is hidden for every mode except "guildboss".
        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "guildboss")
            GuildBoss_Controller.instance.HideGuildBoss();

        // Client mode (or no mode saved) prepares the treasure chest for any battle with a battle
        // type set.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if (Boss_Type != string.Empty)
            {
                treasureChestBattleController.Setting_Treasure();
            }
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so missing or zero levels are stored as
        // 1.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if (PlayerPrefs.GetInt("Stat_Job_Level") <= 0) PlayerPrefs.SetInt("Stat_Job_Level", 1);
            if (PlayerPrefs.GetInt("Stat_Level") <= 0) PlayerPrefs.SetInt("Stat_Level", 1);
        }

        // Stats must be computed before the saved HP is read, because the cap just below compares
        // against Stat_Hitpoint.
        Calculate_Status();

        // These save fields are strings; int.Parse throws if one is not a whole number.
        Stat_CurrentExp = int.Parse(character_manager._playerList[character_manager.characterIndex]._exp);
        Stat_CurrentJobExp = int.Parse(character_manager._playerList[character_manager.characterIndex]._exp_job);
        currentHitPoint = int.Parse(character_manager._playerList[character_manager.characterIndex]._currentHitpoint);
        currentManaPoint = int.Parse(character_manager._playerList[character_manager.characterIndex]._currentManaPoint);

        // Saved HP above the current maximum, for example after equipment changed, is lowered to
        // the maximum and the lowered value is stored.
        if (currentHitPoint > Stat_Hitpoint)
        {
            currentHitPoint = Stat_Hitpoint;
            PlayerPrefs.SetInt("CurrentHitPoint", currentHitPoint);
        }

        // Concatenating with an empty string turns a null class or sex into an empty string rather
        // than null.
        Character_Face.CurrentClass = "" + Stat_Class;
        Character_Face.CurrentSex = "" + Stat_Sex;

        Warrior_Combo_Panel.SetActive(false);
        Mage_Combo_Panel.SetActive(false);
        Ranger_Combo_Panel.SetActive(false);
        Thief_Combo_Panel.SetActive(false);

        // Class names compare without case; any other class keeps the default skill icons and
        // shows no combo panel.
        if (Stat_Class.ToLower() == "warrior")
        {
            Skill_1_Icon.spriteName = "Skill_2101";
            Skill_2_Icon.spriteName = "Skill_2102";
            Skill_3_Icon.spriteName = "Skill_2103";
            Warrior_Combo_Panel.SetActive(true);
        }
        else if (Stat_Class.ToLower() == "mage")
        {
            Skill_1_Icon.spriteName = "Skill_2201";
            Skill_2_Icon.spriteName = "Skill_2202";
            Skill_3_Icon.spriteName = "Skill_2203";
            Mage_Combo_Panel.SetActive(true);
        }
        else if (Stat_Class.ToLower() == "ranger")
        {
            Skill_1_Icon.spriteName = "Skill_2401";
            Skill_2_Icon.spriteName = "Skill_2402";
            Skill_3_Icon.spriteName = "Skill_2403";
            Ranger_Combo_Panel.SetActive(true);
        }
        else if (Stat_Class.ToLower() == "thief")
        {
            Skill_1_Icon.spriteName = "Skill_2301";
            Skill_2_Icon.spriteName = "Skill_2302";
            Skill_3_Icon.spriteName = "Skill_2303";
            Thief_Combo_Panel.SetActive(true);
        }

        // The digit widgets must be bound to this character before UpdateHPUI reads from it; the
        // shield gauge is started after the HP display.
        SetHPUI();
        UpdateHPUI();
        shield_guage.StartShield(this);

        // Job level gates the skill buttons. Below 10, or for the legend sex, skills 2 and 3 are
        // hidden; from 10 to 14 only skill 3 is hidden. Example: job level 12 leaves skills 1 and
        // 2.
        int tempJobLevel = int.Parse(character_manager._playerList[character_manager.characterIndex]._lv_job);
        if (tempJobLevel < 10 || Stat_Sex.ToLower() == "legend")
        {
            Skill_2_Object.gameObject.SetActive(false);
            Skill_3_Object.gameObject.SetActive(false);
        }
        else if (tempJobLevel >= 10 && tempJobLevel < 15)
        {
            Skill_3_Object.gameObject.SetActive(false);
        }

        // CheckSkill binds and checks only the buttons still active after the job level gate.
        CheckSkill();
        // Set last, once every reference above is in place.
        isGetComponent = true;
    }

    void Update()
    {
        // SetCameraFOV starts this zoom: FOV drops by 4 per second each frame until it reaches
        // EndFOV, so 60 to 40 takes about five seconds.
        if (isChangingFOV)
        {
            if (FOV > EndFOV)
            {
                FOV -= Time.deltaTime * 4.0f;
                Camera.main.fieldOfView = FOV;
            }
            else
            {
                // When the zoom ends, the main camera moves and turns to the battle view over one
                // second, and iTween then calls StartBattle on this object by name.
                iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(-7, 0.3f, 5.3f), "time", 1, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true, "oncomplete", "StartBattle", "oncompletetarget", gameObject));
                iTween.RotateTo(Camera.main.gameObject, iTween.Hash("rotation", new Vector3(0, 122, 0), "time", 1, "easetype", iTween.EaseType.easeInOutQuad, "islocal", true));
                // Clearing the flag makes the camera move start only once per SetCameraFOV call.
                isChangingFOV = false;
            }
        }

        // Victory check: no monsters left, not already winning, and the wave has started, so the
        // empty count before spawning does not count as a win.
        if (remainingMonsters == 0 && !isWinning && isMonsterStart)
        {
            // A leftover combo name display is removed before the win sequence.
            if (GameObject.Find("ComboNameDisplay") != null)
            {
                Destroy(GameObject.Find("ComboNameDisplay"));
            }
            if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
            {
                // Tower mode waits 1.5 seconds of frame time after the last kill, then ends the
                // wave, hides the target and schedules the monsters for destruction.
                if (WaitTowerTime < 1.5f)
                {
                    WaitTowerTime += Time.deltaTime;
                }
                else
                {
                    towerOfChampionController.EndWave();
                    isMonsterStart = false;
                    DestroyAllMonster();
                    WaitTowerTime = 0;
                    // Setting isWinning stops this branch from running again until another part of
                    // the game clears it.
                    isWinning = true;
                    Target_Select.HideTarget();
                }
            }
            else
            {
                // Outside tower mode, isWinning is set in the same frame the win is found, so the
                // coroutines below start only once.
                Target_Select.HideTarget();
                isWinning = true;

                // The battle music starts fading out over two seconds.
                StartCoroutine(MusicManager.VolumeTo_Source01(1.0f, 0.0f, 2.0f));
                // A boss battle with no play mode set gets the boss death cinematic; boss battles
                // in any named mode, and all other battles, go straight to Winpose.
                if (Boss_Type == "boss" || Boss_Type == "special_boss")
                {
                    if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == string.Empty)
                    {
                        StartCoroutine(MusicManager.VolumeTo_Source01(1.0f, 0.0f, 4.0f));
                        iTween.Stop(Camera.main.gameObject);
                        // Camera tweens are stopped first so the death cinematic can place the
                        // main camera itself.
                        StartCoroutine("StageBossDie");
                    }
                    else
                    {
                        StartCoroutine(Winpose());
                    }
                }
                else
                {
                    StartCoroutine(Winpose());
                }
            }
        }
        else if (isWinning || defeated)
        {
            // After a win or loss the orbit point turns 15 degrees per second, a full turn every
            // 24 seconds, carrying the parented main camera.
            if (isRotateWinningCam)
            {
                Winning_Cam_Target.transform.Rotate(new Vector3(0, 15 * Time.deltaTime, 0));
            }
        }
    }

    /// <summary>
    /// Makes Monster the first living monster at or after selectMon, wrapping from the last index
    /// back to 1, and shows its element on the sphere panel. Example with 3 monsters and monster 3
    /// dead: selectMon 3 fails, moves to 4, wraps to 1, and monster 1 is chosen if alive.
    /// </summary>
    public void CheckSelectMonster()
    {
        // selectMon can be pushed past the end by callers that add to it, so it is wrapped to 1
        // before use.
        if (selectMon > genMon.amount)
        {
            selectMon = 1;
        }
        // Monster is set before the loop so it has a value even when no monsters remain and the
        // loop is skipped.
        Monster = AllMonster[selectMon - 1];
        while (remainingMonsters > 0)
        {
            Monster = AllMonster[selectMon - 1];
            if (Monster.current_hitpoint > 0)
            {
                break;
            }

            // The search advances one slot at a time and wraps to 1 after the last monster.
            selectMon++;

            if (selectMon > genMon.amount)
            {
                selectMon = 1;
            }
        }

        if (remainingMonsters > 0)
            Monster = AllMonster[selectMon - 1];

        // The sphere panel's element effect follows whichever monster ends up selected.
        generator.SetElementEffect(Monster.element);
    }

    /// <summary>
    /// Starts a normal attack: it resets the per-attack flags, picks the target, works out where to
    /// stand, runs the damage calculation, and hands the animation to the attack flow with a speed
    /// variant based on the critical result.
    /// </summary>
    public void Attack()
    {
        // Nothing happens once the character is dead, the battle is won or no monsters remain.
        if (CheckEndBattleCondition()) return;

        ClearWinElement();
        isCritical = false;
        isAttacking = true;
        isCalculateElement = true;
        CheckSelectMonster();

        // The monster named Belphegor gets one fixed attack spot, while every other target gets a
        // spot computed from its position and scale.
        if (Monster.Monster_name == "Belphegor")
        {
            Attack_pos = new Vector3(0.0f, 0.0f, -13.0f);
        }
        else
        {
            // The spot ends up at the larger of the character's x and the monster's x minus
            // scale/25 minus 2.5, so the character never steps backward. Example: monster x 10,
            // scale 25, character x 0 gives 10 - 1 = 9, then 9 - 2.5 = 6.5; with the character at
            // x 8 instead, 8 + 2.5 - 2.5 = 8.
            if (Monster.transform.position.x - (Monster.transform.localScale.x / 25.0f) - 2.5f < transform.position.x)
            {
                Attack_pos = new Vector3(transform.position.x + 2.5f, Monster.transform.position.y, Monster.transform.position.z);
            }
            else
            {
                Attack_pos = new Vector3(Monster.transform.position.x - (Monster.transform.localScale.x / 25.0f), Monster.transform.position.y, Monster.transform.position.z);
            }

            Attack_pos.x -= 2.5f;
            // A warrior keeps its own height rather than the monster's height.
            if (Stat_Class.ToLower() == "warrior") Attack_pos = new Vector3(Attack_pos.x, transform.position.y, Attack_pos.z);
        }


        // Turns at once to face the attack spot at ground height.
        iTween.LookTo(gameObject, new Vector3(Attack_pos.x, 0, Attack_pos.z), 0);
        // An empty skill id asks the damage calculator for a normal attack; it may set isCritical,
        // which is read just below.
        damage_controller.Calculate_Player_Damage("", Monster);

        // if critical enabled then use fastest action/animation
        if (isCritical)
        {
            ranAction = 3;      // do..3 which is fastest action
        }
        else
        {              // if critical unabled then random action
            ranAction = Random.Range(1, 3);       // do..1 or do..2 which random speed
        }

        Character_Face.CallAction("attack");
        // The attack flow receives the character, the target, the speed variant and the current
        // element; the final argument is 0 for normal attacks.
        characterAttack.Character_Attack_Flow(gameObject, Monster.gameObject, true, ranAction, current_element, 0);
    }

    /// <summary>
    /// Block timing and animation run in the attack flow's block coroutine.
    /// </summary>
    public void Block()
    {
        Debug.Log("Block");
        StartCoroutine(characterAttack.Character_Block_Flow(gameObject, true));
    }

    /// <summary>
    /// Only when not already blocking: marks the next hit as an auto block and shows a guard notice
    /// at the shield button if a block is possible and the block notice setting is "on" or has
    /// never been saved.
    /// </summary>
    public void AutoBlock()
    {
        if (isBlock == false)
        {

            autoBlock = true;

            if (Skill_1_Object.attack_controller.CanBlock())
            {
                if (PlayerPrefs.GetString("blocknoti") == "on" || PlayerPrefs.GetString("blocknoti") == string.Empty)
                {
                    GameObject notiblock = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Effect/Battle/Battle_Guard_Notify"));
                    notiblock.transform.position = Shield_Object.transform.position;
                }
            }
        }

    }

    /// <summary>
    /// Runs the combo flow on the current target with the current attack id and element, without
    /// choosing a new target first.
    /// </summary>
    public void UseCombo()
    {
        if (CheckEndBattleCondition()) return;

        characterAttack.Character_Skill_Flow(gameObject, Monster.gameObject, true, currentAttackID, current_element);
    }

    /// <summary>
    /// Common ending for attacks and skills. It turns the character back to 90 degrees, clears the
    /// action flags, refills spheres, restores the battle UI while monsters remain, and in auto
    /// mode may move on to the next target.
    /// </summary>
    public void AdjustRotation()
    {
        transform.eulerAngles = new Vector3(0f, 90f, 0f);

        // isSkilling is copied before being cleared so the end-of-skill face and idle animation
        // run only after a skill.
        bool cacheIsSkilling = isSkilling;

        isSkilling = false;
        isCombo = false;
        isAttacking = false;

        generator.RefilSphereList();

        if (cacheIsSkilling)
        {
            Character_Face.CallAction("endskill");
            SetCharacterIdelAnimation();
        }

        // With monsters left, the UI camera collider is turned off and the battle panels fade back
        // in.
        if (remainingMonsters > 0)
        {
            colliderUICamera.enabled = false;
            fadeInBattleUI();
        }

        // In auto battle, a current target whose damage slot holds -1 or 1 makes the selection
        // move to the next living monster.
        if (autoButton.Get_ButtonActive())
        {
            if (currentDamageAllMonster[Monster.number - 1] == -1 || currentDamageAllMonster[Monster.number - 1] == 1)
            {
                selectMon += 1;
                CheckSelectMonster();
            }
        }
    }

    /// <summary>
    /// Binds each digit widget and the bar to this character; this must run once before UpdateHPUI.
    /// </summary>
    private void SetHPUI()
    {
        for (int i = 0; i < UI_CurrentHP.Length; i++)
        {
            UI_CurrentHP[i].SetComponent(this);
            UI_MaxHP[i].SetComponent(this);
        }
        UI_BarHP.SetComponent(this);
    }

    /// <summary>
    /// Redraws all ten digit widgets and the bar from this character's values.
    /// </summary>
    private void UpdateHPUI()
    {
        for (int i = 0; i < UI_CurrentHP.Length; i++)
        {
            UI_CurrentHP[i].UpdateHPUI();
            UI_MaxHP[i].UpdateHPUI();
        }
        UI_BarHP.UpdateHPUI();
    }

    /// <summary>
    /// Adds amount to HP (negative to damage), caps it at Stat_Hitpoint, applies the minimum HP
    /// rule for the legend sex and two fixed stages, then starts the death sequence or picks the
    /// Danger or Idle stance. Example: HP 100, max 120, amount 50 gives 120.
    /// </summary>
    public void SetHP(int amount)
    {
        int calHP;
        if (currentHitPoint + amount > Stat_Hitpoint)
        {
            calHP = Stat_Hitpoint;
        }
        else
        {
            calHP = currentHitPoint + amount;
        }

        // For the legend sex and the two listed stage ids, HP cannot drop below a tenth of max.
        // Example: max 505 gives a floor of 50.5, so a result of 10 becomes 50.
        if (Stat_Sex.ToLower() == "legend" ||
                character_manager.GetCurrentPlayerCharacter()._currentStage == "1010000" ||
                character_manager.GetCurrentPlayerCharacter()._currentStage == "1010001")
        {
            if (calHP < (Stat_Hitpoint / 10.0f))
            {
                calHP = (int)(Stat_Hitpoint / 10.0f);
            }
        }

        currentHitPoint = calHP;
        // At zero or below, HP is held at 0, isDead is set, all clips stop and Die is queued; both
        // calls pass the dead guard in SelectActionMode, and tweens on this object stop before
        // Fallen starts.
        if (currentHitPoint <= 0)
        {
            isDead = true;
            currentHitPoint = 0;
            Character_Face.CallAction("dead");
            SelectActionMode(5, 0, string.Empty);
            SelectActionMode(3, 0.1f, "Die");
            iTween.Stop(gameObject);
            StartCoroutine(Fallen());
        }
        else if (CheckStandAnimation())
        {
            Character_Face.Character_Condition = "Danger";
            if (!isSkilling) GetComponent<Animation>().CrossFadeQueued("Danger", 0.1f);
        }
        else
        {
            Character_Face.Character_Condition = "Normal";
            if (!isSkilling) GetComponent<Animation>().CrossFadeQueued("Idle", 0.1f);
        }

        // The HP display is redrawn after every change, including death.
        UpdateHPUI();
    }

    /// <summary>
    /// Spawns a damage number over this character. It converts the world position to screen pixels
    /// measured from the center, scales them to the UI root's manual size, and parents the number
    /// to the UI camera with a small random offset.
    /// </summary>
    private Damage_Num SetTextDamagePosition()
    {
        GameObject Temp = Instantiate(DAMAGEPOINT) as GameObject;
        // Given its own object, CalculateDistantRatio compares the character with itself, so the
        // number keeps its prefab scale.
        Temp.transform.localScale *= CalculateDistantRatio(gameObject);

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // Ratio of UI units to screen pixels. Example: a manual width of 1280 on a 640-pixel-wide
        // screen gives 2 horizontally.
        Vector3 sizePoint = new Vector3(cameraRoot.manualWidth / (float)Camera.main.pixelWidth, cameraRoot.manualHeight / (float)Camera.main.pixelHeight, 1f);
        float width = Camera.main.pixelWidth / 2;
        float height = Camera.main.pixelHeight / 2;

        // Screen coordinates are shifted so the center is the origin and then scaled. Example: x
        // 400 on a 640-wide screen becomes 80, then 160 UI units.
        screenPoint = new Vector3(screenPoint.x - width, screenPoint.y - height, screenPoint.z);
        screenPoint = new Vector3(screenPoint.x * sizePoint.x, screenPoint.y * sizePoint.y, screenPoint.z);

        Temp.transform.parent = UI_Camera.transform;
        // The integer Random.Range excludes its upper bound, so the number lands 15 left to 14
        // right and 150 to 179 units above the character's screen point.
        Temp.transform.localPosition = new Vector3(screenPoint.x + Random.Range(-15, 15), screenPoint.y + Random.Range(150, 180), screenPoint.z);

        return Temp.GetComponent<Damage_Num>();
    }

    /// <summary>
    /// Ratio of the character's distance to the camera over obj's distance, clamped to 0.55 to 1.
    /// Example: character 10 away and obj 20 away gives 0.5, raised to 0.55.
    /// </summary>
    public float CalculateDistantRatio(GameObject obj)
    {
        float position_Player = Vector3.Distance(gameObject.transform.position, Camera.main.transform.position);
        float position_Monster = Vector3.Distance(obj.transform.position, Camera.main.transform.position);
        float distant = position_Player / position_Monster;

        if (distant < 0.55f) distant = 0.55f;
        else if (distant > 1f) distant = 1.0f;

        return distant;
    }

    /// <summary>
    /// Applies a hit from a monster. A block uses the defend check or half damage; an unblocked hit
    /// uses the hit check, which can cancel it. Damage is clamped to 1 to 99999, effects and sounds
    /// play, and HP drops through SetHP.
    /// </summary>
    public void getHit(int dmg, string attackElement, string attackType, Monster_Action currentMonster, string attackID = "", bool isDrop = false)
    {
        // Hits that land after death, victory or the last kill are ignored.
        if (CheckEndBattleCondition()) return;

        if (isBlock)
        {
            int currentDamage = dmg;
            // If the defend check returns the damage unchanged, the block halves it; any other
            // value from the check replaces it. Example: 120 unchanged becomes 60.
            int dmgValue = buff_controller.CheckConditionWhenDefend(dmg);
            if (dmgValue == dmg)
            {
                currentDamage = (int)(dmg * 0.5f);
            }
            else
            {
                currentDamage = dmgValue;
            }
            // Every landed hit does at least 1 and at most 99999. Example: a blocked 1 halves to 0
            // and is raised to 1.
            if (currentDamage < 1)
            {
                currentDamage = 1;
            }
            else if (currentDamage > 99999)
            {
                currentDamage = 99999;
            }

            Instantiate(Block_Effect, new Vector3(transform.position.x + 1.0f, transform.position.y + 1.0f, transform.position.z), Quaternion.identity);
            SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.BLOCK_SUCCESS);
            iTween.ShakePosition(gameObject, new Vector3(0.1f, 0f, 0f), 0.1f);

            Damage_Num TextClone = SetTextDamagePosition();
            TextClone.SetDamage(currentDamage, 0, false, true);
            SetHP(currentDamage * -1);
        }
        else
        {
            int currentDamage = dmg;

            currentDamage = buff_controller.CheckConditionWhenHit(currentDamage, attackID, true, currentMonster);

            // -9999 from the hit check cancels the hit completely; the early return also skips the
            // drop roll and leaves autoBlock set.
            if (currentDamage == -9999)
            {
                return;
            }
            if (currentDamage < 1)
            {
                currentDamage = 1;
            }
            else if (currentDamage > 99999)
            {
                currentDamage = 99999;
            }

            Character_Face.CallAction("hit");

            Damage_Num TextClone = SetTextDamagePosition();
            TextClone.SetDamage(currentDamage, 0, false, false);

            // The Hit clip is played only when no attack is running, so incoming hits do not cut
            // an attack short.
            if (isAttacking == false)
            {
                SelectActionMode(0, 0, "Hit");
            }

            // The attack type picks a matching sound and pooled hit effect near the character's
            // upper body; an empty or unknown type plays neither.
            if (attackType != string.Empty)
            {
                if (attackType.ToLower() == "claw")
                {
                    SoundManager.PlaySFX_Claw(Game_Sound_Manager.AudioIndex.ATK_CLAW);
                    Instantiate(resourcePoolManager.GetEffectAssetFromPool("Effect", "Gethit_Claw", Game_ResourcePool_Manager.EffectType.characterBattleEffect), new Vector3(transform.position.x + Random.Range(0.3f, 0.8f), transform.position.y + Random.Range(0.8f, 1.2f), transform.position.z), Quaternion.identity);
                }
                else if (attackType.ToLower() == "slash")
                {
                    SoundManager.PlaySFX_Slash(Game_Sound_Manager.AudioIndex.ATK_SLASH);
                    Instantiate(resourcePoolManager.GetEffectAssetFromPool("Effect", "Gethit_Slash", Game_ResourcePool_Manager.EffectType.characterBattleEffect), new Vector3(transform.position.x + Random.Range(0.3f, 0.8f), transform.position.y + Random.Range(0.8f, 1.2f), transform.position.z), Quaternion.identity);
                }
                else if (attackType.ToLower() == "blunt") // blunt
                {
                    SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.ATK_BLUNT);
                    Instantiate(resourcePoolManager.GetEffectAssetFromPool("Effect", "Gethit_Blunt", Game_ResourcePool_Manager.EffectType.characterBattleEffect), new Vector3(transform.position.x + Random.Range(0.3f, 0.8f), transform.position.y + Random.Range(0.8f, 1.2f), transform.position.z), Quaternion.identity);
                }
            }

            SetHP(currentDamage * -1);
        }

        // When the attack allows drops, the bonus health and mana sphere rolls run after the
        // damage.
        if (isDrop)
            BonusSphereDrop();

        // An auto block covers one hit, so the flag is cleared once a hit lands.
        if (autoBlock == true)
        {
            autoBlock = false;
        }
    }

    /// <summary>
    /// Damage from status or area effects: shown and subtracted as given, without the block, buff
    /// or clamp steps of getHit, and without drops.
    /// </summary>
    public void getHitFromEffect(int dmg)
    {
        if (CheckEndBattleCondition()) return;

        Damage_Num TextClone = SetTextDamagePosition();
        TextClone.SetDamage(dmg, 0, false, false);

        // The Hit clip interrupts only the Idle or Danger stance and only when no attack is
        // running.
        if (characterAnimation.IsPlaying("Idle") || characterAnimation.IsPlaying("Danger"))
        {
            if (isAttacking == false)
            {
                SelectActionMode(0, 0, "Hit");
            }
        }

        SetHP(dmg * -1);
    }

    public void RegenHP(int HP)
    {
        Damage_Num TextClone = SetTextDamagePosition();
        TextClone.SetDamage(HP, 0, false, false);
        SetHP(HP * -1);
    }

    //Bonus Sphere stuff
    //heart sphere
    private void BonusSphereDrop()
    {
        // Each of the two loops rolls a number of times given by its Number field. An integer roll
        // from 0 to 99 under the Chance value creates a sphere that flies to the current target.
        // Example: a chance of 30 succeeds on rolls 0 to 29, which is 30%.
        bool isSendNotify = true;
        // Only the first health sphere and the first mana sphere created in one call send a
        // notice; each flag turns off after its first sphere.
        bool isSendNotify2 = true;
        //health sphere
        for (int i = 0; i < plusPercentHeartSphereNumber; i++)
        {
            float randomFloat = Random.Range(0, 100);
            if (randomFloat < plusPercentHeartSphereChance)
            {
                //sphereholder, colortype, position, i
                Sphere_Bonus tempSphere;
                tempSphere = GameInstantiateUtility.CreateBonusSphere(resourcePoolManager.GetEffectAssetFromPool("Battle", "HealthSphere", Game_ResourcePool_Manager.EffectType.characterBattleEffect), "Health", transform.position, i, 4);
                StartCoroutine(tempSphere.MoveToEnemy(Monster, isSendNotify));
                isSendNotify = false;
            }
        }

        //mana
        for (int i = 0; i < plusPercentManaSphereNumber; i++)
        {
            float randomFloat = Random.Range(0, 100);
            if (randomFloat < plusPercentManaSphereChance)
            {
                Sphere_Bonus tempSphere;
                tempSphere = GameInstantiateUtility.CreateBonusSphere(resourcePoolManager.GetEffectAssetFromPool("Battle", "ManaSphere", Game_ResourcePool_Manager.EffectType.characterBattleEffect), "Mana", transform.position, i, 4);
                StartCoroutine(tempSphere.MoveToEnemy(Monster, isSendNotify2));
                isSendNotify2 = false;
            }
        }
    }

    /// <summary>
    /// Writes bonus sphere counts and chances to the current target, adjusted by how many spheres
    /// were used. Example with countSphere 1, heartNum 5 and heartChance 40: the count becomes 2
    /// and the chance RoundToInt(14) = 14, while a mana chance of 40 becomes 32.
    /// </summary>
    public void SetBonusSphereValue(int heartNum, int heartChance, int manaNum, int manaChance, int countSphere)
    {
            // Zero spheres removes every bonus; SkillSetup relies on this to clear the target's
            // bonus before a skill.
            if (countSphere == 0)
            {
                heartNum = 0;
                heartChance = 0;
                manaNum = 0;
                manaChance = 0;
            }
            else if (countSphere == 1)
            {
                heartNum += -3;
                heartChance = Mathf.RoundToInt(heartChance * 0.35f);
                manaNum += -3;
                manaChance = Mathf.RoundToInt(manaChance * 0.80f);
            }
            else if (countSphere == 2)
            {
                heartNum += -2;
                heartChance = Mathf.RoundToInt(heartChance * 0.4f);
                manaNum += -2;
                manaChance = Mathf.RoundToInt(manaChance * 0.85f);
            }
            else if (countSphere == 3)
            {
                heartNum += -1;
                heartChance = Mathf.RoundToInt(heartChance * 0.75f);
                manaNum += -1;
            }
            else if (countSphere == 4)
            {
                manaChance = Mathf.RoundToInt(manaChance * 1.15f);
            }
            else if (countSphere == 5)
            {
                heartNum += 1;
                heartChance = Mathf.RoundToInt(heartChance * 1.05f);
                manaNum += 1;
                manaChance = Mathf.RoundToInt(manaChance * 1.25f);
            }
            else if (countSphere == 6)
            {
                heartNum += 2;
                heartChance = Mathf.RoundToInt(heartChance * 1.1f);
                manaNum += 2;
                manaChance = Mathf.RoundToInt(manaChance * 1.35f);
            }
            else if (countSphere == 7)
            {
                heartNum += 3;
                heartChance = Mathf.RoundToInt(heartChance * 1.15f);
                manaNum += 3;
                manaChance = Mathf.RoundToInt(manaChance * 1.45f);
            }

        Monster.plusPercentHeartSphereNumber = heartNum;
        Monster.plusPercentHeartSphereChance = heartChance;

        Monster.plusPercentManaSphereNumber = manaNum;
        Monster.plusPercentManaSphereChance = manaChance;
    }

    /// <summary>
    /// Adds to the current target's bonus sphere values instead of replacing them.
    /// </summary>
    public void AddBonusSphereValue(int heartNum, int heartChance, int manaNum, int manaChance)
    {
        Monster.plusPercentHeartSphereNumber += heartNum;
        Monster.plusPercentHeartSphereChance += heartChance;

        Monster.plusPercentManaSphereNumber += manaNum;
        Monster.plusPercentManaSphereChance += manaChance;
    }

    /// <summary>
    /// Death follow-up: removes the combo name display, clears buffs and stops the combo counter,
    /// waits a second, hides the battle UI and target marker, then offers a revive or goes to
    /// Defeated.
    /// </summary>
    IEnumerator Fallen()
    {
        if (GameObject.Find("ComboNameDisplay") != null)
        {
            Destroy(GameObject.Find("ComboNameDisplay"));
        }
        buff_controller.ClearBuffAfterEndBattle();
        currentSphereNum.isStop = true;
        // The one-second wait gives the Die clip queued by SetHP time to play before the UI
        // changes.
        yield return new WaitForSeconds(1.0f);
        //fadeOut
        colliderUICamera.enabled = true;
        fadeOutBattleUI();
        Target_Select.HideTarget();
        // A revive is offered only with revives left and outside tower, pvp and guild boss modes;
        // every other case goes straight to the defeat sequence.
        if (Revive_Remaining > 0 && character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "toc" &&
            character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "pvp" &&
            character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "guildboss")
        {
            var tabDiamond = Revive_Panel.transform.Find("Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
            tabDiamond.SetValue();
            // The message joins three localized pieces with the diamond price and the number of
            // revives left.
            ReviveText.text = Localization.Get("label_msg_revivePopup01") + RevivePrice() + Localization.Get("label_msg_revivePopup02") + Revive_Remaining + Localization.Get("label_msg_revivePopup03");
            // The revive panel pops in from its hidden scale with an overshoot ease.
            iTween.ScaleTo(Revive_Panel, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            StartCoroutine(Defeated());
        }
    }

    /// <summary>
    /// Diamond cost of the next revive: 30 times the count of revives already used plus one.
    /// Example: 3 left costs 30, 2 left costs 60, 1 left costs 90.
    /// </summary>
    public int RevivePrice()
    {
        return ((MAX_REVIVE - Revive_Remaining) + 1) * 30;
    }

    /// <summary>
    /// Revive cinematic and reset. It clears buffs and spheres, flies a close camera around the
    /// character for about 4.3 seconds, restores the battle camera, then refills HP, adds to the
    /// shield gauge, clears skill cooldowns and returns control to the battle UI.
    /// </summary>
    public IEnumerator Revive()
    {
        // Buffs, sphere state and the combo guide are reset first; the combo is set to 4.
        buff_controller.ClearBuffAfterRevive();
        generator.ReturnSphere();
        generator.SetCurrentCombo(4);
        generator.HideComboGuide();

        // Panels are faded almost at once so only the character shows during the cinematic.
        TweenAlpha.Begin(Shield_Panel, 0.1f, 0);
        TweenAlpha.Begin(Player_HP_Panel, 0.1f, 0);
        TweenAlpha.Begin(Monster_HP_Panel, 0.1f, 0);
        TweenAlpha.Begin(Right_Panel, 0.1f, 0);

        // The main camera's parent, local position and rotation are saved here and restored after
        // the cinematic.
        GameObject tempOb = ((GameObject)Camera.main.transform.parent.gameObject);
        Vector3 tempPos = Camera.main.transform.localPosition;
        Vector3 tempRot = Camera.main.transform.localEulerAngles;

        // Camera tweens are stopped so the idle sway does not fight the close-up placement.
        iTween.Stop(Camera.main.gameObject);

        // The camera is parented to the character so the close-up offsets are relative to it, then
        // slides slowly for 3.8 seconds.
        Camera.main.transform.parent = gameObject.transform;
        Camera.main.transform.localPosition = new Vector3(0.085f, 0.040f, 0.250f);
        Camera.main.transform.localEulerAngles = new Vector3(-17.0f, -165.0f, 0.0f);

        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(0.095f, 0.029f, 0.280f), "time", 3.8f, "easetype", iTween.EaseType.linear, "islocal", true));

        Character_Face.CallAction("revive");
        // The remaining count is read again from the character manager's revive count.
        Revive_Remaining = MAX_REVIVE - character_manager._playerList[character_manager.characterIndex]._currentReviveCount;

        yield return new WaitForSeconds(0.3f);

        GameObject Revive_Effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Effect/Battle/Revive_Character"));
        Revive_Effect.transform.position = gameObject.transform.position;

        characterAnimation.Play("Revive");
        characterAnimation.PlayQueued("Idle");

        // Four seconds covers the Revive clip before the camera returns.
        yield return new WaitForSeconds(4.0f);

        Camera.main.transform.parent = tempOb.transform;
        Camera.main.transform.localPosition = tempPos;
        Camera.main.transform.localEulerAngles = tempRot;

        // After the camera reset, a looping side-to-side sway of half a unit over three seconds is
        // restarted on the main camera.
        characterAttack.resetCam();
        iTween.MoveBy(Camera.main.gameObject, iTween.Hash("x", 0.5f, "time", 3, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
        UI_Camera.GetComponent<Collider>().enabled = false;
        // HP is set to the maximum here, and SetHP below redraws the display and picks the stance.
        currentHitPoint = Stat_Hitpoint;
        // The gauge receives one AddGuage(1.0f) call per point of Stat_Manapoint.
        for (int i = 0; i < Stat_Manapoint; i++)
        {
            shield_guage.AddGuage(1.0f);
        }
        // The buttons held since Start: Find misses the ones hidden below job level 15.
        foreach (Skill_Botton tempSkill in new Skill_Botton[] { Skill_1_Object, Skill_2_Object, Skill_3_Object })
        {
            tempSkill.ClearCooldown();
        }
        character_manager.editPlayerCharacterResetSkillUseCount();
        // SetHP caps currentHitPoint plus itself at Stat_Hitpoint, so HP stays full while the UI
        // and stance refresh.
        SetHP(currentHitPoint);
        // isDead is cleared only after HP is refilled, so nothing sees a dead flag with full HP.
        isDead = false;

        // Skill buttons are rechecked, the battle UI fades in and the target marker returns.
        CheckSkill();
        fadeInBattleUI();
        Target_Select.ShowTarget();
    }

    /// <summary>
    /// Defeat sequence: sends a stage analytics event for four known dungeons, fades the battle UI,
    /// clears spheres, shows the defeat banner, result header and music, orbits the camera, then
    /// after five seconds leaves by mode.
    /// </summary>
    public IEnumerator Defeated()
    {
        // Only these four dungeon ids send a defeat event; any other id sends none.
        if (Stage_main == "101")
        {
            Analytic_Controller.StageEvent("Orga Hill", Game_Analytic_Manager.Dungeon_Action.Defeat,
                PlayerPrefs.GetString("Current_Dungeon"));
        }
        else if (Stage_main == "102")
        {
            Analytic_Controller.StageEvent("Venus Forest", Game_Analytic_Manager.Dungeon_Action.Defeat,
                PlayerPrefs.GetString("Current_Dungeon"));
        }
        else if (Stage_main == "103")
        {
            Analytic_Controller.StageEvent("Epataros Canyon", Game_Analytic_Manager.Dungeon_Action.Defeat,
                PlayerPrefs.GetString("Current_Dungeon"));
        }
        else if (Stage_main == "104")
        {
            Analytic_Controller.StageEvent("Goblin's Lair", Game_Analytic_Manager.Dungeon_Action.Defeat,
                PlayerPrefs.GetString("Current_Dungeon"));
        }
        yield return new WaitForSeconds(0.25f);

        TweenAlpha.Begin(Monster_HP_Panel, 0.3f, 0);
        TweenAlpha.Begin(Player_HP_Panel, 0.3f, 0);
        TweenAlpha.Begin(Shield_Panel, 0.3f, 0);
        TweenAlpha.Begin(Right_Panel, 0.3f, 0);

        // Makes Update start turning the result camera, as after a win.
        defeated = true;

        generator.ClearAllSphere();
        generator.ClearAllSphereEffect();
        Pre_result.spriteName = "result_defeat";

        // The banner starts dark and transparent, grows after one second and fades to full white
        // after 1.3 seconds.
        TweenColor.Begin(Victory_Text, 0.0f, new Color(0.2f, 0.2f, 0.2f, 0.0f));
        TweenScale.Begin(Victory_Text, 0.7f, new Vector3(1, 1, 1)).delay = 1.0f;
        TweenColor.Begin(Victory_Text, 0.5f, new Color(1, 1, 1, 1f)).delay = 1.3f;

        Result_Header.text = Localization.Get("label_defeat");
        // The result panel is moved to the center and faded in over 0.3 seconds.
        Result_Controller.transform.localPosition = new Vector3(0, 0, 0);
        TweenAlpha.Begin(Result_Controller.gameObject, 0.3f, 1);

        // Looping is turned off so the defeat music plays once.
        MusicManager.Music_Source01.loop = false;
        StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.DEFEATED, 0.0f));

        //Camera Work
        GameObject.Find("Cam_Rotate_point").transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.5f, gameObject.transform.position.z);
        // The orbit point is lifted 1.5 above the character, and the camera is parented to it 4.5
        // to the side at field of view 50 looking at it, so the rotation in Update circles the
        // character.
        Camera.main.fieldOfView = 50;
        Camera.main.transform.parent = Winning_Cam_Target.transform;
        Camera.main.transform.position = new Vector3(Winning_Cam_Target.transform.position.x + 4.5f, Winning_Cam_Target.transform.position.y + 1, Winning_Cam_Target.transform.position.z);
        Camera.main.transform.LookAt(Winning_Cam_Target.transform);
        isRotateWinningCam = true;


        // In tower mode the tower rank panel fades out as well.
        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
        {
            TweenAlpha.Begin(Tower_Panel.gameObject, 0.2f, 0);
        }

        yield return new WaitForSeconds(5);
        // In client mode (or no mode saved), tower ends the tower, pvp shows a losing pvp result,
        // and other modes wait another 8.5 seconds before loading the Map scene.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
            {
                towerOfChampionController.EndTower();
            }
            else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
            {
                // Losing pvp result: fixed arguments 1000 and -50, with the win flag false.
                StartCoroutine(pvpResultController.Result_Flow(1000, -50, false, true));
            }
            else
            {
                yield return new WaitForSeconds(8.5f);
                GameSceneUtility.LoadScene("Map");
            }
        }
        else
        {
            // In server mode each play mode reports the loss to its own controller; normal stages
            // stop any running tutorial and ask the dungeon service to leave the stage.
            if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "toc")
            {
                towerOfChampionController.EndTower();
            }
            else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
            {
                pvpResultController.EndBattle("lose", character_manager.GetCurrentPlayerCharacter().isRankPvp);
            }
            else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "guildboss")
            {
                GuildBoss_Controller.instance.EndGuildBossBattle();
            }
            else
            {
                TutorialController tutorialController = GameObject.Find("Game_System_Manager").GetComponent<TutorialController>();
                if (tutorialController.isActiveTutorial)
                {
                    tutorialController.StopOldTutorial();
                }
                var dungeonService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
                // The last scene is cleared before the leave request is sent.
                PlayerPrefs.SetString("LastScene", string.Empty);
                dungeonService.sendLeaveStage("Class_select");
            }
        }
    }

    /// <summary>
    /// Boss death cinematic chosen by the current target's name. Most variants place the main
    /// camera on a death camera rig, slow time briefly, then start Winpose; the named variants also
    /// shrink the monsters to nothing five seconds later.
    /// </summary>
    private IEnumerator StageBossDie()
    {
        fadeOutBattleUI();
        autoButton.HideButton();

        // This boss gets a fixed camera placement and no slow motion, and only the current monster
        // is shrunk afterward.
        if (Monster.Monster_name == "Lord Lucius")
        {
            iTween.Stop(Camera.main.gameObject);

            Camera.main.fieldOfView = 65;

            Camera.main.transform.localPosition = new Vector3(0.8f, 1.6f, -13.75f);
            Camera.main.transform.localEulerAngles = new Vector3(2.5f, 75, -8);

            yield return new WaitForSeconds(1.5f);

            StartCoroutine(Winpose());

            yield return new WaitForSeconds(5);
            // Scale zero hides the boss model without destroying it.
            Monster.transform.localScale = Vector3.zero;
        }
        else if (Monster.Monster_name == "Queen Candy")
        {
            // The death rig is placed at the boss's depth and the camera is parented to its point,
            // so the rig animation Take01 moves the camera.
            iTween.Stop(Camera.main.gameObject);

            Camera.main.fieldOfView = 65;

            GameObject.Find("StageBossCameraDie").transform.localPosition = new Vector3(2, 1, Monster.transform.position.z);
            Camera.main.transform.parent = GameObject.Find("StageBossCameraDie/Point").transform;
            Camera.main.transform.localPosition = new Vector3(0, 1, -1);
            Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);

            GameObject.Find("StageBossCameraDie/Point").GetComponent<Animation>().Play("Take01");

            yield return new WaitForSeconds(0.5f);

            // WaitForSeconds runs on scaled time, so the 0.5 second wait at 0.3 time scale lasts
            // about 1.7 real seconds of slow motion.
            Time.timeScale = 0.3f;

            yield return new WaitForSeconds(0.5f);

            // Time scale is restored before Winpose starts.
            Time.timeScale = 1f;

            yield return new WaitForSeconds(0.5f);

            StartCoroutine(Winpose());

            yield return new WaitForSeconds(5);
            // Every monster in AllMonster is hidden, not only the current target.
            foreach (Monster_Action monster in AllMonster)
            {
                monster.transform.localScale = Vector3.zero;
            }
        }
        else if (Monster.Monster_name == "Candy")
        {
            // Same sequence as the previous boss, with a camera offset of 2 units along x on the
            // rig point.
            iTween.Stop(Camera.main.gameObject);

            Camera.main.fieldOfView = 65;

            GameObject.Find("StageBossCameraDie").transform.localPosition = new Vector3(2, 1, Monster.transform.position.z);
            Camera.main.transform.parent = GameObject.Find("StageBossCameraDie/Point").transform;
            Camera.main.transform.localPosition = new Vector3(2, 1, -1);
            Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);

            GameObject.Find("StageBossCameraDie/Point").GetComponent<Animation>().Play("Take01");

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 0.3f;

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 1f;

            yield return new WaitForSeconds(0.5f);

            StartCoroutine(Winpose());

            yield return new WaitForSeconds(5);

            Debug.Log(AllMonster.Count);
            foreach (Monster_Action monster in AllMonster)
            {
                monster.transform.localScale = Vector3.zero;
            }
        }
        else if (Monster.Monster_name == "Muffles")
        {
            // Same sequence again with a camera offset of -3 along x.
            iTween.Stop(Camera.main.gameObject);

            Camera.main.fieldOfView = 65;

            GameObject.Find("StageBossCameraDie").transform.localPosition = new Vector3(2, 1, Monster.transform.position.z);
            Camera.main.transform.parent = GameObject.Find("StageBossCameraDie/Point").transform;
            Camera.main.transform.localPosition = new Vector3(-3, 0, 0);
            Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);

            GameObject.Find("StageBossCameraDie/Point").GetComponent<Animation>().Play("Take01");

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 0.3f;

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 1f;

            yield return new WaitForSeconds(0.5f);

            StartCoroutine(Winpose());

            yield return new WaitForSeconds(5);

            Debug.Log(AllMonster.Count);
            foreach (Monster_Action monster in AllMonster)
            {
                monster.transform.localScale = Vector3.zero;
            }
        }
        else if (Monster.Monster_name == "Djinn")
        {
            // This boss has its own death rig and clip, a narrower 32-degree view, a shorter 0.1
            // second lead-in and a longer 1.5 second wait before Winpose.
            iTween.Stop(Camera.main.gameObject);

            Camera.main.fieldOfView = 32.0f;
            Camera.main.transform.parent = GameObject.Find("Boss_Djinn_Die/Point").transform;
            Camera.main.transform.localPosition = new Vector3(0, 0, 0);
            Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);

            GameObject.Find("Boss_Djinn_Die/Point").GetComponent<Animation>().Play("Djinn_Die_Shot_01");

            yield return new WaitForSeconds(0.1f);

            Time.timeScale = 0.3f;

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 1f;

            yield return new WaitForSeconds(1.5f);

            StartCoroutine(Winpose());

            yield return new WaitForSeconds(5);

            Debug.Log(AllMonster.Count);
            foreach (Monster_Action monster in AllMonster)
            {
                monster.transform.localScale = Vector3.zero;
            }
        }
        else
        {
            // Any other boss uses the shared rig with no offset, and this branch does not hide the
            // monsters afterward.
            iTween.Stop(Camera.main.gameObject);

            Camera.main.fieldOfView = 65;

            GameObject.Find("StageBossCameraDie").transform.localPosition = new Vector3(2, 1, Monster.transform.position.z);
            Camera.main.transform.parent = GameObject.Find("StageBossCameraDie/Point").transform;
            Camera.main.transform.localPosition = new Vector3(0, 0, 0);
            Camera.main.transform.localEulerAngles = new Vector3(0, 180, 0);

            GameObject.Find("StageBossCameraDie/Point").GetComponent<Animation>().Play("Take01");

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 0.3f;

            yield return new WaitForSeconds(0.5f);

            Time.timeScale = 1f;

            yield return new WaitForSeconds(0.5f);

            StartCoroutine(Winpose());
        }
    }

    /// <summary>
    /// Victory sequence: clears buffs and fades the battle UI, waits 3.5 seconds, deactivates the
    /// battle panels, plays the win clip and music, orbits the camera around the win point, saves
    /// HP and mana, then shows the client result or reports the win to the server.
    /// </summary>
    public IEnumerator Winpose()
    {
        // Set again here because StageBossDie reaches this coroutine as well.
        isWinning = true;

        buff_controller.ClearBuffAfterEndBattle();
        UI_Camera.GetComponent<Collider>().enabled = true;
        fadeOutBattleUI();
        // The wait lets the UI fade-out, and any boss death shot, finish before the panels are
        // switched off.
        yield return new WaitForSeconds(3.5f);

        // Panels are deactivated, not just faded, so nothing on them can be touched during the
        // result screens.
        Monster_HP_Panel.SetActive(false);
        Player_HP_Panel.SetActive(false);
        Shield_Panel.SetActive(false);
        Skill_Panel.SetActive(false);
        Sphere_Panel.SetActive(false);
        Next_Sphere_Panel.SetActive(false);
        Next_Sphere_Slot_Panel.SetActive(false);
        Combination_Num_Panel.SetActive(false);

        //Animation
        if (Stat_Sex != "Legend")
        {
            // The win clips are skipped when Stat_Sex is exactly "Legend"; this check matches
            // case, unlike the lowercase checks elsewhere.
            characterAnimation.CrossFade("Win", 0.1f);
            characterAnimation.CrossFadeQueued("Win_End", 0.1f);
        }

        //Music
        StartCoroutine(MusicManager.VolumeTo_Source01(0.0f, 1.0f, 0.0f));
        // Volume is restored, then the one-shot victory track plays and the result track is
        // started with a 7.5 second delay.
        MusicManager.Music_Source01.loop = false;
        StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.VICTORY, 0.0f));
        StartCoroutine(MusicManager.PlayMusic_Source01(Game_Music_Manager.AudioIndex.RESULT, 7.5f));

        //UI
        generator.SetRemainSphereList();
        // The remaining sphere list is recorded before all spheres and sphere effects are cleared.
        generator.ClearAllSphere();
        generator.ClearAllSphereEffect();

        Character_Face.CallAction("victory");

        // The current combo particle is hidden and kept in comboParticle for later.
        if (GameObject.Find("CurrentCombo") != null)
        {
            comboParticle = GameObject.Find("CurrentCombo");
            comboParticle.SetActive(false);
        }

        // Camera tweens stop, the camera is parented to the orbit point at field of view 50 with a
        // fixed local pose, and Update starts turning it.
        iTween.Stop(Camera.main.gameObject);
        isRotateWinningCam = true;
        Camera.main.transform.parent = Winning_Cam_Target.transform;
        Camera.main.fieldOfView = 50;
        Camera.main.transform.localPosition = new Vector3(2.66f, 0.13f, 1.61f);
        Camera.main.transform.localEulerAngles = new Vector3(6.0f, -120f, -0.5f);

        // HP and mana at the moment of victory are stored in PlayerPrefs.
        PlayerPrefs.SetInt("CurrentHitPoint", currentHitPoint);
        PlayerPrefs.SetInt("CurrentManaPoint", currentManaPoint);

        // A 1.8 second pause comes before the result screens or server report.
        yield return new WaitForSeconds(1.8f);

        // Client mode (or no mode saved) builds the result screens locally in WinposeResult.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            StartCoroutine(WinposeResult());
        }
        else
        {
            // In server mode pvp reports the win to the pvp controller, "belphegor" mode reports
            // nothing here, and every other mode sends the win to the battle service.
            if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
            {
                pvpResultController.EndBattle("win", character_manager.GetCurrentPlayerCharacter().isRankPvp);
            }
            else if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "belphegor")
            {
            }
            else
            {
                var BattleService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<BattleSystem_Service>();
                if (Boss_Type == "boss" || Boss_Type == "special_boss")
                {
                    // Mana and gauge are sent together as a whole number times 100. Example: mana
                    // 2 and gauge 0.35 send 235.
                    BattleService.sendWinBattle(currentHitPoint, (int)((currentManaPoint + shield_guage.guage) * 100f), true);
                }
                else
                {
                    BattleService.sendWinBattle(currentHitPoint, (int)((currentManaPoint + shield_guage.guage) * 100f), false);
                }
            }
        }

        // After the victory track's 7.5 seconds, looping is turned back on for the result music.
        yield return new WaitForSeconds(7.5f);

        MusicManager.Music_Source01.loop = true;
    }

    /// <summary>
    /// Client-side result screens: boss battles set up the treasure chest and show the boss result;
    /// pvp runs the pvp result flow; other battles show the normal result. A second later the UI
    /// camera collider is turned off.
    /// </summary>
    public IEnumerator WinposeResult()
    {
        if (Boss_Type == "boss" || Boss_Type == "special_boss")
        {
            // In server mode a boss win also allows the tutorial to update.
            if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
            {
                isCanUpdateTutorial = true;
            }
            if (Boss_Type != string.Empty)
            {
                treasureChestBattleController.Setting_Treasure();
            }
            Result_Controller.Show_Boss_Battle_Result();
        }
        else
        {

            if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
            {
                // The winning pvp result starts from the saved pvp score, which must parse as an
                // integer, with fixed arguments 100 and true, true.
                StartCoroutine(pvpResultController.Result_Flow(int.Parse(character_manager.GetCurrentPlayerCharacter()._pvpScore), 100, true, true));
            }
            else
            {
                Result_Controller.Show_Normal_Battle_Result();
            }
        }

        yield return new WaitForSeconds(1);
        UI_Camera.GetComponent<Collider>().enabled = false;


    }

    /// <summary>
    /// Schedules the numbered monster objects "Monster1" to "MonsterN" for destruction six seconds
    /// from now, which leaves their death animations time to play.
    /// </summary>
    private void DestroyAllMonster()
    {
        for (int i = 1; i <= genMon.amount; i++)
        {
            Destroy(GameObject.Find("Monster" + i), 6);
            AllMonster = null;
        }
    }
    /// <summary>
    /// Waits for the generator to build the wave (the pvp generator in pvp mode); its callback
    /// fills AllMonster. Then it sizes the per-monster arrays, selects the first living monster,
    /// shows the target marker and, outside the special modes, rolls the loot report.
    /// </summary>
    public IEnumerator CreateMonster()
    {
        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == "pvp")
        {
            yield return StartCoroutine(genMon.GeneratePvPEnemy(x => { AllMonster = x; }));
        }
        else
        {
            yield return StartCoroutine(genMon.Generate(x => { AllMonster = x; }));
        }

        // remainingMonsters starts at the generator's amount, and both per-monster arrays get one
        // slot per monster.
        remainingMonsters = genMon.amount;
        currentDamageAllMonster = new int[remainingMonsters];
        winElement = new int[remainingMonsters];
        // Selection starts at the first monster; CheckSelectMonster then moves past any that are
        // dead.
        selectMon = 1;
        CheckSelectMonster();
        Target_Select.ShowTarget();
        // pvp, tower, guild boss and belphegor modes skip the loot report.
        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "pvp" && character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "toc"
             && character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "guildboss" && character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "belphegor")
        {
            SettingReportBattle();
        }
    }

    //Report Battle
    private void SettingReportBattle()
    {
        // Builds the battle loot list. In client mode it rolls one weighted drop per monster from
        // the character manager's monster data; in server mode it copies every drop the server
        // attached to each monster.
        if (character_manager == null)
        {
            character_manager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
        }

        // New lists replace any earlier report, so calling this again does not add to old loot.
        dropListItemID = new List<string>();
        dropListAmount = new List<int>();

        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            for (int monsterIndex = 0; monsterIndex < AllMonster.Count; monsterIndex++)
            {
                // The monster's drop table is looked up by the monster id on the spawned monster.
                MonsterCharacter tempMonster = character_manager._monsterList.Find(x => x._id.Equals(AllMonster[monsterIndex].Monster_ID));
                // The weights are the drop percents summed, so they need not add up to 100.
                // Example: 50, 30 and 20 give a roll from 0 to 100.
                float maxRan = 0;
                for (int itemIndex = 0; itemIndex < tempMonster._dropItemList.Count; itemIndex++)
                {
                    maxRan += float.Parse(tempMonster._dropItemList[itemIndex]._percent);
                }

                float tempRan = Random.Range(0.0f, maxRan);

                // Walks the table subtracting each weight until the roll falls under one. Example:
                // a roll of 65 skips the 50 entry (leaving 15), then 15 < 30 picks the second.
                for (int itemIndex = 0; itemIndex < tempMonster._dropItemList.Count; itemIndex++)
                {
                    if (tempRan < float.Parse(tempMonster._dropItemList[itemIndex]._percent))
                    {
                        // An entry with item id "0" still takes part in the roll but adds nothing
                        // when picked.
                        if (tempMonster._dropItemList[itemIndex]._item_id.ToLower() != "0")
                        {
                            // An item already in the list has its amount added to the existing
                            // entry instead of a second entry.
                            int dropIndex = dropListItemID.FindIndex(x => x.Equals(tempMonster._dropItemList[itemIndex]._item_id));
                            if (dropIndex == -1)
                            {
                                dropListItemID.Add(tempMonster._dropItemList[itemIndex]._item_id);
                                dropListAmount.Add(int.Parse(tempMonster._dropItemList[itemIndex]._amount));
                            }
                            else
                            {
                                dropListAmount[dropIndex] += int.Parse(tempMonster._dropItemList[itemIndex]._amount);
                            }
                            // The winning monster is marked as dropping that item so its own code
                            // can show it.
                            AllMonster[monsterIndex].dropItem = 1;
                            AllMonster[monsterIndex].dropItemId = tempMonster._dropItemList[itemIndex]._item_id;
                        }

                        // Only one entry is picked per monster.
                        break;
                    }

                    tempRan -= float.Parse(tempMonster._dropItemList[itemIndex]._percent);
                }
            }
        }
        else
        {
            // Server mode copies each item and amount in order without merging repeats, so
            // LootCount can count one item id more than once.
            for (int monsterIndex = 0; monsterIndex < AllMonster.Count; monsterIndex++)
            {
                for (int itemIndex = 0; itemIndex < AllMonster[monsterIndex].dropItemList.Count; itemIndex++)
                {
                    var data = (com.pelroFen.chaosSphere.common.networkObject.ItemAmount)(AllMonster[monsterIndex].dropItemList[itemIndex]);
                    dropListItemID.Add(data.getItemId().ToString());
                    dropListAmount.Add(data.getAmount());
                }
            }
        }

        // Number of entries in the final loot list.
        LootCount = dropListItemID.Count;
    }

    /// <summary>
    /// Starts a skill. It stops if a status prevents skill use, then resets the attack state,
    /// clears the target's sphere bonus, spends mana, hides the battle UI, picks a target, shrinks
    /// the character and starts the matching cinematic coroutine by skill id. An unknown id starts
    /// nothing.
    /// </summary>
    public void SkillSetup(string SkillID, int useMana)
    {
        // A status that blocks skills stops the whole setup before any mana is spent.
        if (buff_controller.CanUseSkill() == false) return;

        ClearWinElement();
        // A skill cancels a block in progress and clears the critical flag from the last attack.
        isBlock = false;
        isCritical = false;
        ranAction = 0;
        isAttacking = true;
        isSkilling = true;
        // Skills skip the element calculation that normal attacks turn on.
        isCalculateElement = false;

        // countSphere 0 clears every bonus sphere value on the current target, so skills give no
        // bonus spheres.
        SetBonusSphereValue(0, 0, 0, 0, 0);

        shield_guage.UseMana(useMana);
        fadeOutBattleUI();
        CheckSelectMonster();

        // The position is saved here and again inside MoveCharacterToSkillPosition; both hold the
        // same value because nothing moves the character in between.
        originalCharacterPosition = transform.position;
        Debug.Log(SkillID);

        // The smaller scale is used during the cinematic; each skill coroutine sets 14.5 back at
        // its end.
        transform.localScale = new Vector3(12f, 12f, 12f); // small character's size

        // All clips stop and Idle cross-fades in so each cinematic starts from a clean stance.
        SelectActionMode(5, 0, string.Empty);
        SelectActionMode(2, 0, "Idle");
        // The warrior's first skill id plays the Bursting Blaze cinematic instead for the legend
        // sex, without the face action.
        if (SkillID == "2101011")
        {
            if (Stat_Sex == "Legend")
            {
                StartCoroutine(Warrior_Skill_BurstingBlaze());
            }
            else
            {
                Character_Face.CallAction("warriorskilla");
                StartCoroutine(Warrior_Skill_ShieldBash());
            }
        }
        else if (SkillID == "2102011")
        {
            Character_Face.CallAction("warriorskillb");
            StartCoroutine(Warrior_Skill_BurstingBlaze());
        }
        else if (SkillID == "2103011")
        {
            Character_Face.CallAction("warriorskillc");
            StartCoroutine(Warrior_Skill_FinalJudgement());
        }
        else if (SkillID == "2401011")
        {
            Character_Face.CallAction("otherskill");
            StartCoroutine(Ranger_Skill_AirRaid());
        }
        else if (SkillID == "2402011")
        {
            Character_Face.CallAction("otherskill");
            StartCoroutine(Ranger_Skill_Snoozefox());
        }
        else if (SkillID == "2403011")
        {
            Character_Face.CallAction("otherskill");
            StartCoroutine(Ranger_Skill_WildGuardian());
        }
        else if (SkillID == "2201011")
        {
            Character_Face.CallAction("mageskilla");
            StartCoroutine(Mage_Skill_Fusion_Cannon());
        }
        else if (SkillID == "2202011")
        {
            Character_Face.CallAction("mageskillb");
            StartCoroutine(Mage_Skill_Cataclysm());
        }
        else if (SkillID == "2203011")
        {
            Character_Face.CallAction("mageskillb");
            StartCoroutine(Astral_Storm());
        }
        else if (SkillID == "2301011")
        {
            Character_Face.CallAction("otherskill");
            StartCoroutine(Thief_Skill_PhantomStrike());
        }
        else if (SkillID == "2302011")
        {
            Character_Face.CallAction("thiefskillb");
            StartCoroutine(Thief_Skill_BladeBuster());
        }
        else if (SkillID == "2303011")
        {
            Character_Face.CallAction("otherskill");
            StartCoroutine(Thief_Skill_Vanishing_Assault());
        }

        // Skill buttons are rechecked right away, after the mana spend.
        CheckSkill();
    }

    //Warrior
    private IEnumerator Warrior_Skill_ShieldBash()
    {
        // Shield Bash cinematic on the current target. It moves the character and target into the
        // skill set, plays eight camera shots and seven character clips, then fades back, restores
        // positions, applies the skill's damage and ends in AdjustRotation.
        skillCamera.transform.parent = SkillCameraAnimator.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        TapCount = 0;
        skillCamera.enabled = true;
        // The fade panel is moved on screen for the cinematic and moved off to x -2000 once it
        // ends.
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.WRSK_SHIELDBASH, 0.0f));
        // A zero-length tween blacks the screen at once, and 0.2 seconds later it fades back in
        // over 0.75 seconds, hiding the cut to the skill set.
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1.0f);
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        // The character is now at the off-stage point 3000, 3000, 0 and faces angle 0 toward the
        // skill camera.
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        // Only the current target moves into the skill set, using set layout 1.
        MoveMonsterToSkillPosition(true, 1);
        RotateMonsterToSkillCamera(true, new Vector3(0.0f, 180.0f, 0.0f));

        // The localized skill name label is placed near the top of the UI anchor.
        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_21011");
        Analytic_Controller.PerformSkill("Shield Bash");

        // Queued shots play one after another on the camera rig that the skill camera is parented
        // to.
        SkillCameraAnimator.GetComponent<Animation>().Play("Warrior_Skill_A_Shot_01");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_02");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_03");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_04");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_05");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_06");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_07");
        SkillCameraAnimator.GetComponent<Animation>().PlayQueued("Warrior_Skill_A_Shot_08");

        characterAnimation.Play("Skill_A_01");
        characterAnimation.PlayQueued("Skill_A_02");
        characterAnimation.PlayQueued("Skill_A_03");
        characterAnimation.PlayQueued("Skill_A_04");
        characterAnimation.PlayQueued("Skill_A_05");
        characterAnimation.PlayQueued("Skill_A_06");
        characterAnimation.PlayQueued("Skill_A_07");
        characterAnimation.PlayQueued("Idle");

        GameObject Effect_Shield = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillA_Shield", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect_Shield.transform.parent = GameObject.Find("MainCharacter/ShieldJt").transform;
        Effect_Shield.transform.localPosition = new Vector3(0, 0, 0);
        Effect_Shield.transform.localEulerAngles = new Vector3(0, 0, 0);
        GameObject Effect_Env = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillA_Environ", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        // The environment effect is put at the same off-stage point as the character, so the skill
        // scene is built there.
        Effect_Env.transform.position = new Vector3(3000, 3000, 0f);

        // The three waits, 9.6 seconds in all, cover the animation before the fade-out.
        yield return new WaitForSeconds(1.6f);
        yield return new WaitForSeconds(2.0f);

        yield return new WaitForSeconds(6f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.9f, 1f);
        yield return new WaitForSeconds(1.7f);
        // Normal size returns while the screen is black, just before the fade-in.
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(true);
        RotateMonsterBackToOriginalEulerAngle(true);
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        // Damage is calculated only after the cinematic, then applied through the monster's
        // getHit; the second argument is the same flag the multi-hit skills pass as isDrop.
        damage_controller.Calculate_Player_Damage("2101011", Monster);
        Monster.getHit(0, true);
        yield return new WaitForSeconds(1);

        AdjustRotation();
    }
    /// <summary>
    /// Bursting Blaze cinematic on all monsters: sword and environment effects, a projectile shot
    /// from a separate animated point, six camera shots, and then damage to every monster the
    /// calculator returns.
    /// </summary>
    private IEnumerator Warrior_Skill_BurstingBlaze()
    {
        GameObject TempSkillCamera = GameObject.Find("All_Point/Warrior_Skill_B/Point");
        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        // This skill sets the skill camera's view to 42 degrees and does not reset it itself.
        skillCamera.fieldOfView = 42f;
        skillCamera.enabled = true;

        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        // The skill sound starts 0.6 seconds after the start sound.
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.WRSK_BLAZINGBURST, 0.6f));

        //move character & monster

        MoveCharacterToSkillPosition();
        transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        // Every monster, not just the target, moves into the skill set facing the camera, except a
        // target named belphegor, which is only turned to angle 0.
        MoveMonsterToSkillPosition(false, 1);
        if (Monster.Monster_name.ToLower() == "belphegor")
        {
            Monster.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else
        {
            RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180.0f, 0.0f));
        }

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_21021");
        Analytic_Controller.PerformSkill("Bursting Blaze");

        // An existing scene point animates the projectile; the shot effect is parented to it so it
        // follows the flight.
        GameObject Effect_Projectile = GameObject.Find("All_Point/Warrior_Skill_B_Projectile/Point");
        GameObject Effect_Sword = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillB_Sword", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect_Sword.transform.parent = GameObject.Find("MainCharacter/WeaponJt").transform;
        Effect_Sword.transform.localPosition = new Vector3(0, 0, 0);
        Effect_Sword.transform.localEulerAngles = new Vector3(90, 0, 0);

        GameObject Effect_Environ = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillB_Environ", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect_Environ.transform.position = new Vector3(3000, 3000, 0);
        Effect_Environ.transform.eulerAngles = new Vector3(0, -90, 0);

        Effect_Projectile.GetComponent<Animation>().Play("Bprojectile"); // Play character below projectile 
        characterAnimation.Play("Skill_B_01");

        TempSkillCamera.GetComponent<Animation>().Play("Warrior_Skill_B_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_B_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_B_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_B_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_B_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_B_Shot_06");

        GameObject Effect_Shot = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillB_Shot", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect_Shot.transform.parent = Effect_Projectile.transform;
        Effect_Shot.transform.localPosition = new Vector3(0, 0, 0);
        Effect_Shot.transform.eulerAngles = new Vector3(0, 0, 0);

        characterAnimation.PlayQueued("Idle");
        // 8.5 seconds of animation, then a 0.9 second fade to black held until 2.4 seconds have
        // passed.
        yield return new WaitForSeconds(8.5f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.9f, 1f);
        yield return new WaitForSeconds(2.4f);

        // Positions and rotations are restored under the black screen, before the fade-in.
        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        // The calculator returns the monsters the skill hits, and each receives a hit with drops
        // allowed.
        List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage("2102011", Monster);

        foreach (Monster_Action mon in tempTarget)
        {
            mon.getHit(0, true);
        }

        AdjustRotation();
    }
    /// <summary>
    /// Final Judgement cinematic on the current target. The target is parented to an animated point
    /// for a scripted flight while nine camera shots and seven character clips play; after fading
    /// back, damage is applied and the target is unparented.
    /// </summary>
    private IEnumerator Warrior_Skill_FinalJudgement()
    {
        GameObject TempSkillCamera = GameObject.Find("All_Point/Warrior_Skill_C/Point");
        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        TapCount = 0;
        skillCamera.enabled = true;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.WRSK_FINALJUDGEMENT, 0.0f));

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        // Parenting the target to the animated point makes it follow that point's clip; its local
        // position is zeroed after the set move so it sits on the point.
        Monster.transform.parent = GameObject.Find("All_Point/Warrior_Skill_C_Monster/Point").transform;
        MoveMonsterToSkillPosition(false, 2);
        Monster.transform.localPosition = new Vector3(0f, 0f, 0f);
        RotateMonsterToSkillCamera(true, new Vector3(0.0f, 180.0f, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_21031");
        Analytic_Controller.PerformSkill("Final Judgement");

        GameObject.Find("All_Point/Warrior_Skill_C_Monster/Point").GetComponent<Animation>().Play("Warrior_Skill_C_Monster_01");

        TempSkillCamera.GetComponent<Animation>().Play("Warrior_Skill_C_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_06");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_07");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_08");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Warrior_Skill_C_Shot_09");

        characterAnimation.Play("Skill_C_01");
        characterAnimation.PlayQueued("Skill_C_02");
        characterAnimation.PlayQueued("Skill_C_03");
        characterAnimation.PlayQueued("Skill_C_04");
        characterAnimation.PlayQueued("Skill_C_05");
        characterAnimation.PlayQueued("Skill_C_06");
        characterAnimation.PlayQueued("Skill_C_07");
        characterAnimation.PlayQueued("Idle");

        GameObject Skill_C_Sword = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillC_Sword", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Skill_C_Sword.transform.parent = GameObject.Find("MainCharacter/WeaponJt").transform;
        Skill_C_Sword.transform.localPosition = new Vector3(0, 0, 0);
        Skill_C_Sword.transform.localEulerAngles = new Vector3(90, 0, 0);
        Skill_C_Sword.name = "Sword";

        GameObject Skill_C = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Warrior/Skill", "Warrior_SkillC", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Skill_C.transform.position = gameObject.transform.position;
        Skill_C.transform.localEulerAngles = new Vector3(0, -90, 0);

        // Ten seconds of animation, then a 1.5 second fade to black held for 2.7 seconds in all.
        yield return new WaitForSeconds(10.0f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 1.5f, 1f);
        yield return new WaitForSeconds(2.7f);

        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(true);
        RotateMonsterBackToOriginalEulerAngle(true);

        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        damage_controller.Calculate_Player_Damage("2103011", Monster);
        Monster.getHit(0, true);

        // The target is unparented only after its hit, so it stays on the animated point until
        // then.
        Monster.transform.parent = null;
        AdjustRotation();
    }

    //Ranger
    private IEnumerator Ranger_Skill_AirRaid()
    {

        // Air Raid cinematic on the current target. One of two variants is picked at random, and
        // it spawns matching environment and bomb effects along with bag, hawk and arrow props;
        // these are destroyed once the screen is black, before damage is applied.
        GameObject TempSkillCamera = GameObject.Find("All_Point/Ranger_Skill_A/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        skillCamera.enabled = true;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);

        // r is 0 to 99, so values 0 to 70 (71 of 100) pick variant 1 and the rest pick variant 2.
        int r = Random.Range(0, 100);
        int bombtype = 0;
        if (r <= 70)
        {
            bombtype = 1;
            StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.RASK_AIRRAID01, 0.0f));
        }
        else
        {
            bombtype = 2;
            StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.RASK_AIRRAID02, 0.0f));
        }

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);

        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(true, 1);
        RotateMonsterToSkillCamera(true, new Vector3(0.0f, 180.0f, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_24011");
        Analytic_Controller.PerformSkill("Air Raid");

        // The character plays Skill_B_01 first and then cross-fades into Skill_A_01 over 0.3
        // seconds.
        characterAnimation.Play("Skill_B_01");
        characterAnimation.CrossFadeQueued("Skill_A_01", 0.3f);
        TempSkillCamera.GetComponent<Animation>().Play("Ranger_Skill_A_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_A_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_A_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_A_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_A_Shot_05");

        // The variant number picks the matching environment and bomb prefabs by name suffix.
        GameObject Env = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_Skill_A_Environ_" + bombtype, Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Env.transform.position = gameObject.transform.position;

        // The bomb appears 2.35 seconds in, and the bag and hawk follow 0.07 seconds later.
        yield return new WaitForSeconds(2.35f);

        GameObject Bomb = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_Skill_A_Bomb_" + bombtype, Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Bomb.transform.position = gameObject.transform.position;
        Bomb.GetComponent<Animation>().Play("Bomb");
        yield return new WaitForSeconds(0.07f);

        GameObject B_1 = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_Skill_A_Bomb_Bag", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        B_1.transform.position = gameObject.transform.position;
        B_1.GetComponent<Animation>().Play("B_1");
        B_1.GetComponent<Animation>().PlayQueued("B_2");
        B_1.GetComponent<Animation>().PlayQueued("B_3");

        GameObject H_1 = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_Skill_A_Hoowk", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        H_1.transform.position = gameObject.transform.position;
        H_1.GetComponent<Animation>().Play("H_1");
        H_1.GetComponent<Animation>().PlayQueued("H_2");
        H_1.GetComponent<Animation>().PlayQueued("H_3");

        GameObject Arrow = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_Arrow", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;

        Arrow.transform.parent = GameObject.Find("MainCharacter/WeaponJt").transform;
        Arrow.transform.localPosition = new Vector3(0.020f, 0, 0);
        Arrow.transform.localEulerAngles = new Vector3(0, 90, 90);

        yield return new WaitForSeconds(8.0f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.7f, 1f);
        yield return new WaitForSeconds(1.7f);
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);
        characterAnimation.Play("Idle");

        // The bomb, bag, hawk and arrow created here are destroyed under the black screen; the
        // environment effect is not.
        Destroy(Bomb);
        Destroy(B_1);
        Destroy(H_1);
        Destroy(Arrow);

        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(true);
        RotateMonsterBackToOriginalEulerAngle(true);
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        damage_controller.Calculate_Player_Damage("2401011", Monster);
        Monster.getHit(0, true);
        AdjustRotation();
    }
    /// <summary>
    /// Snoozefox cinematic with a pet companion. At half HP or below, the pet throws a potion and
    /// the potion damage id is used, followed by a RegenHP call with ownDamageHitPoint; above half
    /// HP, it throws a sleeping bottle and the other damage id is used.
    /// </summary>
    private IEnumerator Ranger_Skill_Snoozefox()
    {
        GameObject TempSkillCamera = GameObject.Find("All_Point/Ranger_Skill_B/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        // This skill sets the skill camera's view to 34 degrees.
        skillCamera.fieldOfView = 34f;

        TapCount = 0;
        skillCamera.enabled = true;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(false, 1);
        RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180.0f, 0.0f));

        // The branch is chosen by HP. Example: max 501 halves to 250 by integer division, so HP
        // 250 takes the potion branch and HP 251 the bottle branch.
        int R;
        if (currentHitPoint <= (Stat_Hitpoint / 2))
        {
            R = 0;
        }
        else
        {
            R = 1;
        }

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        if (R == 0)
        {
            StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.RASK_LITTLECOMPANION01, 0.0f));
        }
        else if (R == 1)
        {
            StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.RASK_LITTLECOMPANION02, 0.0f));
        }

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_24021");
        Analytic_Controller.PerformSkill("Little Companion");

        characterAnimation.Play("Skill_B_01");
        characterAnimation.PlayQueued("Skill_B_02");
        characterAnimation.PlayQueued("Skill_B_03");
        characterAnimation.PlayQueued("Idle");

        TempSkillCamera.GetComponent<Animation>().Play("Ranger_Skill_B_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_03");

        yield return new WaitForSeconds(1.198f);

        // The pet is loaded from Resources, and its animation is set to play even when its
        // renderers are not visible.
        GameObject SnoozefoxSkill = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Monsters/Snoozefox_Pet", typeof(GameObject)));
        SnoozefoxSkill.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
        SnoozefoxSkill.transform.position = new Vector3(3000.0f, 3000.0f, 0.0f);
        SnoozefoxSkill.GetComponent<Animation>().Play("Skill_B_01");
        SnoozefoxSkill.GetComponent<Animation>().PlayQueued("Skill_B_02");

        if (R == 0)
        {
            GameObject Potion = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/Snoozefox_Bottle_Potion", typeof(GameObject)));
            Potion.transform.parent = SnoozefoxSkill.transform.Find("Weapon_Jt").transform;
            Potion.transform.localPosition = new Vector3(0, 0, 0);
            Potion.transform.localScale = new Vector3(1, 1, 1);

            GameObject Potion_Sparkle = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_SkillB_A_potion", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
            Potion_Sparkle.transform.parent = Potion.transform;
            Potion_Sparkle.transform.localPosition = new Vector3(0, 0, 0);

            SnoozefoxSkill.GetComponent<Animation>().PlayQueued("Skill_B_A1");
            SnoozefoxSkill.GetComponent<Animation>().PlayQueued("Skill_B_A2");
            SnoozefoxSkill.GetComponent<Animation>().PlayQueued("Skill_B_A3");

            TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_A01");
            TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_A02");
            TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_A03");

            yield return new WaitForSeconds(3.25f);
            // Scale zero hides the character while the pet's part plays, and the character comes
            // back at the small skill scale.
            gameObject.transform.localScale = new Vector3(0, 0, 0);

            yield return new WaitForSeconds(2.25f);

            GameObject Potion_Explode = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_SkillB_A_explode1", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
            Potion_Explode.transform.position = Potion.transform.position;

            Destroy(Potion);

            gameObject.transform.localScale = new Vector3(12f, 12f, 12f); // small character's size
            yield return new WaitForSeconds(0.678f);

            GameObject Potion_Explode2 = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_SkillB_A_explode2", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
            Potion_Explode2.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1.8f, gameObject.transform.position.z);

            characterAnimation.CrossFade("Skill_B_04", 0.01f);
            characterAnimation.PlayQueued("Skill_B_05");
            characterAnimation.PlayQueued("Idle");

            // The potion branch waits 4 more seconds after the second burst.
            yield return new WaitForSeconds(4);
        }
        else
        {
            GameObject Potion = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Battle/Snoozefox_Bottle_Sleeping", typeof(GameObject)));
            Potion.transform.parent = SnoozefoxSkill.transform.Find("Weapon_Jt").transform;
            Potion.transform.localPosition = new Vector3(0, 0, 0);
            Potion.transform.localScale = new Vector3(1, 1, 1);

            GameObject Potion_Sparkle = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_SkillB_B_poison", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
            Potion_Sparkle.transform.parent = Potion.transform;
            Potion_Sparkle.transform.localPosition = new Vector3(0, 0, 0);

            SnoozefoxSkill.GetComponent<Animation>().PlayQueued("Skill_B_B1");
            SnoozefoxSkill.GetComponent<Animation>().PlayQueued("Skill_B_B2");

            TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_B01");
            TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_B02");
            TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_B_Shot_B03");

            yield return new WaitForSeconds(3.25f);
            gameObject.transform.localScale = new Vector3(0, 0, 0);
            yield return new WaitForSeconds(3.65f);
            gameObject.transform.localScale = new Vector3(12f, 12f, 12f); // small character's size

            Destroy(Potion);
            GameObject Potion_bomb = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_SkillB_B_explode", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
            // The bottle burst uses a fixed spot inside the off-stage skill set.
            Potion_bomb.transform.position = new Vector3(3000.85f, 2999.60f, 14.16f);

            yield return new WaitForSeconds(2.8f);
            yield return new WaitForSeconds(0.3f);
        }

        // Both branches then wait a second, black the screen at once, destroy the pet and restore
        // size before fading back in.
        yield return new WaitForSeconds(1);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);

        Destroy(SnoozefoxSkill);

        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 0f);

        MoveCharacterBackToOriginalPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        skillCamera.enabled = false;

        // The damage id follows the branch chosen at the start.
        if (R == 0)
        {
            damage_controller.Calculate_Player_Damage("2402011", Monster);
        }
        else
        {
            damage_controller.Calculate_Player_Damage("2402021", Monster);
        }

        // Half a second after the damage calculation, the potion branch calls RegenHP with
        // ownDamageHitPoint.
        yield return new WaitForSeconds(0.5f);

        if (R == 0)
        {
            RegenHP(ownDamageHitPoint);
        }

        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        AdjustRotation();
    }
    /// <summary>
    /// Wild Guardian cinematic: three boars and a wisp charge in the skill set, then the damage
    /// calculator is called repeatedly while currentMultiDamageHit stays positive, hitting the
    /// returned monsters every 0.2 seconds and moving to a random next target between hits.
    /// </summary>
    private IEnumerator Ranger_Skill_WildGuardian()
    {
        GameObject TempSkillCamera = GameObject.Find("All_Point/Ranger_Skill_C/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        skillCamera.enabled = true;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.RASK_WILDGUARDIAN, 0.0f));

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);

        // The screen stays black for 1.1 seconds before fading in, longer than most skills.
        yield return new WaitForSeconds(1.1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(false, 1);
        RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180.0f, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_24031");
        Analytic_Controller.PerformSkill("Wild Guardian");

        GameObject Boar_A = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Monsters/Boar", typeof(GameObject)));
        GameObject Boar_B = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Monsters/Boar", typeof(GameObject)));
        GameObject Boar_C = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Monsters/Boar", typeof(GameObject)));

        GameObject Wisp = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Monsters/Wisp_Ranger_SkillC", typeof(GameObject)));

        Boar_A.transform.position = gameObject.transform.position;
        Boar_B.transform.position = gameObject.transform.position;
        Boar_C.transform.position = gameObject.transform.position;
        Wisp.transform.position = gameObject.transform.position;

        GameObject Effect = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Ranger/Skill", "Ranger_SkillC", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect.transform.position = gameObject.transform.position;

        Boar_A.GetComponent<Animation>().Play("Boar_A01");
        Boar_A.GetComponent<Animation>().PlayQueued("Boar_A02");

        Boar_B.GetComponent<Animation>().Play("Boar_B01");
        Boar_B.GetComponent<Animation>().PlayQueued("Boar_B02");

        Boar_C.GetComponent<Animation>().Play("Boar_C01");
        Boar_C.GetComponent<Animation>().PlayQueued("Boar_C02");

        Wisp.GetComponent<Animation>().Play("Wisp01");
        Wisp.GetComponent<Animation>().PlayQueued("Wisp02");

        characterAnimation.Play("Skill_C_01");
        characterAnimation.PlayQueued("Skill_C_02");
        characterAnimation.PlayQueued("Idle");

        TempSkillCamera.GetComponent<Animation>().Play("Ranger_Skill_C_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_C_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_C_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_C_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_C_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Ranger_Skill_C_Shot_06");

        // 13.2 seconds of animation before the 0.75 second fade to black.
        yield return new WaitForSeconds(13.2f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 1f);

        yield return new WaitForSeconds(1.5f);

        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        List<Monster_Action> tempTarget;

        // The first calculation comes before the loop and its result is not applied.
        tempTarget = damage_controller.Calculate_Player_Damage("2403011", Monster);
        bool isDrop = true;
        // Only the first pass lets hits drop bonus spheres.
        while (currentMultiDamageHit > 0) //Set Multi damage hit into hit time of skill
        {
            tempTarget = damage_controller.Calculate_Player_Damage("2403011", Monster);
            foreach (Monster_Action mon in tempTarget)
            {
                mon.getHit(0, isDrop);
            }
            isDrop = false;
            // The target shifts by 0 to remainingMonsters - 1 slots, and CheckSelectMonster wraps
            // once to 1 and skips the dead. Example: 3 monsters, selectMon 3, shift 2 gives 5,
            // which becomes 1, not 2.
            int time = Random.Range(0, remainingMonsters);

            // change monster target
            selectMon += time;
            CheckSelectMonster();

            yield return new WaitForSeconds(0.2f);
        }

        AdjustRotation();
    }

    //Mage
    private IEnumerator Mage_Skill_Fusion_Cannon()
    {

        // Fusion Cannon cinematic on the current target. The weapon is hidden while a beam effect
        // shows two different random elements, and the skill camera zooms in and out before the
        // fade back and the damage.
        GameObject TempSkillCamera = GameObject.Find("All_Point/Mage_Skill_A/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        skillCamera.enabled = true;
        // The weapon object is found by name, hidden during the beam and shown again under the
        // black screen.
        GameObject Temp_Weapon = GameObject.Find("WeaponJt/weapon");

        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(true, 1);
        RotateMonsterToSkillCamera(true, new Vector3(0.0f, 180.0f, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_22011");
        Analytic_Controller.PerformSkill("Fusion Cannon");

        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);
        Temp_Weapon.SetActive(false);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.MASK_FUSIONCANNON, 0.0f));

        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        // After the first fade the skill camera sets its view to 42 degrees and nudges up
        // slightly.
        skillCamera.fieldOfView = 42f;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.006f, 0.0f);

        characterAnimation.Play("Skill_A_01");
        characterAnimation.PlayQueued("Skill_A_02");
        characterAnimation.PlayQueued("Skill_A_03");
        characterAnimation.PlayQueued("Idle");

        TempSkillCamera.GetComponent<Animation>().Play("Mage_Skill_A_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_A_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_A_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_A_Shot_04");

        GameObject Beam_Particle = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Mage/Skill", "Mage_SkillA", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;

        Beam_Particle.transform.position = new Vector3(3000, 3000, 0f);
        Beam_Particle.transform.eulerAngles = new Vector3(0, -90, 0);
        Beam_Particle.name = "Mage_Skill_A";

        // Two element indices from 0 to 5; the loop rerolls the second until it differs from the
        // first.
        int eleIndex1 = Random.Range(0, 6);

        int eleIndex2 = eleIndex1;
        while (eleIndex2 == eleIndex1)
        {
            eleIndex2 = Random.Range(0, 6);
        }

        // Both element groups have six children in index order; each group hides every child
        // except its chosen one.
        GameObject[] element1 = new GameObject[6];
        GameObject[] element2 = new GameObject[6];
        GameObject element1Parent = Beam_Particle.transform.Find("Element_1st").gameObject;
        GameObject element2Parent = Beam_Particle.transform.Find("Element_2nd").gameObject;
        for (int i = 0; i < element1.Length; i++)
        {
            element1[i] = element1Parent.transform.GetChild(i).gameObject;
            element2[i] = element2Parent.transform.GetChild(i).gameObject;

            if (i != eleIndex1) element1[i].SetActive(false);
            if (i != eleIndex2) element2[i].SetActive(false);
        }

        yield return new WaitForSeconds(3.700f);
        // At 3.7 seconds the view tightens to 32 degrees for one second, then widens to 43.
        TweenFOV.Begin(skillCamera.gameObject, 0.2f, 32f).method = UITweener.Method.EaseInOut;
        yield return new WaitForSeconds(1f);
        TweenFOV.Begin(skillCamera.gameObject, 0.2f, 43f).method = UITweener.Method.EaseInOut;

        yield return new WaitForSeconds(2.900f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 1f);

        yield return new WaitForSeconds(1.7f);
        Temp_Weapon.SetActive(true);
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(true);
        RotateMonsterBackToOriginalEulerAngle(true);
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        damage_controller.Calculate_Player_Damage("2201011", Monster);
        Monster.getHit(0, true);
        AdjustRotation();
    }
    /// <summary>
    /// Cataclysm cinematic on all monsters: a single character clip, six camera shots and one large
    /// effect. After fading back it resets the skill camera's view and hits every monster the
    /// calculator returns.
    /// </summary>
    private IEnumerator Mage_Skill_Cataclysm()
    {

        GameObject TempSkillCamera = GameObject.Find("All_Point/Mage_Skill_B/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        TapCount = 0;
        skillCamera.enabled = true;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(false, 1);
        RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180f, 0.0f));

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.MASK_CATACLYSM, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_22021");
        Analytic_Controller.PerformSkill("Cataclysm");

        characterAnimation.Play("Skill_B_01");
        characterAnimation.PlayQueued("Idle");

        TempSkillCamera.GetComponent<Animation>().Play("Mage_Skill_B_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_B_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_B_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_B_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_B_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_B_Shot_06");

        GameObject Effect = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Mage/Skill", "Mage_SkillB", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect.transform.position = gameObject.transform.position;

        // 11.2 seconds of animation, then a 0.5 second fade to black held for 2.4 seconds.
        yield return new WaitForSeconds(11.2f);

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 1f);
        yield return new WaitForSeconds(2.4f);

        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);
        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        // The skill camera's view is set to 39 degrees before the camera is disabled.
        skillCamera.fieldOfView = 39f;
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage("2202011", Monster);

        foreach (Monster_Action mon in tempTarget)
        {
            mon.getHit(0, true);
        }
        AdjustRotation();
    }
    /// <summary>
    /// Astral Storm cinematic with a second effect camera, followed by the same multi-hit loop as
    /// Wild Guardian, with random retargeting and drops only on the first pass.
    /// </summary>
    private IEnumerator Astral_Storm()
    {

        GameObject TempSkillCamera = GameObject.Find("All_Point/Mage_Skill_C/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        TapCount = 0;
        skillCamera.enabled = true;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(false, 1);
        RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180.0f, 0.0f));

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.MASK_ASTRALSTORM, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_22031");
        Analytic_Controller.PerformSkill("Astral Storm");

        characterAnimation.Play("Skill_C_01");

        TempSkillCamera.GetComponent<Animation>().Play("Mage_Skill_C_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_C_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_C_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_C_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_C_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Mage_Skill_C_Shot_06");

        GameObject Effect = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Mage/Skill", "Mage_SkillC", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect.transform.position = gameObject.transform.position;

        yield return new WaitForSeconds(2.4f);

        // An effect camera prefab is spawned 2.4 seconds in, at the character's off-stage point.
        GameObject Cam2 = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Mage/Skill", "Meteor_Camera", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Cam2.transform.position = gameObject.transform.position;

        yield return new WaitForSeconds(9.6f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.9f, 1f);

        // Idle starts as the screen begins to fade to black.
        characterAnimation.Play("Idle");

        yield return new WaitForSeconds(2.4f);
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        transform.position = originalCharacterPosition;
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);

        List<Monster_Action> tempTarget = new List<Monster_Action>();

        tempTarget = damage_controller.Calculate_Player_Damage("2203011", Monster);
        bool isDrop = true;
        // The first calculation before the loop is not applied; hits come from the calls inside
        // the loop.
        while (currentMultiDamageHit > 0) //Set Multi damage hit into hit time of skill
        {
            tempTarget = damage_controller.Calculate_Player_Damage("2203011", Monster);
            foreach (Monster_Action mon in tempTarget)
            {
                mon.getHit(0, isDrop);
            }
            isDrop = false;
            int time = Random.Range(0, remainingMonsters);

            // change monster target
            selectMon += time;
            CheckSelectMonster();

            yield return new WaitForSeconds(0.2f);
        }

        AdjustRotation();
    }

    //Thief
    private IEnumerator Thief_Skill_PhantomStrike()
    {
        // Phantom Strike cinematic on the current target. The main camera renders nothing while it
        // runs, and two shade copies and a shadow follow the character; all three are destroyed
        // before the damage.
        GameObject TempSkillCamera = GameObject.Find("All_Point/Thief_Skill_A/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);

        TapCount = 0;
        skillCamera.enabled = true;
        // A culling mask of 0 makes the main camera draw no layers, so only the skill camera shows
        // the scene.
        Camera.main.cullingMask = 0;

        skillCamera.GetComponent<Camera>().fieldOfView = 38.0f;

        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        // The skill sound waits 1.7 seconds to match the strike.
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.THSK_PHANTOMSTRIKE, 1.7f));

        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);

        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        MoveMonsterToSkillPosition(true, 1);
        RotateMonsterToSkillCamera(true, new Vector3(0.0f, 180.0f, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_23011");

        Analytic_Controller.PerformSkill("Phantom Strike");

        yield return new WaitForSeconds(0.1f);

        characterAnimation.Play("Skill_A_01");
        characterAnimation.PlayQueued("Skill_A_02");
        characterAnimation.PlayQueued("Skill_A_03");

        TempSkillCamera.GetComponent<Animation>().Play("Thief_Skill_A_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_A_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_A_Shot_03");

        GameObject Environment_effect = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_SkillA_Environ", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Environment_effect.transform.position = gameObject.transform.position;

        yield return new WaitForSeconds(1.79f);

        // Any sex other than male uses the female shade prefabs.
        string Shade_A_Path = null;
        string Shade_B_Path = null;

        if (Stat_Sex.ToLower() == "male")
        {
            Shade_A_Path = "Thief_Male_SkillA_ShadeA";
            Shade_B_Path = "Thief_Male_SkillA_ShadeB";
        }
        else
        {
            Shade_A_Path = "Thief_Female_SkillA_ShadeA";
            Shade_B_Path = "Thief_Female_SkillA_ShadeB";
        }

        GameObject ShadeA = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", Shade_A_Path, Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        ShadeA.transform.position = gameObject.transform.position;

        GameObject ShadeB = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", Shade_B_Path, Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        ShadeB.transform.position = gameObject.transform.position;

        ShadeA.transform.GetChild(0).GetComponent<Animation>().Play("Skill_A_Shade_A01");
        ShadeA.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_A_Shade_A02");
        ShadeA.transform.localEulerAngles = new Vector3(0, -90, 0);

        ShadeB.transform.GetChild(0).GetComponent<Animation>().Play("Skill_A_Shade_B01");
        ShadeB.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_A_Shade_B02");
        ShadeB.transform.localEulerAngles = new Vector3(0, -90, 0);


        GameObject Shadow = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_SkillA_shadow", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;

        // The shadow effect follows the character's root joint with a fixed offset and tilt.
        Shadow.transform.parent = GameObject.Find("MainCharacter/RootJt").transform;
        Shadow.transform.localPosition = new Vector3(-0.03f, 0.01f, 0);
        Shadow.transform.localEulerAngles = new Vector3(0, 180, -42);


        yield return new WaitForSeconds(4.8f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 1f);

        yield return new WaitForSeconds(1.7f);

        characterAnimation.Play("Idle");
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        // -33 sets every layer bit except bit 5, so the main camera draws all layers but layer 5
        // again.
        Camera.main.cullingMask = -33;

        Destroy(Shadow);
        Destroy(ShadeA);
        Destroy(ShadeB);

        MoveCharacterBackToOriginalPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        MoveMonsterBackToOriginalPosition(true);
        RotateMonsterBackToOriginalEulerAngle(true);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        damage_controller.Calculate_Player_Damage("2301011", Monster);
        Monster.getHit(0, true);
        AdjustRotation();
    }
    /// <summary>
    /// Blade Buster cinematic on all monsters: a dagger throw effect and a blade on each hand
    /// joint, six camera shots, a short blackout, then hits on every returned monster.
    /// </summary>
    private IEnumerator Thief_Skill_BladeBuster()
    {

        GameObject TempSkillCamera = GameObject.Find("All_Point/Thief_Skill_B/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        TapCount = 0;
        skillCamera.enabled = true;
        // The main camera draws nothing while the skill camera shows the scene at a 60-degree
        // view.
        Camera.main.cullingMask = 0;
        skillCamera.GetComponent<Camera>().fieldOfView = 60f;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);

        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.THSK_BLADEBUSTER, 0.0f));

        //Move Character & Monster
        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(false, 1);
        RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180.0f, 0.0f));

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_23021");
        Analytic_Controller.PerformSkill("Blade Buster");

        characterAnimation.Play("Skill_B_01");
        characterAnimation.PlayQueued("Idle");

        TempSkillCamera.GetComponent<Animation>().Play("Thief_Skill_B_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_B_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_B_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_B_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_B_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_B_Shot_06");

        GameObject ThrowingDagger = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "BladeBluster", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        ThrowingDagger.transform.position = gameObject.transform.position;
        ThrowingDagger.transform.localEulerAngles = new Vector3(0, -90, 0);

        GameObject Dagger_R = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "BladeBluster_Blade", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;

        // The blades are parented by full joint path under the character model, so both hands
        // carry one.
        Dagger_R.transform.parent = GameObject.Find("MainCharacter/RootJt/BodyJt/ChestJt/RtClavicalJt/RtShoulderJt/RtArmJt/RtHandJt").transform;
        Dagger_R.transform.localPosition = new Vector3(0, 0, 0);
        Dagger_R.transform.localEulerAngles = new Vector3(0, 90, 0);
        Dagger_R.name = "Drager_R";

        GameObject Dagger_L = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "BladeBluster_Blade", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;

        Dagger_L.transform.parent = GameObject.Find("MainCharacter/RootJt/BodyJt/ChestJt/LtClavicalJt/LtShoulderJt/LtArmJt/LtHandJt").transform;
        Dagger_L.transform.localPosition = new Vector3(0, 0, 0);
        Dagger_L.transform.localEulerAngles = new Vector3(0, -90, 0);
        Dagger_L.name = "Drager_L";

        // The three waits total 8.3 seconds before the hand blades are destroyed.
        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(5f);

        yield return new WaitForSeconds(1.8f);

        Destroy(Dagger_R);
        Destroy(Dagger_L);

        // The fade to black takes only 0.05 seconds here.
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.05f, 1f);
        yield return new WaitForSeconds(1f);

        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);
        Camera.main.cullingMask = -33;

        MoveCharacterBackToOriginalPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);
        List<Monster_Action> tempTarget = damage_controller.Calculate_Player_Damage("2302011", Monster);

        foreach (Monster_Action mon in tempTarget)
        {
            mon.getHit(0, true);
        }

        AdjustRotation();
    }
    /// <summary>
    /// Vanishing Assault cinematic: four shade copies chosen by sex, a shadow on the root joint and
    /// an environment effect, then the same multi-hit loop with random retargeting.
    /// </summary>
    private IEnumerator Thief_Skill_Vanishing_Assault()
    {

        GameObject TempSkillCamera = GameObject.Find("All_Point/Thief_Skill_C/Point");

        skillCamera.transform.parent = TempSkillCamera.transform;
        skillCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skillCamera.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        TapCount = 0;
        skillCamera.enabled = true;
        Camera.main.cullingMask = 0;
        skillCamera.GetComponent<Camera>().fieldOfView = 36.0f;
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.0f, 1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0.0f);


        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.SKILL_INITIATE);
        StartCoroutine(SoundManager.PlaySFX_Skill_WithDelay(Game_Sound_Manager.AudioIndex.THSK_VANISHINGASSULT, 0.0f));

        //Move Character & Monster

        MoveCharacterToSkillPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        MoveMonsterToSkillPosition(false, 1);
        RotateMonsterToSkillCamera(false, new Vector3(0.0f, 180.0f, 0.0f));

        // Any sex other than male uses the female prefab names.
        string sex;
        if (Stat_Sex.ToLower() == "male") sex = "Male";
        else sex = "Female";

        GameObject tempSkillName = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Battle", "ComboName", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        tempSkillName.name = "ComboName";
        tempSkillName.transform.parent = GameObject.Find("Anchor").transform;
        tempSkillName.transform.localPosition = new Vector3(0, 250.0f, -1.0f);
        UILabel ComboName = tempSkillName.GetComponentInChildren<UILabel>();
        ComboName.text = "" + Localization.Get("skill_name_23031");
        Analytic_Controller.PerformSkill("Vanishing Assault");

        characterAnimation.Play("Skill_C_01");
        characterAnimation.PlayQueued("Skill_C_02");
        characterAnimation.PlayQueued("Skill_C_03");
        characterAnimation.PlayQueued("Skill_C_04");
        characterAnimation.PlayQueued("Skill_C_05");
        characterAnimation.PlayQueued("Skill_C_06");
        characterAnimation.PlayQueued("Idle");

        TempSkillCamera.GetComponent<Animation>().Play("Thief_Skill_C_Shot_01");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_C_Shot_02");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_C_Shot_03");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_C_Shot_04");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_C_Shot_05");
        TempSkillCamera.GetComponent<Animation>().PlayQueued("Thief_Skill_C_Shot_06");

        GameObject Effect_Env = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_SkillC_Environ", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect_Env.transform.position = gameObject.transform.position;

        GameObject Effect_Shadow = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_SkillC_Shadow", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Effect_Shadow.transform.parent = GameObject.Find("MainCharacter/RootJt").transform;
        Effect_Shadow.transform.localPosition = new Vector3(0, 0, 0);

        GameObject Shade_A = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_" + sex + "_SkillC_ShadeA", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Shade_A.transform.position = gameObject.transform.position;
        Shade_A.transform.GetChild(0).GetComponent<Animation>().Play("Skill_C_Shade_A01");
        Shade_A.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_A02");
        Shade_A.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_A03");

        GameObject Shade_B = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_" + sex + "_SkillC_ShadeB", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Shade_B.transform.position = gameObject.transform.position;
        Shade_B.transform.GetChild(0).GetComponent<Animation>().Play("Skill_C_Shade_B01");
        Shade_B.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_B02");
        Shade_B.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_B03");

        GameObject Shade_C = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_" + sex + "_SkillC_ShadeC", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Shade_C.transform.position = gameObject.transform.position;
        Shade_C.transform.GetChild(0).GetComponent<Animation>().Play("Skill_C_Shade_C01");
        Shade_C.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_C02");
        Shade_C.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_C03");

        GameObject Shade_D = Instantiate(resourcePoolManager.GetEffectAssetFromPool("Thief/Skill", "Thief_" + sex + "_SkillC_ShadeD", Game_ResourcePool_Manager.EffectType.characterBattleEffect)) as GameObject;
        Shade_D.transform.position = gameObject.transform.position;
        Shade_D.transform.GetChild(0).GetComponent<Animation>().Play("Skill_C_Shade_D01");
        Shade_D.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_D02");
        Shade_D.transform.GetChild(0).GetComponent<Animation>().PlayQueued("Skill_C_Shade_D03");

        // 12.1 seconds of animation, then a 0.5 second fade to black held for 2.4 seconds.
        yield return new WaitForSeconds(12.1f);
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.5f, 1f);

        yield return new WaitForSeconds(2.4f);
        transform.localScale = new Vector3(14.5f, 14.5f, 14.5f); // normal character's size
        TweenAlpha.Begin(GameObject.Find("ScreenFadePanel/FadePlane"), 0.75f, 0f);

        Camera.main.cullingMask = -33;

        MoveCharacterBackToOriginalPosition();
        gameObject.transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
        MoveMonsterBackToOriginalPosition(false);
        RotateMonsterBackToOriginalEulerAngle(false);
        skillCamera.enabled = false;

        yield return new WaitForSeconds(0.5f);
        GameObject.Find("ScreenFadePanel").transform.localPosition = new Vector3(-2000.0f, 0.0f, 0.0f);

        List<Monster_Action> tempTarget = new List<Monster_Action>();

        tempTarget = damage_controller.Calculate_Player_Damage("2303011", Monster);
        bool isDrop = true;
        // As in the other multi-hit skills, only the first pass allows drops and the target shifts
        // after each pass.
        while (currentMultiDamageHit > 0) //Set Multi damage hit into hit time of skill
        {
            tempTarget = damage_controller.Calculate_Player_Damage("2303011", Monster);
            foreach (Monster_Action mon in tempTarget)
            {
                mon.getHit(0, isDrop);
            }
            isDrop = false;
            int time = Random.Range(0, remainingMonsters);

            selectMon += time;
            CheckSelectMonster();

            yield return new WaitForSeconds(0.2f);
        }

        AdjustRotation();
    }

    //Void Methods
    public void fadeOutBattleUI()
    {
        // Hides the battle UI for cinematics and result screens: it stops the combo counter, turns
        // on the UI camera collider, moves the sphere panel down off screen, fades the panels out,
        // hides the combo particle and hides the auto button unless auto is on.
        currentSphereNum.isStop = true;
        UI_Camera.GetComponent<Collider>().enabled = true;
        // The sphere panel is moved, not faded, to y -500; fadeInBattleUI puts it back at y 33.
        Sphere_Panel.transform.localPosition = new Vector3(0, -500, 0);
        TweenAlpha.Begin(Skill_Panel, 0.5f, 0.0f);
        TweenAlpha.Begin(Shield_Panel, 0.5f, 0.0f);
        TweenAlpha.Begin(Player_HP_Panel, 0.5f, 0.0f);
        TweenAlpha.Begin(Monster_HP_Panel, 0.5f, 0.0f);
        TweenAlpha.Begin(Right_Panel, 0.5f, 0.0f);

        if (GameObject.Find("CurrentCombo") != null)
        {
            comboParticle = GameObject.Find("CurrentCombo");
            comboParticle.SetActive(false);
        }

        // The auto button stays visible while auto battle is on.
        if (autoButton.Get_ButtonActive() == false)
        {
            autoButton.HideButton();
        }
    }

    /// <summary>
    /// Undoes fadeOutBattleUI when the battle is still running: it turns off the UI camera
    /// collider, puts the sphere panel back, fades the panels in and restarts the combo counter.
    /// </summary>
    public void fadeInBattleUI()
    {
        // After death, victory or the last kill the UI stays hidden.
        if (CheckEndBattleCondition()) return;

        UI_Camera.GetComponent<Collider>().enabled = false;
        Sphere_Panel.transform.localPosition = new Vector3(0, 33, 0);

        // The skill panel stays hidden in pvp.
        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode != "pvp")
        {
            TweenAlpha.Begin(Skill_Panel, 0.5f, 1.0f);
        }

        TweenAlpha.Begin(Shield_Panel, 0.5f, 1.0f);
        TweenAlpha.Begin(Player_HP_Panel, 0.5f, 1.0f);
        TweenAlpha.Begin(Monster_HP_Panel, 0.5f, 1.0f);
        TweenAlpha.Begin(Right_Panel, 0.5f, 1.0f);

        // comboParticle is found on first use; GameObject.Find only sees active objects, so it
        // must have been found before fadeOutBattleUI deactivated it.
        if (comboParticle == null)
        {
            comboParticle = GameObject.Find("CurrentCombo");
        }

        comboParticle.SetActive(true);

        currentSphereNum.isStop = false;

        // The auto button is shown again only when auto battle is off, matching the case
        // fadeOutBattleUI hid.
        if (autoButton.Get_ButtonActive() == false)
        {
            autoButton.ShowButton();
        }
    }

    //Skill damage function
    private void DealDamageToAllMonster()
    {
        for (int i = 0; i < AllMonster.Count; i++)
        {
            if (AllMonster[i].current_hitpoint > 0)
            {
                currentDamage = Random.Range((int)(((Stat_Attack * 1.5f) + (Stat_Job_level * 10)) * (100 - Stat_Attack_Error) / 100f), (int)(((Stat_Attack * 1.5f) + (Stat_Job_level * 10)) * (100 + Stat_Attack_Error) / 100f));
                if (TapCount >= 25)
                {
                    currentDamage = Mathf.FloorToInt(currentDamage * 1.5f);
                }
                else if (TapCount >= 15)
                {
                    currentDamage = Mathf.FloorToInt(currentDamage * 1.25f);
                }
                currentDamageAllMonster[i] = currentDamage;
                AllMonster[i].getHit(0, true);
            }
        }
    }

    //Skill Position
    private void MoveMonsterToSkillPosition(bool isOneTarget, int type)
    {
        // With isOneTarget only the current target moves to skill set layout type; otherwise every
        // monster in AllMonster moves, dead ones included.
        if (isOneTarget)
        {
            Monster.MoveMonsterToSkillPosition(true, type);
        }
        else
        {
            for (int i = 0; i < AllMonster.Count; i++)
            {
                AllMonster[i].MoveMonsterToSkillPosition(false, type);
            }
        }
    }

    /// <summary>
    /// Returns the same monsters moved by the matching call, either the current target alone or
    /// every monster.
    /// </summary>
    private void MoveMonsterBackToOriginalPosition(bool isOneTarget)
    {
        if (isOneTarget)
        {
            Monster.MoveMonsterBackToOriginalPosition();
        }
        else
        {
            for (int i = 0; i < AllMonster.Count; i++)
            {
                AllMonster[i].MoveMonsterBackToOriginalPosition();
            }
        }
    }

    /// <summary>
    /// Turns either the current target or every monster to newEuler so they face the skill camera.
    /// </summary>
    private void RotateMonsterToSkillCamera(bool isOneTarget, Vector3 newEuler)
    {
        if (isOneTarget)
        {
            Monster.RotateMonsterToSkillCamera(newEuler);
        }
        else
        {
            for (int i = 0; i < AllMonster.Count; i++)
            {
                AllMonster[i].RotateMonsterToSkillCamera(newEuler);
            }
        }
    }

    /// <summary>
    /// Undoes the skill camera rotation for either the current target or every monster.
    /// </summary>
    private void RotateMonsterBackToOriginalEulerAngle(bool isOneTarget)
    {
        if (isOneTarget)
        {
            Monster.RotateMonsterBackToOriginalEulerAngle();
        }
        else
        {
            for (int i = 0; i < AllMonster.Count; i++)
            {
                AllMonster[i].RotateMonsterBackToOriginalEulerAngle();
            }
        }
    }

    /// <summary>
    /// Saves the current position and moves the character to the off-stage skill set at 3000, 3000,
    /// 0, where the skill effects are placed.
    /// </summary>
    private void MoveCharacterToSkillPosition()
    {
        originalCharacterPosition = transform.position;
        transform.position = new Vector3(3000, 3000, 0);
    }

    /// <summary>
    /// Puts the character back at the position saved by MoveCharacterToSkillPosition.
    /// </summary>
    private void MoveCharacterBackToOriginalPosition()
    {
        transform.position = originalCharacterPosition;
    }

    private void ReturnEffectToPool(GameObject returnEffect)
    {
        resourcePoolManager.ReturnEffectToPool(returnEffect, Game_ResourcePool_Manager.EffectType.characterBattleEffect);
    }

    private void ReturnEffectListToPool(List<GameObject> returnEffect)
    {
        resourcePoolManager.ReturnEffectListToPool(returnEffect, Game_ResourcePool_Manager.EffectType.characterBattleEffect);
    }

    //Party Raid
    public IEnumerator ReflectToTroll()
    {
        // Reflect effect for the party raid. It plays a sound, and on a target named servant troll
        // marks it, starts its curse, shows a hit mark, and starts its fall if it is the last
        // monster; any other target only gets the mark.
        Debug.Log(Monster.Monster_name);
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.KALI_REFLECTED);
        yield return new WaitForSeconds(0.1f);
        if (Monster.Monster_name.ToLower() == "servant troll")
        {
            GameObject effect1 = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Doll_Target_Mark", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect1.transform.position = Monster.transform.position;
            yield return new WaitForSeconds(1);
            StartCoroutine(Monster.CurseTroll());

            GameObject effect2 = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Doll_Target_Hit", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect2.transform.position = Monster.transform.position;
            yield return new WaitForSeconds(1);
            // The fall starts only when the troll is the last living monster, one second after the
            // hit mark.
            if (remainingMonsters == 1) StartCoroutine(Monster.KallikantzarosFall());
        }
        else
        {
            GameObject effect = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Effect/Monster/Kalli_Doll_Target_Mark", typeof(GameObject)), Vector3.zero, Quaternion.identity);
            effect.transform.position = Monster.transform.position;
        }
    }

    /// <summary>
    /// Counter strike on a given monster: a pooled shadow step effect appears at the monster at
    /// height 1, a sound plays, and the monster takes dmg directly with drops off.
    /// </summary>
    public void DeadlyCounterAction(Monster_Action targetMonster, int dmg)
    {
        GameObject effect = resourcePoolManager.GetEffectAssetFromPool("Thief/Combo", "ShadowStep_Attack", Game_ResourcePool_Manager.EffectType.characterBattleEffect);
        SoundManager.PlaySFX_Combo(Game_Sound_Manager.AudioIndex.THCB_SHADOWSTEP02);
        GameObject shadowEffect = GameObject.Instantiate(effect) as GameObject;
        shadowEffect.transform.localPosition = new Vector3(targetMonster.transform.position.x, 1f, targetMonster.transform.position.z);
        targetMonster.getHitWithDmg(dmg, false);
    }

    /// <summary>
    /// Plays the deadly crop target effect and sound on the character. If the character is alive
    /// and not in a combo, it stops all clips and runs a hop and tilt. Returns whether the hop ran,
    /// or false at once when the battle is over.
    /// </summary>
    public bool DeadlyCropActionEffect()
    {
        if (CheckEndBattleCondition()) return false;

        // This effect comes from the pvp effect pool rather than the normal battle pool.
        GameObject effect = resourcePoolManager.GetEffectAssetFromPool("Ranger/Combo", "DeadlyCrop_Target", Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
        Instantiate(effect, transform.position, Quaternion.identity);
        StartCoroutine(SoundManager.PlaySFX_Combo_WithDelay(Game_Sound_Manager.AudioIndex.RACB_DEADLYCROP02, 0f));

        bool isCheckActionWork = CheckDeadlyCropAction();
        if (isCheckActionWork)
        {
            SelectActionMode(5, 0.1f, string.Empty);
            // The hop height scales with character size. Example: at scale 14.5 the character
            // rises 5.8 units over 1.5 seconds and drops the same amount after a 1.6 second delay.
            iTween.MoveBy(gameObject, iTween.Hash("y", 0.4f * transform.localScale.x, "time", 1.5f, "easetype", iTween.EaseType.easeOutQuint, "space", "world"));
            iTween.MoveBy(gameObject, iTween.Hash("y", -0.4f * transform.localScale.x, "time", 1f, "easetype", iTween.EaseType.easeOutBounce, "delay", 1.6f, "space", "world"));
            iTween.RotateBy(gameObject, iTween.Hash("x", 10, "time", 1.85f, "easetype", iTween.EaseType.easeOutQuad));
        }
        return isCheckActionWork;
    }

    /// <summary>
    /// True only while HP is above zero and no combo is running.
    /// </summary>
    private bool CheckDeadlyCropAction()
    {
        bool check = false;
        if (currentHitPoint > 0)
        {
            if (!isCombo)
            {
                check = true;
            }
        }

        return check;
    }

    /// <summary>
    /// Stores an extra particle and its on flag for other components to read.
    /// </summary>
    public void SetExtraParticle(bool _isExtraParticle, GameObject _extraParticle)
    {
        isExtraParticle = _isExtraParticle;
        extraParticle = _extraParticle;
    }

    /// <summary>
    /// Plays, queues, cross-fades or stops character clips by animateType 0 to 5; any other number
    /// does nothing. While dead, only the Die clip and stop-all (type 5) get through.
    /// </summary>
    public void SelectActionMode(int animateType, float time, string actionType)
    {
        if (isDead && actionType != "Die" && animateType != 5)
        {
            return;
        }

        string animationStr = actionType;

        if (animateType == 0) //NotQueued & No Time
        {
            characterAnimation.Play(animationStr);
        }
        else if (animateType == 1) //haveQueued & No Time
        {
            characterAnimation.PlayQueued(animationStr);
        }
        else if (animateType == 2) //notQueued & have Time
        {
            characterAnimation.CrossFade(animationStr, time);
        }
        else if (animateType == 3) //haveQueued & have Time
        {
            characterAnimation.CrossFadeQueued(animationStr, time);
        }
        else if (animateType == 4) //notQueued & no Time [useInStopSpecificAnimationTypeOnly]
        {
            characterAnimation.Stop(animationStr);
        }
        else if (animateType == 5) //notQueued & no Time [stopAllAnimation]
        {
            characterAnimation.Stop();
        }
    }

    /// <summary>
    /// Sets the face to Danger or Normal by CheckStandAnimation and, unless a skill is playing,
    /// cross-fades to the matching stance at once when idle, or queues it behind the running attack
    /// clip.
    /// </summary>
    public void SetCharacterIdelAnimation()
    {
        if (CheckStandAnimation())
        {
            Character_Face.Character_Condition = "Danger";

            if (!isSkilling)
            {
                if (!isAttacking)
                {
                    SelectActionMode(2, 0.1f, "Danger");
                }
                else
                {
                    SelectActionMode(3, 0.1f, "Danger");
                }
            }
        }
        else
        {
            Character_Face.Character_Condition = "Normal";

            if (!isSkilling)
            {
                if (!isAttacking)
                {
                    SelectActionMode(2, 0.1f, "Idle");
                }
                else
                {
                    SelectActionMode(3, 0.1f, "Idle");
                }
            }
        }
    }

    /// <summary>
    /// True at or below 30% of max HP, rounded down, or with any bad status. Example: max 333 gives
    /// 99, so HP 99 is in danger and HP 100 is not.
    /// </summary>
    public bool CheckStandAnimation()
    {
        bool check = false;
        if (currentHitPoint <= (int)(Stat_Hitpoint * 0.3f) || buff_controller.countBadCondition > 0)
        {
            check = true;
        }

        return check;
    }

    /// <summary>
    /// Whether the named clip is playing on the character right now.
    /// </summary>
    public bool CheckPlayAnimation(string actionType)
    {
        return characterAnimation.IsPlaying(actionType);
    }

    /// <summary>
    /// The battle counts as over once the character is dead, the win has started or no monsters
    /// remain; attacks, hits, combos and the UI fade-in all stop on this.
    /// </summary>
    public bool CheckEndBattleCondition()
    {
        return isDead || isWinning || remainingMonsters <= 0;
    }

    /// <summary>
    /// Starts the zoom in Update from start down to end; Update lowers the view only while it is
    /// above end.
    /// </summary>
    public void SetCameraFOV(float start, float end)
    {
        FOV = start;
        EndFOV = end;
        isChangingFOV = true;
    }

    /// <summary>
    /// Zeroes every slot; winElement must already be sized by CreateMonster before any attack or
    /// skill.
    /// </summary>
    public void ClearWinElement()
    {
        for (int i = 0; i < winElement.Length; i++)
        {
            winElement[i] = 0;
        }
    }

    /// <summary>
    /// Binds and rechecks only the skill buttons that are active in the hierarchy, so buttons
    /// hidden by job level are skipped.
    /// </summary>
    public void CheckSkill()
    {
        if (Skill_1_Object.gameObject.activeInHierarchy)
        {
            Skill_1_Object.SetAllComponent(this);
            Skill_1_Object.CheckUseSkillCondition();
        }

        if (Skill_2_Object.gameObject.activeInHierarchy)
        {
            Skill_2_Object.SetAllComponent(this);
            Skill_2_Object.CheckUseSkillCondition();
        }

        if (Skill_3_Object.gameObject.activeInHierarchy)
        {
            Skill_3_Object.SetAllComponent(this);
            Skill_3_Object.CheckUseSkillCondition();
        }
    }

    /// <summary>
    /// Reloads every stat from the current character's status strings. In client mode (or with no
    /// mode saved) it first asks the character manager to recompute them with equipment, and it
    /// stores the max HP in PlayerPrefs at the end.
    /// </summary>
    public void Calculate_Status()
    {
        if (character_manager == null)
        {
            character_manager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
        }

        // Only client mode recomputes with equipment; in server mode the status strings are used
        // as they are.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            character_manager.CalculateStatusWithEquipment();
        }

        // Stat_Class is refreshed here as well as in Start, so a later call picks up a class
        // change.
        Stat_Class = character_manager._playerList[character_manager.characterIndex]._job;
        Stat_Level = int.Parse(character_manager._playerList[character_manager.characterIndex]._lv);
        Stat_Job_level = int.Parse(character_manager._playerList[character_manager.characterIndex]._lv_job);
        // Sphere count is fixed at 5 whatever the character data holds.
        Stat_Sphere = 5;
        // Each field is a string; int.Parse throws on anything that is not a whole number.
        Stat_Hitpoint = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._hp);
        Stat_Manapoint = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._mp);
        Stat_Attack = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._atk_min);
        Stat_Attack_Error = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._atk_err);
        Stat_Defence = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._def);
        // Critical chance and damage are parsed as decimals and rounded to whole numbers. Example:
        // "12.6" becomes 13.
        Stat_Critical_chance = Mathf.RoundToInt(float.Parse(character_manager._playerList[character_manager.characterIndex]._status._cri_chance));
        Stat_Critical_damage = Mathf.RoundToInt(float.Parse(character_manager._playerList[character_manager.characterIndex]._status._cri_dmg));
        Stat_Fire_Chance = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._fire_chance);
        Stat_Fire_DEF = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._fire_defence);
        Stat_Fire_DMG = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._fire_damage);
        Stat_Wind_Chance = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._wind_chance);
        Stat_Wind_DEF = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._wind_defence);
        Stat_Wind_DMG = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._wind_damage);
        Stat_Water_Chance = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._water_chance);
        Stat_Water_DEF = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._water_defence);
        Stat_Water_DMG = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._water_damage);
        Stat_Earth_Chance = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._earth_chance);
        Stat_Earth_DEF = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._earth_defence);
        Stat_Earth_DMG = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._earth_damage);
        Stat_Light_Chance = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._light_chance);
        Stat_Light_DEF = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._light_defence);
        Stat_Light_DMG = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._light_damage);
        Stat_Dark_Chance = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._dark_chance);
        Stat_Dark_DEF = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._dark_defence);
        Stat_Dark_DMG = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._dark_damage);
        Stat_MP_Drop_Rate = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._mp_drop_rate);
        Stat_MP_Drop_Amount = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._mp_drop_amount);
        Stat_HP_Drop_Rate = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._hp_drop_rate);
        Stat_HP_Drop_Amount = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._hp_drop_amount);
        Stat_Poison_Resis = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._poison_resis);
        Stat_Stun_Resis = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._stun_resis);
        Stat_Sleep_Resis = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._sleep_resis);
        Stat_Silent_Resis = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._silent_resis);
        Stat_Weaponbreak_Resis = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._weapon_break_resis);
        Stat_Shieldbreak_Resis = int.Parse(character_manager._playerList[character_manager.characterIndex]._status._shield_break_resis);

        // Max HP is stored in PlayerPrefs each time stats are recalculated.
        PlayerPrefs.SetInt("Stat_Hitpoint", Stat_Hitpoint);

    }
}
