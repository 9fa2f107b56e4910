/*
 * Forwards gameplay and navigation events to Google Analytics and passes the Firebase messaging
 * token to AppsFlyer. Start keeps the object alive across scene loads, configures AppsFlyer and
 * subscribes OnTokenReceived, which hands each token Firebase delivers to AppsFlyer for uninstall
 * tracking. The public event methods each fix a category and action string and funnel through the
 * private LogEvent, which sends nothing unless isUseAnalytic is true. ChangeScene maps a Scene
 * value to a display name and logs a screen view under the same flag. Analytic must be assigned
 * before any of these methods runs with the flag on, since it is dereferenced without a check.
 */
using Firebase;
using Firebase.Messaging;
using UnityEngine;


public class Game_Analytic_Manager : MonoBehaviour
{
     /// <summary>
     /// Outcome of a dungeon stage; StageEvent turns each value into the action string of the same
     /// name.
     /// </summary>
     public enum Dungeon_Action
    {
        Enter, Clear, Defeat
    }

    /// <summary>
    /// Screens ChangeScene can report; each value has its own display-name branch there, and
    /// Dungeon, Battle and Promotion also carry a stage or package suffix.
    /// </summary>
    public enum Scene
    {
        Log_in, Character_Select, Character_Create, Main_Menu, Offering,
        Shop, BlackSmith, Status, Daily_Dungeon, Select_Stage,
        Dungeon, Battle, Alchemy, PVP, Tower, Visit, PVP_Shop,
        Cash_Shop, Costume_Shop, Promotion, Guild
    }

    /// <summary>
    /// Google Analytics tracker every event goes through; it is read only while isUseAnalytic is
    /// true.
    /// </summary>
    public GoogleAnalyticsV3 		Analytic;
    /// <summary>
    /// Master switch: when false, LogEvent and ChangeScene still run but send nothing, though
    /// ChangeScene still writes its Debug.Log line.
    /// </summary>
    public bool 					isUseAnalytic;

    bool tokenSent = false;

    void Start()
    {
        // Keeping this object across scene loads keeps the token subscription alive and lets
        // ChangeScene be called from any scene.
        DontDestroyOnLoad(this.gameObject);
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        // Passes the raw token string to AppsFlyer so uninstall tracking uses the token Firebase
        // most recently delivered.
        AppsFlyer.updateServerUninstallToken(token.Token);
    }

    void Update ()
    {

    }

    /// <summary>
    /// Single gate for the event methods: the parameters become the Google Analytics category,
    /// action, label and value, and the call is dropped while isUseAnalytic is false.
    /// </summary>
    void LogEvent(string Category, string ActionName, string Label, long Value)
    {
        if (isUseAnalytic)
        {
            Analytic.LogEvent(Category, ActionName, Label, Value);
        }
    }

    public void ChangeScene(Scene input_scene, string input_stage)
    {
        // Stays empty if input_scene matches none of the branches below, in which case a blank
        // name is logged.
        string tmp_scene_name = string.Empty;

        if (input_scene == Scene.Log_in) {
            tmp_scene_name = "Log-in";
        } else if (input_scene == Scene.Character_Select) {
            tmp_scene_name = "Character Select"; 
        } else if (input_scene == Scene.Character_Create) {
            tmp_scene_name = "Character Create"; 
        } else if (input_scene == Scene.Main_Menu) {
            tmp_scene_name = "Main Menu"; 
        } else if (input_scene == Scene.Offering) {
            tmp_scene_name = "Offering"; 
        } else if (input_scene == Scene.Shop) {
            tmp_scene_name = "Shop"; 
        } else if (input_scene == Scene.BlackSmith ) {
            tmp_scene_name = "Blacksmith"; 
        } else if (input_scene == Scene.Status ) {
            tmp_scene_name = "Status"; 
        } else if (input_scene == Scene.Select_Stage ) {
            tmp_scene_name = "Select Stage"; 
        } else if (input_scene == Scene.Dungeon ) {
            tmp_scene_name = "Dugeon"; 
        } else if (input_scene == Scene.Battle ) {
            tmp_scene_name = "Battle"; 
        } else if (input_scene == Scene.Daily_Dungeon ) {
            tmp_scene_name = "Daily Dungeon"; 
        } else if (input_scene == Scene.Alchemy ) {
            tmp_scene_name = "Alchemy"; 
        } else if (input_scene == Scene.PVP ) {
            tmp_scene_name = "PVP"; 
        } else if (input_scene == Scene.Tower ) {
            tmp_scene_name = "Tower"; 
        } else if (input_scene == Scene.Visit ) {
            tmp_scene_name = "Visit"; 
        } else if (input_scene == Scene.PVP_Shop ) {
            tmp_scene_name = "PVP Shop"; 
        } else if (input_scene == Scene.Cash_Shop ) {
            tmp_scene_name = "Cash Shop"; 
        } else if (input_scene == Scene.Costume_Shop ) {
            tmp_scene_name = "Costume Shop";
        } else if (input_scene == Scene.Promotion) {
            tmp_scene_name = "Promotion Shop";
        } else if (input_scene == Scene.Guild) {
            tmp_scene_name = "Guild";
        }

        // Written before the flag check, so this line appears even when analytics is off.
        Debug.Log("Scene name : " + tmp_scene_name + " " + input_stage);

        if (isUseAnalytic)
        {
            // Dungeon and Battle are logged per stage: Battle with input_stage "3" gives screen
            // name "Battle 3" and custom dimension 1 set to "Stage 3".
            if (input_scene == Scene.Dungeon || input_scene == Scene.Battle)
			{
                Analytic.LogScreen(new AppViewHitBuilder().SetScreenName(tmp_scene_name + " " + input_stage).SetCustomDimension(1, "Stage " + input_stage));
            }
            else if (input_scene == Scene.Promotion)
            {
                // Promotion reuses dimension 1 but prefixes its value with Package, so input_stage
                // "12" gives "Promotion Shop 12" and "Package 12".
                Analytic.LogScreen(new AppViewHitBuilder().SetScreenName(tmp_scene_name + " " + input_stage).SetCustomDimension(1, "Package " + input_stage));
            }
            else
            {
                // All other scenes ignore input_stage and log only the bare display name.
                Analytic.LogScreen(tmp_scene_name);
            }
        }
    }

