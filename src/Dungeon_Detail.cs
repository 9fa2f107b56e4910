/*
 * Fills a stage detail panel from the player's current dungeon and stage, and lists that stage's
 * enemies, possible loot or mini-game rewards as icon grids. GetAllComponent must run first: it
 * caches the managers, picks the icon atlas controllers for the active scene and sets the grid
 * layout. Set_DungeonDetail then completes the stage id with a difficulty digit and a day/night
 * digit, writes it back to the player character, fills the labels and builds the enemy icons.
 * Show_Monster, Show_Item and Show_Minigame switch views by hiding, reusing or rebuilding the icon
 * lists. ChooseNextStage and ChooseCurrentStage rewrite the player's stage and rebuild the panel,
 * using the ids that CheckHaveNextStageAndHideButton computes.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class Dungeon_Detail : MonoBehaviour
{

    public UILabel stage_number, stage_name, stage_Story, energy, difficulty, reward, bossText, specialText, info_header;
    public Transform iconFrame;
    public UILabel Info_Selection;
    /// <summary>
    /// Icons created for the current view; each entry lines up by index with monsterIdList or
    /// itemIdList, which Show_MonsterIcon relies on when it reactivates them.
    /// </summary>
    public List<GameObject> monsterIconList, itemIconList;
    public ShowMoneyAndDiamond energy_tab;
    /// <summary>
    /// isIgnoreCheckItem turns off every checklist filter in Get_ItemList; Set_DungeonDetail
    /// overwrites both flags on each call.
    /// </summary>
    public bool isIgnoreCheckItem, isShowMiniGameItem;

    /// <summary>
    /// Item ids left out of the loot lists unless isIgnoreCheckItem is set.
    /// </summary>
    private List<string> ITEMID_CHECKLIST = new List<string>() { "8003500", "8300100", "8503400", "8700100", "8900100", "8300200", "8503500", "8700200", "8900200", "8300300", "8503600", "8008400", "8008500" };
    /// <summary>
    /// Item types left out of the loot lists; from treasures, such items are still kept when their
    /// subtype is in ITEMSUBTYPE_CHECKLIST.
    /// </summary>
    private List<string> ITEMTYPE_CHECKLIST = new List<string>() { "sphere" };
    private List<string> ITEMSUBTYPE_CHECKLIST = new List<string>() { "ability_sphere" };
    /// <summary>
    /// Substrings matched against monster ids; for each entry, Get_MonsterList removes the first
    /// monster id that contains it.
    /// </summary>
    private string[] IGNORELIST = new string[] { "40003", "40004", "30002", "30003", "30004", "30009" };

    private CharacterManager character_manager;
    private DungeonManager dungeon_manager;
    private MonsterGroupManager monsterGroup_manager;
    private ItemManager item_manager;
    private Game_Time_Manager time_manager;
    private Dungeon currentDungeon;
    private Stage currentStage;
    private Atlas_MonsterIcon_Controller atlas_monster_controller;
    private Atlas_ItemIcon_Controller atlas_item_controller;
    private Map_Difficulty_Controller map_difficulty_controller;
    private GameObject monsterIcon, itemIcon;
	/// <summary>
	/// Ids behind the icons now built; an empty or null list makes the matching Show method rebuild
	/// its icons instead of reactivating them.
	/// </summary>
	private List<string> monsterIdList, itemIdList;
    /// <summary>
    /// temp_pos holds the boss label position under the boss icon, so it can be restored after the
    /// item views move the label off screen; modSize scales item icons.
    /// </summary>
    private Vector3 temp_pos, modSize;
    /// <summary>
    /// isShowItem is true while the loot or mini-game view is showing, and tells the next view
    /// switch what to hide and whether to rebuild.
    /// </summary>
    private bool isShowItem, isHardMode, isGetComponent;
    /// <summary>
    /// The backups keep the player's stage without its last two digits and the dungeon from the
    /// first Choose call, so ChooseCurrentStage can return to them; nextStageId keeps the full id
    /// with its two trailing digits.
    /// </summary>
    private string backupStageId, backupDungeonId, nextStageId, nextDungeonId;
    /// <summary>
    /// Grid layout values, set in GetAllComponent and used by the Set*IconPosition methods.
    /// </summary>
    private float startPosX_item, startPosY_item, gapX_item, gapY_item;
    private float startPosX_mon, startPosY_mon, gapX_mon, gapY_mon;
    private int maxIconInRow_item, maxRow_item;
    private int maxIconInRow_mon, maxRow_mon;
    private bool isSpecialBossInStage;

    void Start()
    {
        //To Prevent Call By Parent_UI
        if (!isGetComponent)
            GetAllComponent();
    }

    /// <summary>
    /// Caches managers from the Game_System_Manager object and finds the icon atlas controllers;
    /// Set_DungeonDetail and the Choose methods rely on these without calling it themselves.
    /// </summary>
    void GetAllComponent()
    {
        time_manager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        dungeon_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
        monsterGroup_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<MonsterGroupManager>();
        item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();

        specialText.gameObject.SetActive(false);


        // In these scenes the atlas controllers are looked up on Setup_Map first, then
        // Setup_Dungeon, and on Character when neither exists.
        if (GameSceneUtility.GetCurrentSceneName() == "Map"
        || GameSceneUtility.GetCurrentSceneName() == "Select_Stage"
        || GameSceneUtility.GetCurrentSceneName() == "Daily_Dungeon"
        || GameSceneUtility.GetCurrentSceneName() == "Battle")
        {
            if (GameObject.Find("Setup_Map") == null)
            {
                if (GameObject.Find("Setup_Dungeon") == null)
                {
                    atlas_monster_controller = GameObject.Find("Character").GetComponent<Atlas_MonsterIcon_Controller>();
                    atlas_item_controller = GameObject.Find("Character").GetComponent<Atlas_ItemIcon_Controller>();
                }
                else
                {
                    atlas_monster_controller = GameObject.Find("Setup_Dungeon").GetComponent<Atlas_MonsterIcon_Controller>();
                    atlas_item_controller = GameObject.Find("Setup_Dungeon").GetComponent<Atlas_ItemIcon_Controller>();
                }
            }
            else
            {
                atlas_monster_controller = GameObject.Find("Setup_Map").GetComponent<Atlas_MonsterIcon_Controller>();
                atlas_item_controller = GameObject.Find("Setup_Map").GetComponent<Atlas_ItemIcon_Controller>();
            }
        }
        else if (GameSceneUtility.GetCurrentSceneName() == "Alchemy"
        || GameSceneUtility.GetCurrentSceneName() == "BlackSmith")
        {
            atlas_monster_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_MonsterIcon_Controller>();
            atlas_item_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();
        }
        else
        {
            atlas_monster_controller = GameObject.Find("MainCamera").GetComponent<Atlas_MonsterIcon_Controller>();
            atlas_item_controller = GameObject.Find("MainCamera").GetComponent<Atlas_ItemIcon_Controller>();
        }

        // The same slot prefab is used for monster and item icons.
        monsterIcon = Resources.Load("Prefabs/UI/Monster_Slot") as GameObject;


        backupStageId = string.Empty;
        backupDungeonId = string.Empty;
        // The item grid is 10 columns by 3 rows, 63 units apart; the monster grid set below is 6
        // columns by 2 rows, 102 units apart.
        startPosX_item = -285f;
        startPosY_item = 50f;
        gapX_item = 63f;
        gapY_item = 63f;
        maxIconInRow_item = 10;
        maxRow_item = 3;
        modSize = new Vector3(0.6f, 0.6f, 1.0f);

        startPosX_mon = -255f;
        startPosY_mon = 38f;
        gapX_mon = 102f;
        gapY_mon = 102f;
        maxIconInRow_mon = 6;
        maxRow_mon = 2;

        // Marks setup as done, so Start and CheckHaveNextStageAndHideButton do not repeat it.
        isGetComponent = true;
        
        Info_Selection.text = "" + Localization.Get("label_enemies");
    }

    /// <summary>
    /// Works out the id of the stage after the player's current one, stores it with its dungeon in
    /// nextStageId and nextDungeonId, and hides the button when no such stage exists. The button is
    /// also hidden whenever a play mode is set, because tempStage then stays null.
    /// </summary>
    public void CheckHaveNextStageAndHideButton(GameObject button)
    {
        if (!isGetComponent)
            GetAllComponent();
        
        string tempCheckID, crawllerId;
        Dungeon tempDungeon = null;
        Stage tempStage = null;

        if (character_manager.GetCurrentPlayerCharacter()._currentPlayMode == string.Empty)
        {
            tempCheckID = character_manager.GetCurrentPlayerCharacter()._currentStage;
            // The last two digits (difficulty and day/night) are kept and put back onto the
            // candidate id.
            crawllerId = tempCheckID.Substring(tempCheckID.Length - 2, 2);
            tempDungeon = dungeon_manager._list.Find(x => x._id.Equals(character_manager.GetCurrentPlayerCharacter()._currentDungeon));
            tempStage = null;

            if (tempDungeon != null)
            {
                // The base id before the two digits is taken as a number and increased by one,
                // e.g. "1010510" gives 10105 + 1 and becomes "1010610".
                tempCheckID = (int.Parse(tempCheckID.Substring(0, tempCheckID.Length - 2)) + 1).ToString() + crawllerId;
                tempStage = tempDungeon._stage_list.Find(x => x._id.Equals(tempCheckID));
                nextDungeonId = tempDungeon._id;
            }

            //Check Next Story Dungeon
            if (tempStage == null)
            {
                // With no next stage in this dungeon, the dungeon id plus one is tried, and only
                // when it is a story dungeon; its first stage is "01", e.g. dungeon "101" gives
                // "10201" plus the kept digits.
                string nextDungeon = (int.Parse(character_manager.GetCurrentPlayerCharacter()._currentDungeon) + 1).ToString();
                tempDungeon = dungeon_manager._list.Find(x => x._id.Equals(nextDungeon));
                if (tempDungeon!=null && tempDungeon._type == "story")
                {
                    tempCheckID = nextDungeon + "01" + crawllerId;
                    tempStage = tempDungeon._stage_list.Find(x => x._id.Equals(tempCheckID));
                    nextDungeonId = tempDungeon._id;
                }
            }

            // Stored even when no stage was found; the button is hidden in that case, so
            // ChooseNextStage is not offered.
            nextStageId = tempCheckID;
        }

        if (tempStage == null)
        {
            button.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the panel to the stage found by CheckHaveNextStageAndHideButton; the player's
    /// original stage and dungeon are saved first so ChooseCurrentStage can switch back.
    /// </summary>
    public void ChooseNextStage()
    {
        if (backupStageId == string.Empty)
            backupStageId = character_manager.GetCurrentPlayerCharacter()._currentStage;

        if (backupDungeonId == string.Empty)
            backupDungeonId = character_manager.GetCurrentPlayerCharacter()._currentDungeon;

        // The sixth character is the difficulty digit Set_DungeonDetail appended, e.g. "1010510"
        // has '1' there, so the next stage is shown in hard mode.
        if (backupStageId[5] == '1')
            isHardMode = true;

        // The two trailing digits are cut off because Set_DungeonDetail appends difficulty and
        // day/night digits again.
        character_manager.GetCurrentPlayerCharacter()._currentStage = nextStageId.Substring(0, nextStageId.Length - 2);
        character_manager.GetCurrentPlayerCharacter()._currentDungeon = nextDungeonId;

        Set_DungeonDetail();

        // Resets the panel's position and scale after rebuilding.
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Puts the backed-up stage and dungeon back on the player and rebuilds the panel for them; the
    /// last two characters of the backup are cut off because Set_DungeonDetail appends them again.
    /// </summary>
    public void ChooseCurrentStage()
    {
        if (backupStageId == string.Empty)
            backupStageId = character_manager.GetCurrentPlayerCharacter()._currentStage;

        if (backupDungeonId == string.Empty)
            backupDungeonId = character_manager.GetCurrentPlayerCharacter()._currentDungeon;

        if (backupStageId[5] == '1')
            isHardMode = true;

        character_manager.GetCurrentPlayerCharacter()._currentStage = backupStageId.Substring(0, backupStageId.Length - 2);
        character_manager.GetCurrentPlayerCharacter()._currentDungeon = backupDungeonId;

        Set_DungeonDetail();

        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Rebuilds the whole panel for the player's current stage. Old icons are destroyed, the stage
    /// id gets its difficulty and day/night digits, the result is written back to the player, and
    /// the panel then shows the enemy view.
    /// </summary>
    public void Set_DungeonDetail()
    {
        if (monsterIconList == null)
            monsterIconList = new List<GameObject>();
        else
            monsterIconList = ClearList(monsterIconList);

        if (itemIconList == null)
            itemIconList = new List<GameObject>();
        else
            itemIconList = ClearList(itemIconList);

        //Setting Monster data
        monsterIdList = new List<string>();
        itemIdList = new List<string>();
        isShowItem = false;
        string dungeonId = character_manager.GetCurrentPlayerCharacter()._currentDungeon;
        string stageId = character_manager.GetCurrentPlayerCharacter()._currentStage;

        //Setting isIgnoreCheckItem
        if(dungeonId[0]=='4'){
            // Dungeon ids starting with '4' show every loot item, with the checklists turned off.
            isIgnoreCheckItem = true;
            isShowMiniGameItem = true;
        }
        else{
            isIgnoreCheckItem = false;
            isShowMiniGameItem = true;
        }

        // The difficulty digit is added only in these scenes; in other scenes the stage id gets
        // only the day/night digit.
        if (GameSceneUtility.GetCurrentSceneName() == "Map"
        || GameSceneUtility.GetCurrentSceneName() == "Select_Stage"
        || GameSceneUtility.GetCurrentSceneName() == "Daily_Dungeon"
        || GameSceneUtility.GetCurrentSceneName() == "Battle")
        {
            //Existing Map
           if (GameObject.Find("UI_Panel(Right side)/Mode_Selection") == null)
            {
                // With no mode selection panel in the scene, the hard-mode flag set by the Choose
                // methods decides the digit.
                if (isHardMode)
                    stageId += "1";
                else
                    stageId += "0";
            }
            else
            {
                // The difficulty controller is cached after the first lookup.
                if (map_difficulty_controller == null)
                    map_difficulty_controller = GameObject.Find("UI_Panel(Right side)/Mode_Selection").GetComponent<Map_Difficulty_Controller>();

                if (map_difficulty_controller.game_mode == Map_Difficulty_Controller.Game_Mode.Normal)
                {
                    stageId += "0";
                }
                else
                {
                    stageId += "1";
                }
            }
        }

        // The day/night digit is always appended last, e.g. base "10105" in hard mode at night
        // becomes "1010511".
        if (time_manager.IsDayTime())
            stageId += "0";
        else
            stageId += "1";

        // Later lookups, including the treasure lookup in Get_ItemList, read this full id back
        // from the player; the first sub-stage is this id followed by "01".
        character_manager.GetCurrentPlayerCharacter()._currentStage = stageId;
        character_manager.GetCurrentPlayerCharacter()._currentSubStage = stageId + "01";

        // Both lookups use the full id, so the stage list must hold the ids with their suffix
        // digits.
        currentDungeon = dungeon_manager._list.Find(x => x._id.Equals(dungeonId));
        currentStage = currentDungeon._stage_list.Find(x => x._id.Equals(stageId));
        // The stage label is the dungeon number after its first character, then the two stage
        // digits; e.g. dungeon "101" and stage "1010510" give "1-5". Story stages build their text
        // keys from characters 1–4 of the id, daily and event stages from characters 0–4.
        if (currentDungeon._type == "story")
        {
            stage_number.text = Localization.Get("label_stage") + " " + int.Parse(currentDungeon._id.Substring(1)) + "-" + int.Parse(currentStage._id.Substring(3, 2));
            string crawllerId = stageId.Substring(1, 4);
            stage_name.text = Localization.Get(crawllerId + "_header");
            stage_Story.text = Localization.Get(crawllerId + "_plot");
        }
        else if (currentDungeon._type == "daily")
        {
            stage_number.text = Localization.Get("label_stage") + " " + int.Parse(currentDungeon._id.Substring(1)) + "-" + int.Parse(currentStage._id.Substring(3, 2));
            string crawllerId = stageId.Substring(0, 5);
            stage_name.text = Localization.Get(crawllerId + "_header");
            stage_Story.text = Localization.Get(crawllerId + "_plot");
        }
        else if (currentDungeon._type == "event")
        {
            stage_number.text = string.Empty;
            string crawllerId = stageId.Substring(0, 5);
            stage_name.text = Localization.Get(crawllerId + "_header");
            stage_Story.text = string.Empty;
        }

        // Energy is shown as the stage's raw string; difficulty goes through a "label_"
        // localization key.
        energy.text = currentStage._energy;
        difficulty.text = Localization.Get("label_" + currentStage._difficulty);

        if (energy_tab != null)
            energy_tab.SetValue();

        // The monster list is empty at this point, so the enemy icons are always rebuilt here.
        Show_MonsterIcon();
    }

    /// <summary>
    /// Returns to the enemy view; the loot icons and ids are discarded, so the next loot view
    /// rebuilds them.
    /// </summary>
    public void Show_Monster()
    {
        isShowItem = false;
        Hide_ItemIcon();
        itemIconList = ClearList(itemIconList);
        itemIdList = new List<string>();
        Show_MonsterIcon();
        
    }

    /// <summary>
    /// Hides whichever view is showing and opens the loot view. Passing isShowItem as the clear
    /// flag makes a switch from the mini-game view rebuild the list instead of reusing mini-game
    /// icons.
    /// </summary>
    public void Show_Item()
    {
        if (isShowItem)
            Hide_ItemIcon();
        else
            Hide_MonsterIcon();


        Show_ItemIcon(isShowItem);
        isShowItem = true;

    }

    public void Show_Minigame()
    {
        if (isShowItem)
            Hide_ItemIcon();
        else
            Hide_MonsterIcon();
        
        Show_MiniGameItemIcon(isShowItem);
        isShowItem = true;
    }

    /// <summary>
    /// Restores the boss label to the position saved when the icons were built, and shows the
    /// special label again if a special boss was found; it then builds the icons when the id list
    /// is empty, or reactivates the existing ones.
    /// </summary>
    private void Show_MonsterIcon()
    {
        info_header.text = "" + Localization.Get("label_enemies");
        Info_Selection.text = "" + Localization.Get("label_enemies");
        bossText.transform.localPosition = temp_pos;
        if (isSpecialBossInStage)
            specialText.gameObject.SetActive(true);

        //Create New if not
        if (monsterIdList == null || monsterIdList.Count == 0)
        {
            // Builds one icon per id, in order, so each icon's index matches its id's index.
            monsterIdList = Get_MonsterList(currentStage);
            for (int i = 0; i < monsterIdList.Count; i++)
            {
                monsterIconList.Add(CreateMonsterIcon(monsterIdList[i], i));
            }
        }
        else
        {
            for (int i = 0; i < monsterIdList.Count; i++)
            {
                monsterIconList[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows the loot view: drops from the stage's monsters plus boss and special-boss treasure
    /// items. It reuses existing icons unless isClear is set or the id list is empty.
    /// </summary>
    private void Show_ItemIcon(bool isClear)
    {
        info_header.text = "" + Localization.Get("label_possibleloot");
        Info_Selection.text = "" + Localization.Get("label_drop");
        // Moves the boss label out of view while loot is shown.
        bossText.transform.localPosition = new Vector3(-5000, -5000, 0);
        specialText.gameObject.SetActive(false);

        //Create New if not
        if (isClear || itemIdList == null || itemIdList.Count == 0)
        {
            if (isClear)
            {
                itemIconList = ClearList(itemIconList);
                itemIdList = new List<string>();
            }

            // Get_ItemList reads monsterIdList, so the enemy view must have been built first.
            itemIdList = Get_ItemList("item");

            for (int i = 0; i < itemIdList.Count; i++)
            {
                // At most 30 icons (3 rows of 10) are created; further ids stay in itemIdList
                // without an icon.
                if (i < maxRow_item * maxIconInRow_item)
                    itemIconList.Add(CreateItemIcon(itemIdList[i], i));

                else
                {
                    break;
                }
            }
        }
        else
        {
            // Reactivates the icons that already exist, which may be fewer than the ids.
            for (int i = 0; i < itemIconList.Count; i++)
            {
                itemIconList[i].SetActive(true);
            }
        }

    }

    /// <summary>
    /// Same flow as Show_ItemIcon, but lists items from the stage's mini-game treasures.
    /// </summary>
    private void Show_MiniGameItemIcon(bool isClear)
    {
        info_header.text = "" + Localization.Get("label_minigameloot");
        Info_Selection.text = "" + Localization.Get("label_minigame");
        bossText.transform.localPosition = new Vector3(-5000, -5000, 0);
        specialText.gameObject.SetActive(false);

        //Create New if not
        if (isClear || itemIdList == null || itemIdList.Count == 0)
        {
            if (isClear)
            {
                itemIconList = ClearList(itemIconList);
                itemIdList = new List<string>();
            }

            // In this mode only treasures are read; monster drops are skipped.
            itemIdList = Get_ItemList("minigame");

            for (int i = 0; i < itemIdList.Count; i++)
            {
                if (i < maxRow_item * maxIconInRow_item)
                    itemIconList.Add(CreateItemIcon(itemIdList[i], i));

                else
                {
                    break;
                }
            }

        }
        else
        {
            for (int i = 0; i < itemIconList.Count; i++)
            {
                itemIconList[i].SetActive(true);
            }
        }

    }

    /// <summary>
    /// Hides the enemy icons without destroying them, so Show_MonsterIcon can reactivate them.
    /// </summary>
    private void Hide_MonsterIcon()
    {
        for (int i = 0; i < monsterIconList.Count; i++)
        {
            monsterIconList[i].SetActive(false);
        }
    }

    private void Hide_ItemIcon()
    {
        for (int i = 0; i < itemIconList.Count; i++)
        {
            itemIconList[i].SetActive(false);
        }
    }

	/// <summary>
	/// Collects the monster ids from every monster group in every sub-stage of the stage. Ids that
	/// match an already kept id in all but their last two characters are dropped, and ignore-list
	/// matches are then removed.
	/// </summary>
	List<string> Get_MonsterList(Stage currentStage)
	{
		List<string> tempMonsterSlotlist = new List<string>();

		for (int indexSubStage = 0; indexSubStage < currentStage._sub_stage_list.Count; indexSubStage++)
		{
			for (int indexMonsterGroup = 0; indexMonsterGroup < currentStage._sub_stage_list[indexSubStage]._monster_group_id_list.Count; indexMonsterGroup++)
			{
				List<string> tempMosnterIdList = monsterGroup_manager._list.Find(
					x => x._id.Equals(currentStage._sub_stage_list[indexSubStage]._monster_group_id_list[indexMonsterGroup]))._monsterIdList;

				for (int indexMonsterId = 0; indexMonsterId < tempMosnterIdList.Count; indexMonsterId++)
				{
					// Keeps only the first id of each family, e.g. with "5000101" kept, "5000102"
					// is skipped because "5000101" contains "50001".
					if (tempMonsterSlotlist.Find(x => x.Contains(tempMosnterIdList[indexMonsterId].Substring(0, tempMosnterIdList[indexMonsterId].Length - 2))) == null)
						tempMonsterSlotlist.Add(tempMosnterIdList[indexMonsterId]);
				}
			}
		}

		// Any exact duplicates left are removed.
		tempMonsterSlotlist = tempMonsterSlotlist.Distinct().ToList();

        // FindIndex removes only the first id containing each entry, and Contains matches anywhere
        // in the id.
        for (int i = 0; i < IGNORELIST.Length; i++)
        {
            int index = tempMonsterSlotlist.FindIndex(x => x.Contains(IGNORELIST[i]));
            if (index != -1)
                tempMonsterSlotlist.RemoveAt(index);
        }

		return tempMonsterSlotlist;
	}

	/// <summary>
	/// Builds the loot id list for "item" (monster drops plus boss treasure) or "minigame"
	/// (mini-game treasure). Zero-chance, "0" and already listed ids are skipped, and the checklist
	/// filters apply unless isIgnoreCheckItem is set.
	/// </summary>
	List<string> Get_ItemList(string type)
	{
		List<string> tempItemId = new List<string>();
		
		//Monster Drop
		if (type == "item")
		{
			// Looks up each listed monster and reads its drop table.
			for (int indexMonsterId = 0; indexMonsterId < monsterIdList.Count; indexMonsterId++)
			{
				MonsterCharacter tempMonster = character_manager._monsterList.Find(x => x._id.Equals(monsterIdList[indexMonsterId] ));
				
				for (int indexItemId = 0; indexItemId < tempMonster._dropItemList.Count; indexItemId++)
				{
					// The percent field is a string and is parsed as a float; a drop is kept only
					// when its chance is above zero.
					if (float.Parse(tempMonster._dropItemList[indexItemId]._percent) > 0 &&
					    tempMonster._dropItemList[indexItemId]._item_id != "0" &&
					    tempItemId.Find(x => x.Equals(tempMonster._dropItemList[indexItemId]._item_id)) == null)
					{
						// A drop passes when its id is not on the checklist and its item type is
						// not on the type checklist, or when isIgnoreCheckItem is set.
						if (!ITEMID_CHECKLIST.Contains(tempMonster._dropItemList[indexItemId]._item_id) || isIgnoreCheckItem)
						{
							var tempItem = item_manager._list.Find(x => x._id.Equals(tempMonster._dropItemList[indexItemId]._item_id));
							if (!ITEMTYPE_CHECKLIST.Contains(tempItem._type) || isIgnoreCheckItem)
								tempItemId.Add(tempMonster._dropItemList[indexItemId]._item_id);
						}
					}
				}
			}
		}
		
		//Treasure Drop
		TreasureManager treasure_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<TreasureManager>();
		// The stage is found again from the player's stored ids, which Set_DungeonDetail has
		// already completed with both suffix digits.
		DungeonManager dungeon_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
		Dungeon tempDungeon = dungeon_manager._list.Find(x => x._id.Equals(character_manager.GetCurrentPlayerCharacter()._currentDungeon));
		Stage currentStage = tempDungeon._stage_list.Find(x => x._id.Equals(character_manager.GetCurrentPlayerCharacter()._currentStage));
		Treasure treasure = null;
		
		// Each treasure id on the stage is matched against the treasure table; a treasure of the
		// wrong type for this mode gives null and is skipped.
		for (int i = 0; i < currentStage._treasure_id_list.Count; i++)
		{
            if (type == "item")
            {
                // In loot mode only boss and special-boss treasures count.
                treasure = treasure_manager._list.Find(x => x._id.Equals(currentStage._treasure_id_list[i]) &&
                                            (x._type.Equals("boss_treasure") || x._type.Equals("special_boss")));
            }
            else if (type == "minigame")
            {
                // In mini-game mode only mini-game treasures count, and only while
                // isShowMiniGameItem is set.
                treasure = treasure_manager._list.Find(x => x._id.Equals(currentStage._treasure_id_list[i]) && 
                                                (isShowMiniGameItem && x._type.Equals("mini_game")));
            }

			if (treasure != null)
			{
				for (int indexItemId = 0; indexItemId < treasure._item_id.Count; indexItemId++)
				{
					// Item weights are numeric here; items with zero weight are never listed.
					if (treasure._item_weight[indexItemId] > 0 &&
					    treasure._item_id[indexItemId] != "0" &&
					    tempItemId.Find(x => x.Equals(treasure._item_id[indexItemId])) == null)
					{
						if (!ITEMID_CHECKLIST.Contains(treasure._item_id[indexItemId]) || isIgnoreCheckItem)
						{
							var tempItem = item_manager._list.Find(x => x._id.Equals(treasure._item_id[indexItemId]));
							// Treasure items of a checked type are still kept when their subtype
							// is listed in ITEMSUBTYPE_CHECKLIST. Other items are added unless
							// CheckFixJobTreasure excludes them.
							if (!ITEMTYPE_CHECKLIST.Contains(tempItem._type) || isIgnoreCheckItem)
							{
								if (!CheckFixJobTreasure(treasure, tempItem))
									tempItemId.Add(treasure._item_id[indexItemId]);
							}
							else if (ITEMTYPE_CHECKLIST.Contains(tempItem._type) && ITEMSUBTYPE_CHECKLIST.Contains(tempItem._subType))
								tempItemId.Add(treasure._item_id[indexItemId]);
						}
					}
				}
			}
		}
		
		tempItemId = tempItemId.Distinct().ToList();
		
		// Moves the boss label away and hides the special label, since neither applies to loot.
		bossText.transform.position = new Vector3(1000, 1000, 1000);
		specialText.gameObject.SetActive(false);
		return tempItemId;
	}
	
	/// <summary>
	/// Runs the controller's atlas selection coroutine and waits until it finishes.
	/// </summary>
	IEnumerator LoadMonsterIconAtlas(MonsterCharacter monsterData, UIAtlas iconAtlas)
	{
		yield return StartCoroutine(atlas_monster_controller.SelectMonsterIconAtlas(monsterData, (x) =>{ iconAtlas = x;}));
	}
	
	/// <summary>
	/// Instantiates a slot under iconFrame and fills it with the monster's sprite, element, name
	/// and level. Boss and special-boss monsters also get the reward text, and their level is
	/// hidden; the boss and special labels are placed 38 units below their icons.
	/// </summary>
	GameObject CreateMonsterIcon(string monsterId, int index)
	{
		// The atlas loads in a coroutine and the callback assigns it later, so the sprite name is
		// set before the atlas arrives.
		GameObject tempModel = NGUITools.AddChild(iconFrame.gameObject, monsterIcon);
		UISprite monsterSprite = tempModel.transform.Find("Monster_Icon").GetComponent<UISprite>();
		UISprite elementSprite = tempModel.transform.Find("Element_Frame/Sprite").GetComponent<UISprite>();
		UILabel nameText = tempModel.transform.Find("Detail_Panel/Text").GetComponent<UILabel>();
		UILabel levelText = tempModel.transform.Find("Level").GetComponent<UILabel>();

		
		MonsterCharacter tempMonster = character_manager._monsterList.Find(x => x._id.Equals(monsterId));
		StartCoroutine(atlas_monster_controller.SelectMonsterIconAtlas(tempMonster, (x) =>{ monsterSprite.atlas = x;}));
		monsterSprite.spriteName = atlas_monster_controller.SelectMonsterSpriteName(tempMonster);

        tempModel.name = "Monster_" + tempMonster._name;
        elementSprite.spriteName = "Button_" + tempMonster._element.ToLower();
        nameText.text = "" + GameWordingUtility.Get_NormalLocalize(tempMonster._name);
        levelText.text = "Lv." + tempMonster._lv;

        // A zero-length tween sets the level alpha to 1 at once; boss icons set it back to 0
        // below.
        TweenAlpha.Begin(levelText.gameObject, 0f, 1f);

        SetMonsterIconPosition(tempModel, index);
		
		tempModel.transform.Find("Class_Icon").gameObject.SetActive(false);
		tempModel.transform.Find("Amount").gameObject.SetActive(false);
        specialText.gameObject.SetActive(false);
		
		// The special-boss flag is reset on each call and set again only for special-boss
		// monsters.
		isSpecialBossInStage = false;
        if (tempMonster._type == "stage_boss" || tempMonster._type == "story_boss")
        {
            // The boss label is put 38 units below the icon, and that position is saved in
            // temp_pos so Show_MonsterIcon can restore it later.
            bossText.transform.localPosition = tempModel.transform.localPosition;
            bossText.transform.localPosition = new Vector3(bossText.transform.localPosition.x, bossText.transform.localPosition.y - 38,
                bossText.transform.localPosition.z);
            temp_pos = bossText.transform.localPosition;

            reward.text = tempMonster._exp + " EXP";
            TweenAlpha.Begin(levelText.gameObject, 0f, 0f);
        }
        else if (tempMonster._type == "special_boss")
        {
            // Shows the special label under this icon, and the reward text shows this monster's
            // EXP.
            isSpecialBossInStage = true;
            specialText.gameObject.SetActive(true);
            specialText.transform.localPosition = tempModel.transform.localPosition;
            specialText.transform.localPosition = new Vector3(specialText.transform.localPosition.x, specialText.transform.localPosition.y - 38,
                      specialText.transform.localPosition.z);
            temp_pos = bossText.transform.localPosition;

            reward.text = tempMonster._exp + " EXP";
            TweenAlpha.Begin(levelText.gameObject, 0f, 0f);
        }

        return tempModel;
	}

    /// <summary>
    /// Builds an item icon from the shared slot prefab, scaled by modSize, and sets its slot, class
    /// and icon sprites from the item atlas controller. The element frame and amount are hidden.
    /// </summary>
    GameObject CreateItemIcon(string itemId, int index)
    {
        GameObject tempModel = NGUITools.AddChild(iconFrame.gameObject, monsterIcon);
        UISprite itemSprite = tempModel.transform.Find("Monster_Icon").GetComponent<UISprite>();
        UILabel nameText = tempModel.transform.Find("Detail_Panel/Text").GetComponent<UILabel>();
        UISprite itemBg = tempModel.GetComponent<UISprite>();
		UISprite itemClass = tempModel.transform.Find("Class_Icon").GetComponent<UISprite>();

		// With modSize (0.6, 0.6, 1) each icon is shrunk to 60% in x and y.
		if(modSize!=Vector3.zero)
        	tempModel.transform.localScale = new Vector3(tempModel.transform.localScale.x * modSize.x, tempModel.transform.localScale.y * modSize.y, tempModel.transform.localScale.z * modSize.z);
        
		Item tempItem = item_manager._list.Find(x => x._id.Equals(itemId));
        itemBg.spriteName = atlas_item_controller.Get_ItemSlotSpriteName(tempItem);
		itemClass.spriteName = atlas_item_controller.Get_ItemTypeIconSpriteName(tempItem);
		
		StartCoroutine(atlas_item_controller.SelectItemIconAtlasFromAssetBundle(tempItem, (x) =>{ itemSprite.atlas = x;}));
        itemSprite.spriteName = atlas_item_controller.SelectItemIconSpriteName(tempItem);
      
        tempModel.name = "Item_" + tempItem._name;
        nameText.text = "" + GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv);

        SetItemIconPosition(tempModel, index);

        tempModel.transform.Find("Element_Frame").gameObject.SetActive(false);
        tempModel.transform.Find("Amount").gameObject.SetActive(false);

        return tempModel;
    }

    /// <summary>
    /// Places an icon in a grid of rows filled left to right; indexes beyond the 30 slots are left
    /// where AddChild put them.
    /// </summary>
    void SetItemIconPosition(GameObject currentIcon, int index)
    {
        if (index < maxIconInRow_item * maxRow_item)
        {
            // Column is index % 10 and row is index / 10; e.g. index 13 gives x = -285 + 3×63 =
            // -96 and y = 50 − 63 = -13.
            currentIcon.transform.localPosition = new Vector3(startPosX_item + (index % maxIconInRow_item) * gapX_item,
                startPosY_item - gapY_item * (Mathf.FloorToInt(index / maxIconInRow_item)), 0.0f);
        }
    }

    /// <summary>
    /// Same grid placement for enemies; indexes from 12 on are not moved.
    /// </summary>
    void SetMonsterIconPosition(GameObject currentIcon, int index)
    {
        if (index < maxIconInRow_mon * maxRow_mon)
        {
            // E.g. index 7 gives column 1, row 1, so x = -255 + 102 = -153 and y = 38 − 102 = -64.
            currentIcon.transform.localPosition = new Vector3(startPosX_mon + (index % maxIconInRow_mon) * gapX_mon,
                startPosY_mon - gapY_mon * (Mathf.FloorToInt(index / maxIconInRow_mon)), 0.0f);
           
        }

    }

    /// <summary>
    /// Destroys every icon in the list and returns a new empty list, which the caller must assign;
    /// Unity removes destroyed objects at the end of the frame.
    /// </summary>
    private List<GameObject> ClearList(List<GameObject> objList)
    {
        foreach (GameObject obj in objList)
            Destroy(obj);

        // A new list is returned because reassigning the parameter does not change the caller's
        // variable.
        objList = new List<GameObject>();
        return objList;
    }

    /// <summary>
    /// Returns true for a recipe from a boss or special-boss treasure marked "fix_job" whose
    /// subtype does not contain the player's job in lower case. Such recipes are left out, so these
    /// treasures only list recipes for the player's job.
    /// </summary>
    private bool CheckFixJobTreasure(Treasure treasure, Item tempItem)
    {
       return (treasure._type == "special_boss" || treasure._type == "boss_treasure") &&
                                            (treasure._value == "fix_job" && tempItem._type == "recipe") &&
                                            !tempItem._subType.Contains(character_manager.GetCurrentPlayerCharacter()._job.ToLower());
    }
}
