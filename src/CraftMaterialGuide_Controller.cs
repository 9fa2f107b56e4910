/*
 * Shows, for one item id, which stages can yield that item, in normal, hard and daily tabs of an
 * NGUI grid. ShowGuide stores the id, fills the name label and starts a coroutine that makes sure
 * the cleared-dungeon list is loaded, then builds the three stage lists and shows the daily tab. A
 * stage matches through a treasure whose item list contains the id, or through a sub-stage holding
 * a monster group with a monster that drops it. Rows come from a pool of slots reused across tabs,
 * and clicking an enabled row writes the dungeon and stage onto the current player character and
 * opens the dungeon detail.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.pelroFen.chaosSphere.common.networkObject;
using System;

public class CraftMaterialGuide_Controller : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated only when the pool has no free slot; it must carry an
    /// ItemGuildDetailSetting component, which AddItemGuideItemToListAndGrid reads.
    /// </summary>
    public GameObject ITEMGUIDESLOT;
    public UIGrid itemGuideGrid;
    public UIPanel itemGuidePanel;
    public UILabel itemGuideName;
    /// <summary>
    /// Parent for pooled slots the current tab does not use; they are parked here at scale zero
    /// instead of being destroyed.
    /// </summary>
    public Transform itemGuideBackupList;

    public Dungeon_Detail dungeonDetail;

    /// <summary>
    /// Looked up on first use in GetAvailableStage rather than in Start.
    /// </summary>
    private DungeonSystem_Service dungeon_service;
    private CharacterManager characterManager;
    private MonsterGroupManager monsterGroupManager;
    private DungeonManager dungeonManager;
    private TreasureManager treasureManager;
    private ItemManager itemManager;

    /// <summary>
    /// Group ids that both hold the item and appear in the cleared list; stays null unless
    /// GetStageList ran in SERVER mode with a non-empty clear list.
    /// </summary>
    IEnumerable<int> availableStageList;
    List<com.pelroFen.chaosSphere.common.networkObject.Dungeon> clearDungeonList;

    /// <summary>
    /// Each of these lists holds at most one stage per _groupId and is rebuilt by every
    /// GetStageList call.
    /// </summary>
    List<Stage> normalStageList;
    List<Stage> hardStageList;
    List<Stage> dailyStageList;

    List<ItemGuildDetailSetting> itemGuideListInGrid;
    /// <summary>
    /// Number of pooled slots used by the tab being built; reset to 0 at the start of
    /// SetItemGuideInTab.
    /// </summary>
    int itemGuideListInGridIndex;

    /// <summary>
    /// An empty string means no item, which is the default of ShowGuide.
    /// </summary>
    string findItemId;
    void Start()
    {
        // Every manager is found under the same object named "Game_System_Manager"; the pool list
        // is also created here, so SetItemGuideInTab must not run before Start.
        characterManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        monsterGroupManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<MonsterGroupManager>();
        dungeonManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<DungeonManager>();
        treasureManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<TreasureManager>();
        itemManager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();
        itemGuideListInGrid = new List<ItemGuildDetailSetting>();
    }

    /// <summary>
    /// If the coroutine has to wait for the dungeon list, the fade-in starts while the grid still
    /// shows the previous rows.
    /// </summary>
    public void ShowGuide(string itemId = "")
    {
        findItemId = itemId;
        SetItemName();
        StartCoroutine(GetAvailableStage());
        TweenAlpha.Begin(gameObject,0.1f, 1);
    }

    /// <summary>
    /// Only fades out; the stage lists and rows are kept for the next ShowGuide.
    /// </summary>
    public void CloseGuide()
    {
        TweenAlpha.Begin(gameObject, 0.1f, 0);
    }

    /// <summary>
    /// The tab methods read lists that stay null until GetStageList has run.
    /// </summary>
    public void ShowNormalTab()
    {
        SetItemGuideInTab(normalStageList);
    }

    public void ShowHardTab()
    {
        SetItemGuideInTab(hardStageList);
    }

    public void ShowDailyTab()
    {
        SetItemGuideInTab(dailyStageList);
    }

    void SetItemName()
    {
        // An empty id leaves the label blank; otherwise the name and level of the found item are
        // localized.
        if (findItemId != string.Empty)
        {
            var item = itemManager.Find_Item(findItemId);
            itemGuideName.text = GameWordingUtility.Get_ItemLocalize(item._name,item._lv);
        }
        else
        {
            itemGuideName.text = string.Empty;
        }
    }

    IEnumerator GetAvailableStage()
    {
        if(dungeon_service == null)
        { 
            dungeon_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
        }

        // When the list is missing or empty, a request is sent and two waits follow: first the
        // finish flag, then polling each frame until the list has at least one entry.
        clearDungeonList = dungeon_service.GetCurrentDungeon();
        if (clearDungeonList == null || clearDungeonList.Count == 0)
        {
            dungeon_service.sendGetdungeonList();
            yield return new WaitUntil(() => dungeon_service.Get_FinishGetDungeonList());
            yield return new WaitUntil(() => dungeon_service.GetCurrentDungeon() != null && dungeon_service.GetCurrentDungeon().Count > 0);
            clearDungeonList = dungeon_service.GetCurrentDungeon();
        }

        // The stage lists must exist before any tab is shown; the daily tab is the default one.
        GetStageList();
        SetItemGuideInTab(dailyStageList);
    }

    void GetStageList()
    {
        // Monsters with at least one drop entry whose _item_id equals findItemId.
        var monsterList = characterManager._monsterList.FindAll(x => x._dropItemList.Find(y => y._item_id == findItemId) != null);
        var foundGroup = new List<MonsterGroup>();
        for (int indexMonsterList = 0; indexMonsterList < monsterList.Count; indexMonsterList++)
        {
            // A group with several matching monsters is added once per monster, so this list can
            // repeat groups.
            foundGroup.AddRange(monsterGroupManager._list.FindAll(x => x._monsterIdList.Contains(monsterList[indexMonsterList]._id)));
        }

        string debugTxt = string.Empty;
        foreach (var group in foundGroup)
        {
            debugTxt += group._id + " , ";
        }

        // Repeated groups collapse here, and only their _id values are kept for matching against
        // sub-stages.
        var distinctGroup = foundGroup.Distinct();

        debugTxt += "\nAfter\n";

        List<string> foundDistinctGroup = new List<string>();
        foreach (var group in distinctGroup)
        {
            debugTxt += group._id + " , ";
            foundDistinctGroup.Add(group._id);
        }

        debugTxt = string.Empty;

        // New lists on each call, so results for a previous item are dropped.
        normalStageList = new List<Stage>();
        hardStageList = new List<Stage>();
        dailyStageList = new List<Stage>();

        for (int indexDungeon = 0; indexDungeon < dungeonManager._list.Count; indexDungeon++)
        {
            var currentDungeon = dungeonManager._list[indexDungeon];

            for (int indexStage = 0; indexStage < currentDungeon._stage_list.Count; indexStage++)
            {
                var currentStage = currentDungeon._stage_list[indexStage];

                bool isFoundTreasure = false;
                for (int indexTreasureList = 0; indexTreasureList < currentStage._treasure_id_list.Count; indexTreasureList++)
                {
                    // Treasures of type "treasure_chest" are skipped; the first other treasure
                    // whose _item_id contains findItemId decides the stage.
                    if (treasureManager._list.Find(x => x._id == currentStage._treasure_id_list[indexTreasureList])._type != "treasure_chest" && treasureManager._list.Find(x => x._id == currentStage._treasure_id_list[indexTreasureList])._item_id.Contains(findItemId))
                    {
                        isFoundTreasure = true;

                        // Daily dungeons go to the daily list whatever the difficulty; normal and
                        // hard need a "story" dungeon, so a treasure match in any other dungeon
                        // type lands in no list, and group "101000" is never added to the normal
                        // list.
                        if (currentDungeon._type == "daily")
                        {
                            if (dailyStageList.Find(x => x._groupId == currentStage._groupId) == null)
                            {
                                dailyStageList.Add(currentStage);
                            }
                        }
                        else if (currentStage._difficulty == "normal" && currentDungeon._type == "story")
                        {
                            if(normalStageList.Find(x => x._groupId == currentStage._groupId) == null && currentStage._groupId != "101000")
                            {
                                normalStageList.Add(currentStage);
                            }
                        }
                        else if (currentStage._difficulty == "hard" && currentDungeon._type == "story")
                        {
                            if(hardStageList.Find(x => x._groupId == currentStage._groupId) == null)
                            {
                                hardStageList.Add(currentStage);
                            }
                        }
                        // One matching treasure is enough; the flag then skips the monster check
                        // because the stage is already sorted.
                        break;
                    }
                }
                if(isFoundTreasure)
                {
                    continue;
                }

                // Second route: a sub-stage sharing any monster group id with foundDistinctGroup.
                for (int indexSubStage = 0 ; indexSubStage < currentStage._sub_stage_list.Count; indexSubStage++)
                {
                    var currentSubStage = currentStage._sub_stage_list[indexSubStage];

                    var intersect = currentSubStage._monster_group_id_list.Intersect(foundDistinctGroup);

                    if(intersect != null && intersect.Count() > 0)
                    {
                        // Unlike the treasure route, the dungeon type is not checked here: any
                        // non-daily stage whose difficulty is not "normal" goes to the hard list.
                        if (currentDungeon._type == "daily")
                        {
                            if(dailyStageList.Find(x => x._groupId == currentStage._groupId) == null)
                            {
                                dailyStageList.Add(currentStage);
                            }
                        }
                        else if (currentStage._difficulty == "normal")
                        {
                            if (normalStageList.Find(x => x._groupId == currentStage._groupId) == null && currentStage._groupId != "101000")
                            {
                                normalStageList.Add(currentStage);
                            }
                        }
                        else if(hardStageList.Find(x => x._groupId == currentStage._groupId) == null)
                        {
                            hardStageList.Add(currentStage);
                        }
                        // Stops at the first matching sub-stage, since the stage is added at most
                        // once.
                        break;
                    }
                }
            }
        }

        // Group ids of all three lists, parsed with int.Parse, so every _groupId must be numeric
        // text.
        List<int> stageGroupIdList = new List<int>();

        debugTxt = "Normal Stage \n";
        foreach (var stage in normalStageList)
        {
            debugTxt += stage._id + " , ";
            stageGroupIdList.Add(int.Parse(stage._groupId));
        }
        debugTxt += "\nHard Stage \n";
        foreach (var stage in hardStageList)
        {
            debugTxt += stage._id + " , ";
            stageGroupIdList.Add(int.Parse(stage._groupId));
        }
        debugTxt += "\nDaily Stage \n";
        foreach (var stage in dailyStageList)
        {
            debugTxt += stage._id + " , ";
            stageGroupIdList.Add(int.Parse(stage._groupId));
        }


        // Example: found groups {101001, 102003} and cleared groups {101001} give
        // availableStageList {101001}; Intersect also drops duplicates and is evaluated lazily
        // each time it is read.
        if (PlayerPrefs.GetString("GAME_MODE").Equals("SERVER") && clearDungeonList != null && clearDungeonList.Count > 0)
        {
            var clearStageGroupList = new List<int>();
            for (int indexDungeon = 0; indexDungeon < clearDungeonList.Count; indexDungeon++)
            {
                for (int indexStageGroup = 0; indexStageGroup < clearDungeonList[indexDungeon].getStageGroupList().Count; indexStageGroup++)
                {
                    // Entries of each dungeon's stage group list are cast to int to match
                    // stageGroupIdList.
                    clearStageGroupList.Add((int)clearDungeonList[indexDungeon].getStageGroupList()[indexStageGroup]);
                }
            }

            availableStageList = stageGroupIdList.Intersect(clearStageGroupList);

            debugTxt = "Available Stage ";
            foreach (var group in availableStageList)
            {
                debugTxt += group + " , ";
            }
        }
    }

    string GetGuideText(string dungeonId,string stageId)
    {
        // A dungeon id starting with "4" uses the first five characters of stageId plus "_header"
        // as a localization key; others build a chapter and stage label.
        string type = dungeonId.Substring(0, 1);
        string guideText = string.Empty;
        if(type == "4")
        {
            guideText = Localization.Get(stageId.Substring(0, 5) + "_header");
        }
        else
        {
            // Example: dungeonId "103" and stageId "101050" give chapter int.Parse("03") = 3 and
            // stage int.Parse("05") = 5.
            var chapter = int.Parse(dungeonId.Substring(1, 2));
            guideText = Localization.Get("label_chapter") + " " + chapter + " " + Localization.Get("label_stage") + " " + int.Parse(stageId.Substring(3, 2));
        }
        return guideText;
    }

    public void GoToStage(string dungeonId,string stageId)
    {
        // The character's dungeon and stage are written before the detail panel is scaled to full
        // size and filled.
        characterManager.GetCurrentPlayerCharacter()._currentDungeon = dungeonId;
        characterManager.GetCurrentPlayerCharacter()._currentStage = stageId;
        dungeonDetail.transform.localScale = new Vector3(1, 1, 1);
        dungeonDetail.Set_DungeonDetail();
    }

    public void  SetItemGuideInTab(List<Stage> showStageList)
    {
        itemGuideListInGridIndex = 0;
        for (int index = 0; index < showStageList.Count; index++)
        {
            // The dungeon id is the first three characters of the stage _id, while the stage id
            // passed on is the group id.
            var dungeonId = showStageList[index]._id.Substring(0,3);
            var stageId = showStageList[index]._groupId;
            var itemData = AddItemGuideItemToListAndGrid();
            // dungeonId and stageId are declared inside the loop, so each row's callback keeps its
            // own pair.
            EventDelegate.Callback onClick = () => GoToStage(dungeonId, stageId);
            // A row is only clickable when its stage group is in availableStageList; that field is
            // only assigned in SERVER mode with a non-empty clear list, so rows stay unclickable
            // while it is unassigned.
            if(availableStageList != null && availableStageList.Contains(int.Parse(showStageList[index]._groupId)))
            {
                itemData.SetGuideDetail(GetGuideText(dungeonId, stageId), onClick);
            }
            else
            {
                itemData.SetGuideDetail(GetGuideText(dungeonId, stageId), null);
            }
            
        }

        // Slots beyond the count used by this tab are moved to the backup parent and hidden at
        // scale zero.
        for (int index = itemGuideListInGridIndex; index < itemGuideListInGrid.Count; index++)
        {
            itemGuideListInGrid[index].transform.parent = itemGuideBackupList;
            itemGuideListInGrid[index].transform.localPosition = Vector3.zero;
            itemGuideListInGrid[index].transform.localScale = Vector3.zero;
        }
        itemGuideGrid.enabled = true;
        // Panel position and clip offset are reset together, so each tab starts from the same
        // scroll view.
        itemGuidePanel.transform.localPosition = new Vector3(itemGuidePanel.transform.localPosition.x, -28, itemGuidePanel.transform.localPosition.z);
        itemGuidePanel.clipOffset = new Vector2(itemGuidePanel.clipOffset.x, 0);
    }

    ItemGuildDetailSetting AddItemGuideItemToListAndGrid()
    {
        ItemGuildDetailSetting returnValue = null;
        // A free pooled slot is moved back under the grid and made visible; otherwise a new slot
        // is created and added to the pool.
        if (itemGuideListInGridIndex < itemGuideListInGrid.Count)
        {
            itemGuideListInGrid[itemGuideListInGridIndex].gameObject.name = "ItemGuide-" + itemGuideListInGridIndex;
            itemGuideListInGrid[itemGuideListInGridIndex].transform.parent = itemGuideGrid.transform;
            itemGuideListInGrid[itemGuideListInGridIndex].transform.localScale = new Vector3(1, 1, 1);
            // Both branches post-increment the index, so the name uses the slot's position before
            // the increment, for example "ItemGuide-0" for the first row.
            returnValue = itemGuideListInGrid[itemGuideListInGridIndex++];
        }
        else
        {
            var newItem = NGUITools.AddChild(itemGuideGrid.gameObject, ITEMGUIDESLOT);
            newItem.transform.localScale = new Vector3(1, 1, 1);
            newItem.gameObject.name = "ItemGuide-" + itemGuideListInGridIndex++;
            var instantiateItem = newItem.GetComponent<ItemGuildDetailSetting>();
            itemGuideListInGrid.Add(instantiateItem);
            returnValue = instantiateItem;
        }

        return returnValue;
    }
}