    /// <summary>
    /// Uses the chapter as the category; chapter "Chapter 1", Clear and stage "2" send action
    /// "Clear", label "Stage 2" and value 1.
    /// </summary>
    public void StageEvent(string input_chapter_name, Dungeon_Action input_action, string input_stage_name)
	{
        string tmp_action = string.Empty;

        if (input_action == Dungeon_Action.Enter)
        {
            tmp_action = "Enter";
        }
        else if (input_action == Dungeon_Action.Clear)
        {
            tmp_action = "Clear";
        }
        else if (input_action == Dungeon_Action.Defeat)
        {
            tmp_action = "Defeat";
        }

        LogEvent(input_chapter_name, tmp_action, "Stage " + input_stage_name, 1);
    }

    /// <summary>
    /// Item events share category Item and differ only in action; the amount becomes the event
    /// value, widened from int to long.
    /// </summary>
    public void GetItem(string input_item_name, int input_amount)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Get";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, input_amount);
    }

    /// <summary>
    /// Craft, Cook and Fusion send value 1, counting occurrences rather than quantities.
    /// </summary>
    public void CraftItem(string input_item_name)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Craft";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, 1);
    }

    public void CookItem(string input_item_name)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Cook";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, 1);
    }

    public void FusionItem(string input_item_name)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Fusion";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, 1);
    }

    public void BuyItem(string input_item_name, int input_amount)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Buy";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, input_amount);
    }

    public void SellItem(string input_item_name, int input_amount)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Sell";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, input_amount);
    }

    public void UseItem(string input_item_name, int input_amount)
    {
        string tmp_Category = "Item";
        string tmp_ActionName = "Use";

        LogEvent(tmp_Category, tmp_ActionName, input_item_name, input_amount);
    }

    public void KillMonster(string input_monster_name)
    {
        string tmp_Category = "Monster";
        string tmp_ActionName = "Kill";

        LogEvent(tmp_Category, tmp_ActionName, input_monster_name, 1);
    }

    public void DungeonEvent(string input_stage_name, string input_event_name)
    {
        string tmp_Category = "Dungeon Event";

        // Here the stage name fills the action slot and the event name the label, instead of a
        // fixed action string.
        LogEvent(tmp_Category, input_stage_name, input_event_name, 1);
    }

    public void TowerResult(string wave_num, string total_score)
    {
        string tmp_Category = "Tower of Champion";
        // The wave number is folded into the action, giving "Wave Clear 5" for wave "5", and the
        // score travels as the label string rather than the numeric value.
        string tmp_ActionName = "Wave Clear " + wave_num;

        LogEvent(tmp_Category, tmp_ActionName, total_score, 1);
    }

    //Combo
    public void PerformCombo(string input_combo_name)
    {
        string tmp_Category = "Player";
        string tmp_ActionName = "Combo";

        LogEvent(tmp_Category, tmp_ActionName, input_combo_name, 1);
    }

    //Skill
    public void PerformSkill(string input_skill_name)
    {
        string tmp_Category = "Player";
        string tmp_ActionName = "Skill";

        LogEvent(tmp_Category, tmp_ActionName, input_skill_name, 1);
    }

    //Quest
    public void CompletedQuest(string input_quest_name)
    {
        string tmp_Category = "Player";
        string tmp_ActionName = "Completed Quest";

        LogEvent(tmp_Category, tmp_ActionName, input_quest_name, 1);
    }

    //PVP
    public void StartPVP(string input_level_name)
    {
        string tmp_Category = "Player";
        string tmp_ActionName = "PVP";

        LogEvent(tmp_Category, tmp_ActionName, input_level_name, 1);
    }

    // Refine
    public void RefineItem(string input_item_name, string blacksmithID, bool is_success)
    {
        string tmp_Category = "Refine";
        string tmp_ActionName = "Without Blacksmith Tool";

        // Only these two tool IDs get a named label; any other ID, including null, keeps the
        // Without Blacksmith Tool label.
        if (blacksmithID == "8004300")
        {
            tmp_ActionName = "With Common tool";
        }
        else if (blacksmithID == "8300400")
        {
            tmp_ActionName = "With Uncommon tool";
        }

        // Success is carried in the value field, 1 on success and 0 on failure, with the item name
        // as the action and the tool as the label.
        long behaviorValue = 0;
        if (is_success)
        {
            behaviorValue = 1;
        }
        LogEvent(tmp_Category, input_item_name, tmp_ActionName, behaviorValue);
    }

    public void GetItemGiftbox(string input_sender, string input_item_name, int input_amount)
    {
        string tmp_Category = "Giftbox";
        // The sender becomes the action and the item the label, so giftbox events group by who
        // sent them.
        LogEvent(tmp_Category, input_sender, input_item_name, input_amount);
    }
} //End Class
