/*
 * Loads every game data resource in a fixed order, hands each one to the manager that builds it,
 * and then moves to the next scene. LoadAllResource fetches each named resource one at a time
 * through Load_Resource, which leaves its output in the shared resultValue or resultTextAsset
 * fields. LoadResourceAndWaitValue then copies that output into one of two dictionaries keyed by
 * resource name. Create_Resource must run after that: it takes each entry once and awaits the
 * matching manager coroutine before starting the next. loadingStepCount rises with each load and
 * each build step, and Get_LoadingCount exposes it so a progress bar can follow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client;

public class Game_System_Manager : MonoBehaviour
{
    public Load_Resource_Manager load_resource_manager;
    public PvPAiManager pvpai_manager;
    public EventDataManager eventData_manager;
    public QuestManager quest_manager;
    public RewardManager reward_manager;
    public TreasureManager treasure_manager;
    public MonsterGroupManager monsterGroup_manager;
    public DungeonManager dungeon_manager;
    public StatusEffectManager statusEffect_manager;
    public ConditionManager condition_manager;
    public CraftManager craft_manager;
    public TalentManager talent_manager;
    public SkillManager skill_manager;
    public ItemManager item_manager;
    public CharacterManager character_manager;
    public LearnedSkillManager learnedSkill_manager;
    public LearnedTalentManager learnedTalent_manager;
    public ShopManager shop_manager;
    public ItemPackManager itemPack_manager;
    public StoryManager story_manager;
    public CompleteProject.Monetize_Manager monetize_manager;
    public Preload preload;

    /// <summary>
    /// Text of each loaded resource, keyed by resource name such as "Resource_Item"; entries are
    /// removed as Create_Resource consumes them.
    /// </summary>
    private Dictionary<string, string> resultValueList;
    /// <summary>
    /// Holds only the localization asset, the one resource loaded as a TextAsset instead of a
    /// string.
    /// </summary>
    private Dictionary<string, TextAsset> resultTextAssetList;
    private List<string> resourceList;
    /// <summary>
    /// Handle of the running connection countdown, kept so it can be stopped once the network
    /// connects; null when none is running.
    /// </summary>
    private IEnumerator currentConnectingCountdown;

    /// <summary>
    /// When true, Create_Resource builds all data but skips the network wait and the scene change.
    /// </summary>
    public bool isSimulation;
    
    /// <summary>
    /// Output slots written by Load_Resource and read by LoadResourceAndWaitValue right after it
    /// finishes; sharing them works because loads run one after another, never overlapping.
    /// </summary>
    private TextAsset resultTextAsset;
    private string resultValue;
    /// <summary>
    /// Progress counter read by the loading bar: -1 before Create_Resource starts, then 0 and
    /// rising by one per loaded resource and per build step.
    /// </summary>
    private int loadingStepCount = 0;

    /// <summary>
    /// Set true only after every manager has built its data and one more frame has ended.
    /// </summary>
    [SerializeField]
    public bool isFinishCreateResource;

    // Use this for initialization
    void Start()
    {
        // The -1 tells the loading bar that resource creation has not begun yet; the bar waits for
        // a value above -1.
        loadingStepCount = -1;
    }

    /// <summary>
    /// Produces one resource by name: a few types come from fixed inline XML strings, localization
    /// is loaded as a TextAsset, and any other type is loaded from the file "Load_" plus the type
    /// name. The result is left in resultValue or resultTextAsset because a coroutine cannot return
    /// a value.
    /// </summary>
    private IEnumerator Load_Resource(string type)
    {
        if (type == "Resource_User")
        {
            resultValue = "<USER_DATA><USER ID=\"test\" NAME=\"test\"  STATUS=\"testing\" MAX_CHARACTER_SLOT=\"4\" MAX_STORAGE_SLOT=\"50\" MAX_ENERGY=\"10\" LAST_UPDATE_ENERGY=\"\" GEM=\"100\" /> </USER_DATA>";
        }
        else if (type == "Resource_Legendary")
        {
            resultValue = "<CHARACTER_LIST VERSION=\"1\"><CHARACTER ID=\"0\" NAME=\"Basilius\" LV=\"50\" LV_JOB=\"30\" JOB=\"Warrior\" GENDER=\"Legend\"><STATUS /><EQUIP_LIST><ITEM ID=\"\" /><ITEM ID=\"\" /><ITEM ID=\"\" /><ITEM ID=\"\" /></EQUIP_LIST></CHARACTER> </CHARACTER_LIST>";
        }
        else if (type == "Resource_Legendary_Skill")
        {
            resultValue = "<SKILL_LIST><CHARACTER ID=\"0\"><SKILL ID=\"2102011\"/></CHARACTER></SKILL_LIST>";
        }
        else if (type == "Resource_Legendary_Talent")
        {
            resultValue = "<TALENT_LIST><CHARACTER ID=\"0\"><TALENT ID=\"TLWR0050101\"/><TALENT ID=\"TLWR0050102\"/><TALENT ID=\"TLWR0050103\"/><TALENT ID=\"TLWR0050104\"/><TALENT ID=\"TLWR0050105\"/><TALENT ID=\"TLWR0050201\"/><TALENT ID=\"TLWR0050202\"/><TALENT ID=\"TLWR0050203\"/><TALENT ID=\"TLWR0050204\"/><TALENT ID=\"TLWR0050205\"/><TALENT ID=\"TLWR0050301\"/><TALENT ID=\"TLWR0050302\"/><TALENT ID=\"TLWR0050303\"/><TALENT ID=\"TLWR0050304\"/><TALENT ID=\"TLWR0050305\"/>	</CHARACTER></TALENT_LIST>";
        }
        else if (type == "Resource_Localization")
        {
            string fileName = "Load_" + type;
            // Waiting for the load coroutine to finish ensures the asset is present when it is
            // fetched on the next line.
            yield return StartCoroutine(load_resource_manager.LoadResource_TextAsset(fileName));
            resultTextAsset = load_resource_manager.Get_TextAsset(fileName);
        }
        else
        {
            string fileName = "Load_" + type;
            yield return StartCoroutine(load_resource_manager.LoadResource(fileName));
            resultValue = load_resource_manager.Get_XmlValue(fileName);
        }

        // Counts one loading step per resource, whichever branch produced it.
        loadingStepCount++;
    }

    /// <summary>
    /// Loads one resource, files it in the matching dictionary and logs how long it took.
    /// </summary>
    private IEnumerator LoadResourceAndWaitValue(string resourceName)
    {
        float eachTime = Time.realtimeSinceStartup;
        // Cleared first so a load that sets nothing leaves an empty string instead of the previous
        // resource's text.
        resultValue = string.Empty;
        yield return StartCoroutine(Load_Resource(resourceName));
        if (resourceName == "Resource_Localization")
        {
            // A missing localization asset is only logged; Get_ResourceTextAsset will then return
            // null for it.
            if (resultTextAsset == null)
            {
                Debug.Log("Cannot Load New Localize");
            }
            else
            {
                resultTextAssetList.Add(resourceName, resultTextAsset);
            }
        }
        else
        {
            // A result equal to the literal text "null" is not stored, so the later lookup for
            // that name yields an empty string.
            if (resultValue != "null")
            {
                // Dictionary.Add throws on a repeated key, so each name may appear only once in
                // resourceList.
                resultValueList.Add(resourceName, resultValue);
            }
        }
        GameLogUtility.Log_Timing("Time for load " + resourceName + " = " + (Time.realtimeSinceStartup - eachTime));
    }

    /// <summary>
    /// Builds the list of resource names and loads them strictly in sequence, awaiting each before
    /// the next. Both dictionaries are recreated here, so anything left from an earlier run is
    /// discarded.
    /// </summary>
    private IEnumerator LoadAllResource()
    {
        load_resource_manager = gameObject.GetComponent<Load_Resource_Manager>();
        resultValueList = new Dictionary<string, string>();
        resultTextAssetList = new Dictionary<string, TextAsset>();
        resourceList = new List<string>();
        resourceList.Add("Resource_PvPAi");
        resourceList.Add("Resource_Event");
        resourceList.Add("Resource_Quest");
        resourceList.Add("Resource_Reward");
        resourceList.Add("Resource_Treasure");
        resourceList.Add("Resource_MonsterGroup");
        resourceList.Add("Resource_Dungeon");
        resourceList.Add("Resource_StatusEffect");
        resourceList.Add("Resource_Condition");
        resourceList.Add("Resource_ConditionGroup");
        resourceList.Add("Resource_Craft");
        resourceList.Add("Resource_Talent");
        resourceList.Add("Resource_Skill");
        resourceList.Add("Resource_Item");
        resourceList.Add("Resource_Monster");
        resourceList.Add("Resource_Legendary");
        resourceList.Add("Resource_Legendary_Skill");
        resourceList.Add("Resource_Shop");
        resourceList.Add("Resource_ItemPack");
        resourceList.Add("Resource_Story_All");
        // User and character data are loaded only when GAME_MODE is "CLIENT" or unset;
        // Create_Resource applies the same test before reading them.
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            resourceList.Add("Resource_User");
            resourceList.Add("Resource_Character");
            resourceList.Add("Resource_LearnedSkill");
            resourceList.Add("Resource_LearnedTalent");
        }
        // Localization is loaded last and is the only entry stored as a TextAsset.
        resourceList.Add("Resource_Localization");

        for (int i = 0; i < resourceList.Count; i++)
        {
            yield return StartCoroutine(LoadResourceAndWaitValue(resourceList[i]));
        }
    }

    /// <summary>
    /// Returns the stored text for a name and removes it, so a second request for the same name
    /// gets an empty string. A name that was never stored raises KeyNotFoundException, which is
    /// caught and also yields an empty string.
    /// </summary>
    private string Get_ResourceValue(string resourceName)
    {
        string result = string.Empty;
        try
        {
            result = resultValueList[resourceName];
            resultValueList.Remove(resourceName);
        }
        catch
        {
            result = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Same take-once lookup as Get_ResourceValue, returning null when the asset is absent or
    /// already taken.
    /// </summary>
    private TextAsset Get_ResourceTextAsset(string resourceName)
    {
        TextAsset result = null;
        try
        {
            result = resultTextAssetList[resourceName];
            resultTextAssetList.Remove(resourceName);
        }
        catch
        {
            result = null;
        }
        return result;
    }

    //test This
    private IEnumerator TestChangeValue(System.Action<string> newAction)
    {
        // Waits three scaled seconds, then passes a fixed string to the callback.
        yield return new WaitForSeconds(3);
        newAction("newValue");
    }
    /// <summary>
    /// Runs the whole startup sequence: loads all resources, builds each manager's data in the
    /// order below, then, unless simulating, waits for the network in SERVER mode and changes
    /// scene. Must be started as a coroutine; each manager step is awaited before the next begins.
    /// </summary>
    public IEnumerator Create_Resource()
    {
        float startTime = Time.realtimeSinceStartup;
        float eachTime = Time.realtimeSinceStartup;
        loadingStepCount = 0;

        yield return StartCoroutine(LoadAllResource());
        // Reset after loading so the final total covers only the build steps, while eachTime still
        // times the load as its own step.
        startTime = Time.realtimeSinceStartup;
        eachTime = LogAndCounting(eachTime, "Time for load all resource ");

        yield return StartCoroutine(pvpai_manager.createCharacterAndAddToListWithXml(Get_ResourceValue("Resource_PvPAi")));
        eachTime = LogAndCounting(eachTime, "Time for PVP ");
        yield return StartCoroutine(eventData_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Event")));
        eachTime = LogAndCounting(eachTime, "Time for EVENT ");
        yield return StartCoroutine(quest_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Quest")));
        eachTime = LogAndCounting(eachTime, "Time for QUEST ");
        yield return StartCoroutine(reward_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Reward")));
        eachTime = LogAndCounting(eachTime, "Time for REWARD ");
        yield return StartCoroutine(treasure_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Treasure")));
        eachTime = LogAndCounting(eachTime, "Time for TREASURE ");
        yield return StartCoroutine(monsterGroup_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_MonsterGroup")));
        eachTime = LogAndCounting(eachTime, "Time for MONSTERGROUP ");
        yield return StartCoroutine(dungeon_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Dungeon")));
        eachTime = LogAndCounting(eachTime, "Time for DUNGEON ");
        yield return StartCoroutine(statusEffect_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_StatusEffect")));
        eachTime = LogAndCounting(eachTime, "Time for STATUSEFFECT ");
        yield return StartCoroutine(condition_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Condition")));
        // Condition groups are built right after conditions, both on the same manager, and are
        // logged as one step.
        yield return StartCoroutine(condition_manager.createConditionGroupAndAddToListWithXml(Get_ResourceValue("Resource_ConditionGroup")));
        eachTime = LogAndCounting(eachTime, "Time for CONDITION ");
        yield return StartCoroutine(craft_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Craft")));
        eachTime = LogAndCounting(eachTime, "Time for CRAFT ");
        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            UserDataManager userData_manager = gameObject.GetComponentInChildren<UserDataManager>();
            yield return StartCoroutine(userData_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_User")));
            eachTime = LogAndCounting(eachTime, "Time for USERDATA ");
        }

        yield return StartCoroutine(talent_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Talent")));
        eachTime = LogAndCounting(eachTime, "Time for TALENT ");
        yield return StartCoroutine(skill_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Skill")));
        eachTime = LogAndCounting(eachTime, "Time for SKILL ");
        yield return StartCoroutine(item_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Item")));
        eachTime = LogAndCounting(eachTime, "Time for ITEM ");
        yield return StartCoroutine(character_manager.createAndAddMonsterCharacterToListWithXml(Get_ResourceValue("Resource_Monster")));
        eachTime = LogAndCounting(eachTime, "Time for MONSTER ");

        if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
        {
            // Index reset to 0 before player characters are created from the character resource.
            character_manager.characterIndex = 0;
            yield return StartCoroutine(character_manager.createAndAddPlayerCharacterToListWithXml_WithWait(Get_ResourceValue("Resource_Character")));
            // Each is taken once and reused for every player, since Get_ResourceValue removes the
            // entry after the first read.
            string resourceLearnedSkill = Get_ResourceValue("Resource_LearnedSkill");
            string resourceLearnedTalent = Get_ResourceValue("Resource_LearnedTalent");
            for (int i = 0; i < character_manager._playerList.Count; i++)
            {
                // Each player gets the learned skills and talents whose entries match its _id, so
                // this must follow player creation.
                character_manager._playerList[i]._learnSkillList = learnedSkill_manager.createListWithXml(resourceLearnedSkill, character_manager._playerList[i]._id);
                character_manager._playerList[i]._learnTalentList = learnedTalent_manager.createListWithXml(resourceLearnedTalent, character_manager._playerList[i]._id);
            }
            //Test Request Character PvPEnemy
            yield return StartCoroutine(character_manager.createAndAddPvPEnemyToListWithCharacter_WithWait(new List<PvpCharacter>() { GameTempDataUtility.ChoosePvPEnemy(3) }));

            ////temp test friend
            yield return StartCoroutine(character_manager.createAndAddFriendToListWithCharacterData_WithWait(new List<CharacterData>() { GameTempDataUtility.SelectFriend() }));

            eachTime = LogAndCounting(eachTime, "Time for CHARACTERDATA ");
        }
        // The legend's skills are attached after the legend list exists, and only legendList[0]
        // receives them.
        yield return StartCoroutine(character_manager.createAndAddLegendCharacterToListWithXml(Get_ResourceValue("Resource_Legendary")));
        character_manager.legendList[0]._learnSkillList = learnedSkill_manager.createListWithXml(Get_ResourceValue("Resource_Legendary_Skill"), character_manager.legendList[0]._id);
        eachTime = LogAndCounting(eachTime, "Time for LEGEND ");
        yield return StartCoroutine(itemPack_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_ItemPack")));
        eachTime = LogAndCounting(eachTime, "Time for ITEMPACK ");
        yield return StartCoroutine(shop_manager.createAndAddToListWithXml(Get_ResourceValue("Resource_Shop")));
        eachTime = LogAndCounting(eachTime, "Time for SHOP ");
        // Receives the item pack list, so it must follow the item pack step.
        monetize_manager.InitailizeValue(itemPack_manager._list);
        eachTime = LogAndCounting(eachTime, "Time for IAP ");
        yield return StartCoroutine(story_manager.CreateStoryAsset(Get_ResourceValue("Resource_Story_All")));
        eachTime = LogAndCounting(eachTime, "Time for STORY ");
        // This is the only resource read through Get_ResourceTextAsset.
        Localization.LoadDictionatyWithBundle(Get_ResourceTextAsset("Resource_Localization"));
        eachTime = LogAndCounting(eachTime, "Time for LOCALIZATION ");

        Debug.Log("Time for all create  " + (Time.realtimeSinceStartup - startTime));
        // One frame is allowed to end before the finish flag is raised.
        yield return new WaitForEndOfFrame();
        isFinishCreateResource = true;

        if (!isSimulation)
        {
            // In SERVER mode the scene change waits until the network manager reports a
            // connection, with a countdown coroutine running alongside.
            if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
            {
                var nwMgr = NetworkManager.getSingleton();
                currentConnectingCountdown = ConnectingCountdown(nwMgr);
                StartCoroutine(currentConnectingCountdown);

                yield return new WaitUntil(() => nwMgr.isConnected());
                // Stopping the countdown once connected keeps the failure popup from appearing
                // later.
                if (currentConnectingCountdown != null)
                {
                    StopCoroutine(currentConnectingCountdown);
                    currentConnectingCountdown = null;
                }
            }
            preload.ChangeScene();
        }
    }

    /// <summary>
    /// Waits 100 seconds of real time, unaffected by time scale; if still not connected, shows the
    /// message popup found at the given scene path. The body uses the localized retry text when
    /// that key exists, else a fixed English line, and the cancel button quits the application.
    /// Nothing is shown if the popup object or its component is missing.
    /// </summary>
    private IEnumerator ConnectingCountdown(NetworkManager nwMgr)
    {
        yield return new WaitForSecondsRealtime(100f);
        if (!nwMgr.isConnected())
        {
            PopupPanel_Setting popupSetting = null;
            GameObject obj = GameObject.Find("Camera/Message_Popup_Panel");
            if (obj != null)
            {
                popupSetting = obj.GetComponent<PopupPanel_Setting>();
            }

            if (popupSetting != null)
            {
                string body = string.Empty;
                if (Localization.Exists("label_msg_connectionfailretry"))
                {
                    body = GameWordingUtility.Get_NormalLocalize("label_msg_connectionfailretry");
                }
                else
                {
                    body = "Connection Error.\nReconnect?";
                }

                popupSetting.SettingPopup(
                    string.Empty,
                    body,
                    false,
                    false
                );

                popupSetting.SettingCancelButton_OnClickEvent(
                    () => { Application.Quit(); }
                );

                popupSetting.PlayTweenScale(true);
            }
        }
    }

    /// <summary>
    /// Logs the time since timeStamp for one build step, adds one to the progress counter and
    /// returns the current time as the next stamp. For example, called with 12.0 at 12.5 it logs
    /// 0.5 and returns 12.5.
    /// </summary>
    private float LogAndCounting(float timeStamp, string wording)
    {
        GameLogUtility.Log_Timing("Step " + wording + (Time.realtimeSinceStartup - timeStamp));
        loadingStepCount++;
        return Time.realtimeSinceStartup;
    }

    public int Get_LoadingCount()
    {
        return loadingStepCount;
    }

    /// <summary>
    /// Fixed denominator that the loading bar divides the step count by.
    /// </summary>
    public int Get_MaxLoadingStep()
    {
        return 42;
    }
}
