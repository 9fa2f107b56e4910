/*
 * Drives the alchemy and fusion crafting screen: it gathers scene managers and UI parts in Start,
 * fills a pooled scroll grid with either unlocked craft recipes or fusable inventory items, and
 * runs the craft itself. Start launches two coroutines, one fading the black cover and loading the
 * first list, the other waiting for that fade before the NPC greeting, after which initUI fades
 * the panels in. A craft goes through StartAlchemyItem, which either plays a local cut scene or
 * sends the request through craft_service. Each cut scene holds on the shared isFinishAlchemy flag
 * until CheckAlchemyScene sets it, then restores the cameras, reloads the list with the last type,
 * clears the material plate and drops the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class Alchemy_Controller : MonoBehaviour {

    /// <summary>
    /// Row prefab loaded in Start; AddItemToListAndGrid clones it only when the pooled rows run
    /// out.
    /// </summary>
    private GameObject TOWN_UI_ROW = null;

    private Game_Analytic_Manager Analytic_Controller;
    private Game_Sound_Manager SoundManager;
    private ShopSystem_Service shop_service;
    private CraftSystem_Service craft_service;

    //Manager
    CharacterManager character_manager;
    InventoryManager inventory_manager;
    ItemManager item_manager;
    ConditionManager condition_manager;
    CraftManager craft_manager;
    ShopManager shop_manager;
    StoryManager storyManager;

    /// <summary>
    /// Recipe the next craft uses; SetCraftItemData and SetAlchemyItemData set it, and
    /// StartAlchemyItem and both cut scenes read it.
    /// </summary>
    CraftItem currentAlchemyItem = null;
    /// <summary>
    /// Inventory item stored by SetCraftItemData and later passed by SetCraftMaterial to the
    /// material plate, so SetCraftItemData has to run first.
    /// </summary>
    InventoryItem selectInventoryItem;

    /// <summary>
    /// Assigned in the Inspector; initUI loops over its Length, so it must not be left null.
    /// </summary>
    public Button_Home_Lock[] eventButton = null;

    //Controller
    TutorialController Tutorial_Controller;
    Atlas_ItemIcon_Controller atlas_controller;
    AlchemyAndFusion_Manager alchemyAndFusionManager;

    public CraftMaterialGuide_Controller materialGuideController;

    //Display
    Craft_Controller_Material craftMaterailController = null;
    ItemDetail_Setting itemDetailPanel = null;
    ItemDetail_Setting miscDetailPanel = null;
    ShowMoneyAndDiamond moneyTab = null;
    ShowMoneyAndDiamond diamondTab = null;
    PopupPanel_Setting popup_setting = null;

    //Display_Mode;
    Craft_Controller_Selector craft_controller_selector = null;

    //Parent
    UIPanel gridPanel = null;

    //Watch_Item_Sprite
    UISprite alchemy_recieve_rank = null;
    UISprite alchemy_recieve_sprite = null;
    UISprite AL_Result_Sprite = null;
    UISprite NPC = null;
    UISprite BlackFade = null;

    //Watch_Item_Label
    UILabel alchemy_recieve_label = null;
    UILabel AL_Header_Label = null;
    UILabel alchemy_rank_label = null;

    //Camera
    Camera UI_Camera = null;
    Camera AC_Cutscene_Camera = null;
    Camera AC_2D_Camera = null;

    Camera FS_Cutscene_Camera = null;

    //BackUp
    Transform backupList = null;
    Transform grid = null;

    //GameObject
    GameObject blackFade = null;
    GameObject Alchemy_Result_Panel = null;
    GameObject All_UIPanel = null;
    GameObject Left_Panel = null;
    GameObject Item_Panel = null;

    //List
    List<CraftItem> _craftList = null;
    /// <summary>
    /// Fusion candidates; only filled in FUSION mode, while _craftList is only filled in ALCHEMY
    /// mode, so the list for the other mode keeps its last contents.
    /// </summary>
    List<InventoryItem> _itemList = null;
    /// <summary>
    /// Pool of every row ever created; entries at or past itemListInGridIndex are parked under
    /// backupList rather than destroyed.
    /// </summary>
    List<Craft_Controller_Item> itemListInGrid = null;
    /// <summary>
    /// Fetched once in Start and reused by CheckFusionItemType, so changes made later to other
    /// slots are not seen until the scene restarts.
    /// </summary>
    List<string> equipItemInOtherItemList = null;

    //String
    string oldType = null;
    /// <summary>
    /// When empty, recipes match any result type containing the main type; when set, only the exact
    /// "type_subType" matches.
    /// </summary>
    string subType = null;

    //int
    int itemListInGridIndex = -1;
    /// <summary>
    /// Result item count taken just before a local alchemy, so the cut scene can show how many were
    /// gained.
    /// </summary>
    int oldResultItemAmount = 0;

    //bool
    bool isAlchemy = false;
    bool isFinishInitialList = false;
    bool finishUpdateItemInList = false;

    //float
    float oldPosY = 0f;

    /// <summary>
    /// Set by CheckAlchemyScene; each cut scene waits for it before leaving and then sets it back
    /// to false.
    /// </summary>
    public bool isFinishAlchemy = false;

    public UILabel statusNoticeLabel;
    public UILabel townshopNotice;
    public UILabel blacksmithNotice;
    public UILabel itemshopNotice;

    /// <summary>
    /// Looks up every manager, camera and UI part by fixed scene path, so renaming any of those
    /// objects breaks this lookup; the cut scene cameras are turned off and the main panels set
    /// fully transparent until initUI fades them in.
    /// </summary>
    void Start() {
        TOWN_UI_ROW = Resources.Load("Prefabs/Craft/Town_Craft_UI_Row", typeof(GameObject)) as GameObject;

        Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
        shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
        craft_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<CraftSystem_Service>();

        Transform game_system_manager = GameObject.Find("Game_System_Manager").transform;

        character_manager = game_system_manager.GetComponentInChildren<CharacterManager>();
        inventory_manager = game_system_manager.GetComponentInChildren<InventoryManager>();
        item_manager = game_system_manager.GetComponentInChildren<ItemManager>();
        condition_manager = game_system_manager.GetComponentInChildren<ConditionManager>();
        craft_manager = game_system_manager.GetComponentInChildren<CraftManager>();
        shop_manager = game_system_manager.GetComponentInChildren<ShopManager>();
        storyManager = game_system_manager.GetComponentInChildren<StoryManager>();
        Tutorial_Controller = game_system_manager.GetComponent<TutorialController>();


        alchemyAndFusionManager = GetComponent<AlchemyAndFusion_Manager>();

        Transform uiPanel = GameObject.Find("UI Root/Camera").transform;
        atlas_controller = uiPanel.GetComponent<Atlas_ItemIcon_Controller>();
        craft_controller_selector = uiPanel.Find("UI_Panel/Alchemy_MODE").GetComponent<Craft_Controller_Selector>();
        craftMaterailController = uiPanel.Find("UI_Panel/CirclePlatePanel").GetComponent<Craft_Controller_Material>();
        moneyTab = uiPanel.Find("Left_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
        diamondTab = uiPanel.Find("Left_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
        popup_setting = uiPanel.Find("Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        miscDetailPanel = uiPanel.Find("Inventory_Misc_Detail_Panel").GetComponent<ItemDetail_Setting>();
        itemDetailPanel = uiPanel.Find("Inventory_Equipment_Detail_Panel").GetComponent<ItemDetail_Setting>();
        NPC = uiPanel.Find("Character_Panel/NPC").GetComponent<UISprite>();

        All_UIPanel = uiPanel.Find("UI_Panel").gameObject;
        Left_Panel = uiPanel.Find("Left_Panel").gameObject;
        Item_Panel = uiPanel.Find("Item_Panel").gameObject;

        blackFade = uiPanel.Find("Black/Black_fade").gameObject;
        BlackFade = blackFade.GetComponent<UISprite>();

        backupList = uiPanel.Find("Item_Panel/BackupList");
        grid = uiPanel.Find("Item_Panel/ItemList/Scroll_Panel/UIGrid");
        gridPanel = grid.transform.parent.GetComponent<UIPanel>();

        //Camera
        UI_Camera = uiPanel.GetComponent<Camera>();

        FS_Cutscene_Camera = GameObject.Find("Camera_Fusion/CAM/M_camera/Fusion_Cam").GetComponent<Camera>();
        AC_Cutscene_Camera = GameObject.Find("Camera_Alchemy/Camera").GetComponent<Camera>();
        AC_2D_Camera = GameObject.Find("Camera_Alchemy/2DCamera").GetComponent<Camera>();

        SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();

        // The cut scenes enable these cameras and switch UI_Camera off, then swap them back when
        // they finish.
        FS_Cutscene_Camera.enabled = false;
        AC_Cutscene_Camera.enabled = false;
        AC_2D_Camera.enabled = false;

        // The result labels and sprites live under the 2D cut scene camera, not under the main UI
        // root.
        Transform UI_Root = AC_2D_Camera.transform.Find("UI Root").transform;
        AL_Header_Label = UI_Root.Find("Result_Panel/AL_Header_Label").GetComponent<UILabel>();
        alchemy_recieve_label = UI_Root.Find("Pop_Up_Message/Label").GetComponent<UILabel>();

        alchemy_recieve_rank = UI_Root.Find("Item_Frame").GetComponent<UISprite>();
        alchemy_recieve_sprite = alchemy_recieve_rank.transform.Find("Item_Sprite").GetComponent<UISprite>();
        alchemy_rank_label = alchemy_recieve_rank.transform.Find("Item_Rank").GetComponent<UILabel>();

        AL_Result_Sprite = UI_Root.Find("Result_Panel/AL_Result_Sprite").GetComponent<UISprite>();

        Alchemy_Result_Panel = UI_Root.Find("Result_Panel").gameObject;

        // Duration 0 makes these panels transparent at once, so nothing shows before the NPC
        // greeting ends and initUI fades them in.
        TweenAlpha.Begin(All_UIPanel, 0, 0);
        TweenAlpha.Begin(Left_Panel, 0, 0);
        TweenAlpha.Begin(Item_Panel, 0, 0);
        TweenAlpha.Begin(craftMaterailController.gameObject, 0, 0);

        itemListInGrid = new List<Craft_Controller_Item>();
        // Must be filled before the first list load, because fusion filtering reads it.
        equipItemInOtherItemList = inventory_manager.Get_EquipItemInOtherItem();

        // InitialItemInList fades the black cover to 0, and NPC_Conversation waits for exactly
        // that alpha before it starts.
        StartCoroutine(InitialItemInList());
        StartCoroutine(NPC_Conversation());

        ResetMaterialList();
    }

    #region Can_Callback

    public void Set_FinishUpdateItemInList(bool newFinishUpdateItemInList) {
        finishUpdateItemInList = newFinishUpdateItemInList;
    }

    /// <summary>
    /// Reports false while the fusion list is null or empty, even when the last rebuild finished.
    /// </summary>
    public bool Get_FinishUpdateItemInList() {
        if (_itemList == null)
            return false;
        else
            return finishUpdateItemInList && _itemList.Count > 0;
    }

    /// <summary>
    /// Same check as Get_FinishUpdateItemInList, but for the recipe list.
    /// </summary>
    public bool Get_FinsihUpdateCraftInList() {
        if (_craftList == null)
            return false;
        else
            return finishUpdateItemInList && _craftList.Count > 0;
    }
    #endregion

    #region Can_Call

    /// <summary>
    /// Moves the first item with a matching id to the head of the fusion list and rebuilds the
    /// grid; returns false and leaves the list unchanged when the id is absent.
    /// </summary>
    public bool SwapItemToFirstObject(string itemId, string type) {
        bool isSuccess = false;
        InventoryItem tempItem = _itemList.Find(x => x._item_id == itemId);
        if (tempItem != null) {
            _itemList.Remove(tempItem);
            _itemList.Insert(0, tempItem);
            UpdateItemInList(type);
            isSuccess = true;
        }

        return isSuccess;
    }

    /// <summary>
    /// Recipe version of SwapItemToFirstObject, matching on result item id. UpdateItemInList sorts
    /// craftable recipes to the front again, so the moved recipe stays first only if it is
    /// craftable or nothing is.
    /// </summary>
    public bool SwapCraftToFirstObject(string itemId, string type) {
        bool isSuccess = false;
        CraftItem tempItem = _craftList.Find(x => x._result_item_id == itemId);
        if (tempItem != null) {
            _craftList.Remove(tempItem);
            _craftList.Insert(0, tempItem);
            UpdateItemInList(type);
            isSuccess = true;
        }

        return isSuccess;
    }

    /// <summary>
    /// Returns null when index is past the pool, but an index inside the pool can still point at a
    /// row parked under backupList.
    /// </summary>
    public GameObject Get_SelectObjectInList(int index) {
        GameObject obj = null;

        if (index < itemListInGrid.Count)
            obj = itemListInGrid[index].gameObject;

        return obj;
    }

    #endregion

    #region Normal Flow

    /// <summary>
    /// Runs once from Start; the dialogue plays only when no tutorial NPC is active and the
    /// PlayerPrefs flag reads "true", and the flag is then set to "false" so the greeting does not
    /// repeat.
    /// </summary>
    private IEnumerator NPC_Conversation() 
    {
        yield return new WaitUntil(() => BlackFade.alpha == 0);

        iTween.MoveTo(NPC.gameObject, iTween.Hash(
                                            "position", new Vector3(-240, -325, 0),
                                            "time", 0.5f,
                                            "easetype", iTween.EaseType.easeOutQuad,
                                            "islocal", true
                                           ));

        TweenAlpha.Begin(NPC.gameObject, 0.5f, 1);
        if (Tutorial_Controller.isActiveNpc == false && PlayerPrefs.GetString("Reset_NPC_ALCHEMY") == "true")
        {
            string dialog = string.Empty;
            // The integer overload excludes the upper bound, so this yields 1, 2 or 3, one for
            // each dialogue key.
            int randomNumber = UnityEngine.Random.Range(1, 4);
            if (randomNumber == 1)
            {
                dialog = "NPC_peneloppe_welcome01";
            }
            if (randomNumber == 2)
            {
                dialog = "NPC_peneloppe_tips01";
            }
            if (randomNumber == 3)
            {
                dialog = "NPC_peneloppe_tips02";
            }

            storyManager.CreateStoryObject(string.Empty + dialog);
            // Resumes only when CheckStoryFinish returns false; initUI runs after that.
            yield return new WaitUntil(() => !storyManager.CheckStoryFinish());
            PlayerPrefs.SetString("Reset_NPC_ALCHEMY", "false");
            initUI();
        }
        else {
            initUI();
        }

        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Shows the notice badges, moves and scales the NPC to its resting pose, fades in the three
    /// main panels, and lets each event button decide whether it is unlocked from the current
    /// character's tutorial progress.
    /// </summary>
    public void initUI() {
        ShowAllBasicNotice();

        iTween.MoveTo(NPC.gameObject, iTween.Hash(
                                            "position", new Vector3(-210, -325, 0),
                                            "time", 0.75f,
                                            "easetype", iTween.EaseType.easeOutQuad,
                                            "islocal", true
                                           ));

        iTween.ScaleTo(NPC.gameObject, iTween.Hash(
                                     "scale", new Vector3(1.08f, 1.08f, 0),
                                     "time", 0.75f,
                                     "easetype", iTween.EaseType.easeOutQuad,
                                     "islocal", true
                                    ));

        TweenAlpha.Begin(All_UIPanel, 0.25f, 1);
        TweenAlpha.Begin(Item_Panel, 0.25f, 1);
        TweenAlpha.Begin(Left_Panel, 0.1f, 1);

        for (int i = 0; i < eventButton.Length; i++)
        {
            eventButton[i].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
        }
    }

    /// <summary>
    /// Waits one frame so Start has finished its setup, then fades the black cover out and loads
    /// the first list with an empty subType.
    /// </summary>
    private IEnumerator InitialItemInList() {
        yield return new WaitForEndOfFrame();

        TweenAlpha.Begin(GameObject.Find("Black/Black_fade"), 0.2f, 0);

        subType = string.Empty;
        GET_ItemListFromInventory("food_restoration");

        moneyTab.SetValue();
        diamondTab.SetValue();
    }

    /// <summary>
    /// An empty type means "reload what was shown last"; any other value replaces oldType first.
    /// Whether recipes or fusion items are listed depends on the selector's current mode.
    /// </summary>
    public void GET_ItemListFromInventory(string type) {
        if (type != string.Empty) { SetOldType(type); }
        else { type = oldType; }

        GET_ItemListFromInventoryWithSelector(type, craft_controller_selector.craft_select);
    }

    /// <summary>
    /// The ready flag is cleared before the list changes and set again only at the end of
    /// UpdateItemInList, so the callbacks report false in between.
    /// </summary>
    private void GET_ItemListFromInventoryWithSelector(string type, Craft_Controller_Selector.Craft_Select selector) {
        finishUpdateItemInList = false;
        if (selector == Craft_Controller_Selector.Craft_Select.ALCHEMY) {
            _craftList = new List<CraftItem>();

            if (subType == string.Empty)
                _craftList = craft_manager._list.FindAll(x => x._result_item_type.Contains(type) && condition_manager.CheckAllConditionGroup(x._unlock_condition_list) == "success");
            else
                _craftList = craft_manager._list.FindAll(x => x._result_item_type.Equals(type + "_" + subType) && condition_manager.CheckAllConditionGroup(x._unlock_condition_list) == "success");
        } else if (selector == Craft_Controller_Selector.Craft_Select.FUSION) {
            _itemList = new List<InventoryItem>();
            // Walks the inventory of the character at characterIndex and keeps each entry that
            // passes CheckFusionItemType.
            for (int i = 0; i < character_manager._playerList[character_manager.characterIndex]._inventoryItemList.Count; i++) {
                if (CheckFusionItemType(character_manager._playerList[character_manager.characterIndex]._inventoryItemList[i], type)) { _itemList.Add(character_manager._playerList[character_manager.characterIndex]._inventoryItemList[i]); }
            }
        }

        UpdateItemInList(type);
    }

    /// <summary>
    /// Rebuilds the grid from the current list: rows are taken from the pool in order, unused
    /// pooled rows are parked, and the scroll panel is placed at the saved or default height.
    /// </summary>
    private void UpdateItemInList(string type) {
        finishUpdateItemInList = false;
        itemListInGridIndex = 0;

        if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.ALCHEMY) {
            // The flags are indexed by position after the sort below, not by the original
            // position.
            bool[] canAlchemyCheck = new bool[_craftList.Count];

            int headIndex = 0;

            CraftItem alchemy_Item_Tmp;

            // Stable partition: each craftable recipe is moved to slot headIndex and the recipes
            // in between shift down by one, so the craftable and non-craftable groups each keep
            // their order. Example: [A, b, C] with A and C craftable becomes [A, C, b] with flags
            // [true, true, false].
            for (int i = 0; i < _craftList.Count; i++)
            {
                bool isAlchemyAble = alchemyAndFusionManager.CanAlchemy(_craftList[i]) == "success";

                if (isAlchemyAble)
                {
                    canAlchemyCheck[headIndex] = true;

                    alchemy_Item_Tmp = _craftList[i];
                    _craftList.RemoveAt(i);

                    _craftList.Insert(headIndex++, alchemy_Item_Tmp);
                }
            }
            
            for (int i = 0; i < _craftList.Count; i++) {
                Craft_Controller_Item UICraftItem = AddItemToListAndGrid(_craftList[i]._result_item_id);
                bool isCanAlchemy = canAlchemyCheck[i];

                UICraftItem.panelType = Craft_Controller_Item.PanelType.Alchemy;
                UICraftItem.SetCraftItemSlotWithCraftItem(_craftList[i], isCanAlchemy);
            }
        } else if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.FUSION) {
            for (int i = 0; i < _itemList.Count; i++) {
                Craft_Controller_Item UICraftItem = AddItemToListAndGrid(_itemList[i]._item_id);
                UICraftItem.panelType = Craft_Controller_Item.PanelType.Fusion;
                UICraftItem.SetCraftItemSlotWithInventoryItem(_itemList[i], false);
            }
        }

        // Rows that were not used in this rebuild go to backupList and are reset to the origin,
        // which keeps them out of the grid layout.
        for (int i = itemListInGridIndex; i < itemListInGrid.Count; i++) {
            itemListInGrid[i].transform.SetParent(backupList);
            itemListInGrid[i].transform.localPosition = Vector3.zero;
        }

        // The grid is re-enabled to lay out the rows again, and SpringPanel is turned off so the
        // position set below is not animated away.
        grid.GetComponent<UIGrid>().enabled = true; gridPanel.GetComponent<SpringPanel>().enabled = false;

        // The clip offset always mirrors the panel height minus 40: the default 140 gives -180,
        // and a saved height of 300 gives -340. oldPosY is set back to 0 after use, so only the
        // first rebuild after a craft restores it.
        if (oldPosY == 0) { gridPanel.transform.localPosition = new Vector3(0, 140, 0); gridPanel.clipOffset = new Vector2(0, -180); }
        else { gridPanel.transform.localPosition = new Vector3(0, oldPosY, 0); gridPanel.clipOffset = new Vector2(0, oldPosY * -1 - 40); oldPosY = 0; }
        finishUpdateItemInList = true;
    }

    /// <summary>
    /// Hands out the next row for itemId: a pooled row is renamed and moved back under grid,
    /// otherwise a new row is cloned from the prefab and added to the pool. The index is bumped in
    /// both cases, and row names follow "ItemSlot&lt;index&gt;-&lt;itemId&gt;".
    /// </summary>
    private Craft_Controller_Item AddItemToListAndGrid(string itemId) {
        Craft_Controller_Item itemSlot;
        if (itemListInGridIndex < itemListInGrid.Count) {
            itemListInGrid[itemListInGridIndex].gameObject.name = "ItemSlot" + itemListInGridIndex + "-" + itemId;
            itemListInGrid[itemListInGridIndex].transform.SetParent(grid);

            itemSlot = itemListInGrid[itemListInGridIndex++];
        } else {
            GameObject UIRow = NGUITools.AddChild(grid.gameObject, TOWN_UI_ROW);
            UIRow.name = "ItemSlot" + (itemListInGridIndex++) + "-" + itemId;

            Craft_Controller_Item ctrItem = UIRow.GetComponent<Craft_Controller_Item>();

            // New rows get an Alchemy panel type and fetch their components while
            // isFinishInitialList is false; the caller sets the real panel type afterwards in both
            // cases.
            if (isFinishInitialList == false) {
                ctrItem.panelType = Craft_Controller_Item.PanelType.Alchemy;
                ctrItem.GetAllComponent();
            }

            itemListInGrid.Add(ctrItem);
            itemSlot = ctrItem;
        }

        return itemSlot;
    }

    //Alchemy
    public CraftItem GetCraftItemBySphereId(string sphereId) {
        ConditionGroup alchemyConditionGroup = condition_manager.GetConditionGroupFromAllConditionGroupByTypeValueAmount("own_item", sphereId, "3", "op_and");
        CraftItem alchemyItem = craft_manager.GetCraftItemByConditionGroupId(alchemyConditionGroup._id);

        return alchemyItem;
    }

    /// <summary>
    /// Same lookup for a list of materials, each needed with amount "1"; returns null when no
    /// condition groups are found.
    /// </summary>
    CraftItem GetAlchemyItemByMaterialList(List<string> material) {
        List<ConditionGroup> alchemyConditionGroup = condition_manager.GetConditionGroupListFromAllConditionGroupByTypeValueListAmountList("own_item", material, "1", "op_and");
        CraftItem alchemyItem = null;
        if (alchemyConditionGroup != null)
            alchemyItem = craft_manager.GetCraftItemByConditionGroupList(alchemyConditionGroup);

        return alchemyItem;
    }

    /// <summary>
    /// An item can be fused only if its id is non-empty, it is not equipped, at least 3 copies are
    /// neither equipped nor in another slot, its item data exists with exactly this type and a
    /// level below 6, and no entry with the same id is in _itemList yet, so each id is listed once.
    /// </summary>
    bool CheckFusionItemType(InventoryItem item, string type) {
        // Checking can't equip item or item in otherItemList
        bool isCanFusion = false;
        if (item._item_id != string.Empty && !item._equipStatus && inventory_manager.FindAllItemAmountWithNotEquipAndNotInOtherSlot(item._item_id, character_manager.GetCurrentPlayerCharacter()._inventoryItemList, equipItemInOtherItemList) >= 3) {
            Item currentItem = item_manager._list.Find(x => x._id.Equals(item._item_id));
            if (currentItem != null && currentItem._type.Equals(type) && int.Parse(currentItem._lv) < 6 && _itemList.FindIndex(x => x._item_id.Equals(item._item_id)) == -1)
                isCanFusion = true;
        }

        return isCanFusion;
    }

    /// <summary>
    /// Stores the recipe and the chosen inventory item for later calls and fades the NPC out.
    /// </summary>
    public void SetCraftItemData(CraftItem craftItem, InventoryItem selectedItem)
    {
        currentAlchemyItem = craftItem;
        selectInventoryItem = selectedItem;
        TweenAlpha.Begin(NPC.gameObject, 0.1f, 0);
    }

    /// <summary>
    /// Relies on selectInventoryItem having been set by SetCraftItemData.
    /// </summary>
    public void SetCraftMaterial(CraftItem craftItem)
    {
        craftMaterailController.SetupSphere(craftItem, selectInventoryItem);
    }

    /// <summary>
    /// Shows the material plate for the recipe, makes it the current recipe, and places the detail
    /// panel 200 units to the right.
    /// </summary>
    public void SetAlchemyItemData(CraftItem selectedItem) {
        TweenAlpha.Begin(craftMaterailController.gameObject, 0.2f, 1);
        TweenAlpha.Begin(NPC.gameObject, 0.2f, 0);
        
        craftMaterailController.SetupMaterial(selectedItem, string.Empty);
        
        currentAlchemyItem = selectedItem;
        miscDetailPanel.Set_ItemDetailWithAlchemyItem(currentAlchemyItem, true);
        miscDetailPanel.transform.localPosition = new Vector3(200, 0, 0);
    }

    /// <summary>
    /// Only alchemy can buy missing materials. Only the first missing entry is priced and offered:
    /// its gem price times the amount, for example 5 gems times 2 pieces gives 10 diamonds. The
    /// purchase runs only when OK is pressed.
    /// </summary>
    public void PrepareAlchemy(string materialId = "") {
        if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.ALCHEMY)
        {
           // Check not item don't have item in bag and have enough diamond to buy
            List<ItemAmount> buyMaterialList = craftMaterailController.Get_NotHaveMaterialList(materialId);
            if (buyMaterialList != null && buyMaterialList.Count > 0)
            {
                Item searchingItem = item_manager.Find_Item(buyMaterialList[0].getItemId().ToString());
                if (searchingItem != null)
                {
                    popup_setting.SettingPopup(string.Empty, string.Concat(Localization.Get("label_wanttouse"), " ", (int.Parse(searchingItem._gemPrice) * buyMaterialList[0].getAmount()), " ", Localization.Get("label_Diamond"), " ", Localization.Get("label_toadd"), " ", GameWordingUtility.Get_ItemLocalize(searchingItem._name, searchingItem._lv), "[", buyMaterialList[0].getAmount(), "] ", Localization.Get("label_questionmark")), true, false);
                    popup_setting.PlayTweenScale(true);

                    // The lambda captures the whole missing list, so the purchase request sends
                    // every missing entry even though the prompt prices only the first one.
                    popup_setting.SettingOKButton_OnClickEvent(() => { PrepareAlchemyProcess(buyMaterialList); });
                }
                else
                {
                    popup_setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage("invalidItemId"), false, false);
                    popup_setting.PlayTweenScale(true);
                }
            }
            else
            {
                Debug.Log("Item isn't ingredient");
                popup_setting.SettingPopup(string.Empty, "Item isn't ingredient.", false, false);
                popup_setting.PlayTweenScale(true);
            }
        }
        else
        {
            Debug.Log("Fusion Cannot buy item");
            popup_setting.SettingPopup(string.Empty, "Cannot buy this item.", false, false);
            popup_setting.PlayTweenScale(true);
        }
    }

    /// <summary>
    /// Registers this controller with the shop service before sending the gem purchase for the
    /// missing ingredients.
    /// </summary>
    public void PrepareAlchemyProcess(List<ItemAmount> buyMaterialList) {

        shop_service.SetAlchemyController(this);
        shop_service.SetMaterialShopId();
        shop_service.sendBuyLackIngredientWithGem(buyMaterialList);
    }

    /// <summary>
    /// On success the current recipe is set up again, so the plate shows the newly bought
    /// materials, and the diamond count is refreshed.
    /// </summary>
    public void PrepareAlchemyResult(bool isSuccess) {
        if (isSuccess) {
            SetAlchemyItemData(currentAlchemyItem);
            diamondTab.SetValue();
        } else {
            Debug.Log("Not have item");
        }
    }

    /// <summary>
    /// Saves the grid scroll height first so the list can come back to it, then checks the recipe.
    /// With GAME_MODE "CLIENT" or unset the craft is processed locally and its result drives a cut
    /// scene; in any other mode the request goes through craft_service with this controller passed
    /// in.
    /// </summary>
    public void StartAlchemyItem() {
        if (!isAlchemy) {
            oldPosY = gridPanel.transform.localPosition.y;

            isAlchemy = true;
            string alchemyMessage = alchemyAndFusionManager.CanAlchemy(currentAlchemyItem);

            if (alchemyMessage == "success") {

                if (PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
                    if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.ALCHEMY)
                    {
                        // Taken before the process adds the result, so Alchemy_Cut_Scene can
                        // compute how many were gained.
                        oldResultItemAmount = alchemyAndFusionManager.GET_InvItemAmount(currentAlchemyItem._result_item_id);
                        StartCoroutine(Alchemy_Cut_Scene(alchemyAndFusionManager.AlchemyItemProcess(currentAlchemyItem)));
                    }
                    else
                    {
                        StartCoroutine(Fusion_Cut_Scene(alchemyAndFusionManager.AlchemyItemProcess(currentAlchemyItem)));
                    }
                } else {
                    if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.ALCHEMY)
                    {
                        oldResultItemAmount = alchemyAndFusionManager.GET_InvItemAmount(currentAlchemyItem._result_item_id);
                        craft_service.sendAlchemyItem(currentAlchemyItem._id, this, "alchemy");
                    }
                    else if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.FUSION)
                    {
                        craft_service.sendAlchemyItem(currentAlchemyItem._id, this, "fusion");
                    }
                }
            } else {
                // A refused craft clears the guard at once and shows the refusal reason.
                isAlchemy = false;
                popup_setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(alchemyMessage), false, false);
                popup_setting.PlayTweenScale(true);
            }
        }
    }

    /// <summary>
    /// Plays the cooking sequence: fade to black, start sounds, switch to the cut scene cameras,
    /// spawn the pot effects, reveal the result card, play fireworks if isSuccess, then wait for
    /// isFinishAlchemy before restoring the screen and reloading the list.
    /// </summary>
    public IEnumerator Alchemy_Cut_Scene(bool isSuccess) {
        Item resultItem = atlas_controller.Get_ItemWithItemId(currentAlchemyItem._result_item_id);
        alchemy_recieve_label.text = Localization.Get("label_youhavereceive") + " " + GameWordingUtility.Get_ItemLocalize(resultItem._name, resultItem._lv);

        Analytic_Controller.CookItem(GameWordingUtility.Get_ItemLocalizeWithEndLanguage(resultItem._name, resultItem._lv));

        TweenAlpha.Begin(blackFade, 0.25f, 1);

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.SHOP_COOKING_LOOP, true, 0));
        SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.SHOP_COOKING_PROCESS);
        StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.SHOP_01_SUCCESS, 1.5f));

        UI_Camera.enabled = false;
        AC_Cutscene_Camera.enabled = true;
        AC_2D_Camera.enabled = true;

        // Both effect objects are destroyed one second after the player closes the scene.
        GameObject Alchemy_Flame_Effect = Instantiate(Resources.Load("Prefabs/CutScene/Alchemy/Effect_Alchemy", typeof(GameObject))) as GameObject;
        Alchemy_Flame_Effect.transform.position = new Vector3(6, 0, 0);

        GameObject Alchemy_Pot = Instantiate(Resources.Load("Prefabs/CutScene/Alchemy/Alchemy_Tool", typeof(GameObject))) as GameObject;
        Alchemy_Pot.transform.position = new Vector3(6, 0, 0);

        yield return new WaitForSeconds(2.4f);

        alchemy_recieve_rank.enabled = false;

        iTween.ScaleTo(alchemy_recieve_rank.gameObject, iTween.Hash("scale", new Vector3(1.8f, 1.8f, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));

        alchemy_recieve_label.transform.parent.localPosition = new Vector3(0, -175, 100);

        StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(resultItem, (x) => { alchemy_recieve_sprite.atlas = x; }));
        alchemy_recieve_sprite.spriteName = atlas_controller.SelectItemIconSpriteName(resultItem);
        alchemy_rank_label.text = resultItem._rarity.ToUpper();
        atlas_controller.SetGradientLabelByRank(alchemy_rank_label, resultItem._rarity);

        // The amount is shown only for recipes that can give more than one. A fixed range shows
        // the fixed count; otherwise the count gained is shown, for example 4 before and 7 after
        // gives "(3)", and nothing is shown when the count did not grow.
        if (currentAlchemyItem._max_amount > 1)
        {
            if (currentAlchemyItem._min_amount == currentAlchemyItem._max_amount)
            {
                alchemy_recieve_label.text += " (" + currentAlchemyItem._min_amount + ")";
            }
            else
            {
                int newResultItemAmount = alchemyAndFusionManager.GET_InvItemAmount(currentAlchemyItem._result_item_id);
                if (newResultItemAmount - oldResultItemAmount > 0)
                    alchemy_recieve_label.text += " (" + (newResultItemAmount - oldResultItemAmount) + ")";
            }
        }

        AL_Header_Label.text = "COOK";
        AL_Result_Sprite.spriteName = "text_success";
        AL_Result_Sprite.MakePixelPerfect();


        // Alpha is set to 0 before the 3x scale and position are applied, so the panel then fades
        // in while shrinking to normal size.
        TweenAlpha.Begin(Alchemy_Result_Panel, 0, 0);

        Alchemy_Result_Panel.transform.localPosition = new Vector3(0, 150, 200);
        Alchemy_Result_Panel.transform.localScale = new Vector3(3, 3, 1);

        TweenAlpha.Begin(Alchemy_Result_Panel, 0.3f, 1);
        iTween.ScaleTo(Alchemy_Result_Panel, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.4f, "easetype", iTween.EaseType.easeInQuint));

        TweenScale.Begin(alchemy_recieve_label.transform.parent.gameObject, 0.1f, new Vector3(1, 1, 1));

        yield return new WaitForSeconds(0.3f);

        if (isSuccess)
        {
            // 14 fireworks in total. The waits alternate between 0.1 and 0.2 seconds, because 0.2
            // mod 0.2 gives 0 and 0.1 mod 0.2 stays 0.1, so the loop lasts about 1.9 seconds.
            float delay = 0;
            for (int i = 0; i < 13; i++)
            {
                delay += 0.1f;
                random_Firework();

                yield return new WaitForSeconds(delay);
                delay %= (0.1f * 2);
            }
            random_Firework();
        }

        yield return new WaitForSeconds(1f);

        TweenAlpha.Begin(Alchemy_Result_Panel, 0.3f, 0);
        // Holds the cut scene until CheckAlchemyScene is called; all clean-up below waits for it.
        yield return new WaitUntil(() => isFinishAlchemy);

        UI_Camera.enabled = true;
        AC_Cutscene_Camera.enabled = false;
        AC_2D_Camera.enabled = false;

        TweenAlpha.Begin(blackFade, 0.2f, 0);

        Destroy(Alchemy_Flame_Effect, 1);
        Destroy(Alchemy_Pot, 1);

        TweenScale.Begin(alchemy_recieve_label.transform.parent.gameObject, 0.1f, new Vector3(1, 0, 1));

        iTween.ScaleTo(alchemy_recieve_rank.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
        
        StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.SHOP_COOKING_LOOP, false, 0));
        // Reloads with the last type, so counts and craftable flags reflect what was used and
        // gained, and the saved scroll height is applied.
        GET_ItemListFromInventory(oldType);

        miscDetailPanel.ClosePanel();

        moneyTab.SetValue();
        diamondTab.SetValue();

        ResetMaterialList();

        // Both flags are reset last, so a new craft cannot start until clean-up is done.
        isFinishAlchemy = false;
        isAlchemy = false;
    }

    /// <summary>
    /// Fusion version of the cut scene: it uses the fusion camera and its animation, one process
    /// effect, fades the item sprite in from transparent, stops its loop sound before the
    /// fireworks, and closes the equipment detail panel instead of the misc one.
    /// </summary>
    public IEnumerator Fusion_Cut_Scene(bool isSuccess) {
        Item resultItem = atlas_controller.Get_ItemWithItemId(currentAlchemyItem._result_item_id);
        alchemy_recieve_label.text = Localization.Get("label_youhavereceive") + " " + GameWordingUtility.Get_ItemLocalize(resultItem._name, resultItem._lv);

        Analytic_Controller.FusionItem(GameWordingUtility.Get_ItemLocalizeWithEndLanguage(resultItem._name, resultItem._lv));

        TweenAlpha.Begin(blackFade, 0.25f, 1);

        yield return new WaitForSeconds(0.3f);

        StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.SHOP_FUSION_LOOP, true, 0));
        SoundManager.PlaySFX_Blunt(Game_Sound_Manager.AudioIndex.SHOP_FUSION_PROCESS);
        StartCoroutine(SoundManager.PlaySFX_Bot_Atk_WithDelay(Game_Sound_Manager.AudioIndex.SHOP_01_SUCCESS, 2.5f));

        UI_Camera.enabled = false;
        FS_Cutscene_Camera.enabled = true;
        AC_2D_Camera.enabled = true;

        FS_Cutscene_Camera.transform.parent.parent.GetComponent<Animation>().Play("Fusion_Cam_Play");

        GameObject Fusion_Effect = null;

        Fusion_Effect = Instantiate(Resources.Load("Prefabs/CutScene/Fusion/Fusion_Process", typeof(GameObject))) as GameObject;
        Fusion_Effect.transform.position = new Vector3(-20, 0, 0);

        yield return new WaitForSeconds(3.5f);

        alchemy_recieve_rank.enabled = false;

        // Alpha starts at 0 so the TweenAlpha below can fade the icon in.
        alchemy_recieve_sprite.color = new Color(1, 1, 1, 0);

        iTween.ScaleTo(alchemy_recieve_rank.gameObject, iTween.Hash("scale", new Vector3(1.8f, 1.8f, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
        TweenAlpha.Begin(alchemy_recieve_sprite.gameObject, 0.5f, 1);

        alchemy_recieve_label.transform.parent.localPosition = new Vector3(0, -175, 100);

        StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(resultItem, (x) => { alchemy_recieve_sprite.atlas = x; }));
        alchemy_recieve_sprite.spriteName = atlas_controller.SelectItemIconSpriteName(resultItem);
        alchemy_rank_label.text = resultItem._rarity.ToUpper();
        atlas_controller.SetGradientLabelByRank(alchemy_rank_label, resultItem._rarity);

        AL_Header_Label.text = "FUSION";
        AL_Result_Sprite.spriteName = "text_success";
        AL_Result_Sprite.MakePixelPerfect();

        TweenAlpha.Begin(Alchemy_Result_Panel, 0, 0);

        Alchemy_Result_Panel.transform.localPosition = new Vector3(0, 150, 200);
        Alchemy_Result_Panel.transform.localScale = new Vector3(3, 3, 1);

        TweenAlpha.Begin(Alchemy_Result_Panel, 0.3f, 1);
        iTween.ScaleTo(Alchemy_Result_Panel, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.4f, "easetype", iTween.EaseType.easeInQuint));

        StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.SHOP_FUSION_LOOP, false, 0));

        TweenScale.Begin(alchemy_recieve_label.transform.parent.gameObject, 0.1f, new Vector3(1, 1, 1));

        yield return new WaitForSeconds(0.3f);

        if (isSuccess)
        {
            float delay = 0;
            for (int i = 0; i < 13; i++)
            {
                delay += 0.1f;
                random_Firework();

                yield return new WaitForSeconds(delay);
                delay %= (0.1f * 2);
            }
            random_Firework();
        }

        yield return new WaitForSeconds(1f);

        TweenAlpha.Begin(Alchemy_Result_Panel, 0.3f, 0);
        yield return new WaitUntil(() => isFinishAlchemy);

        UI_Camera.enabled = true;
        AC_Cutscene_Camera.enabled = false;
        AC_2D_Camera.enabled = false;
        FS_Cutscene_Camera.enabled = false;

        TweenAlpha.Begin(blackFade, 0.2f, 0);

        Destroy(Fusion_Effect, 1);

        TweenScale.Begin(alchemy_recieve_label.transform.parent.gameObject, 0.1f, new Vector3(1, 0, 1));
        iTween.ScaleTo(alchemy_recieve_rank.gameObject, iTween.Hash("scale", new Vector3(0, 0, 0), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));

        StartCoroutine(SoundManager.PlaySFX_Loop(Game_Sound_Manager.AudioIndex.SHOP_BLACKSMITH_LOOP, false, 0));
        GET_ItemListFromInventory(oldType);
        itemDetailPanel.ClosePanel();
        
        moneyTab.SetValue();
        diamondTab.SetValue();

        ResetMaterialList();

        isFinishAlchemy = false;
        isAlchemy = false;
    }

    /// <summary>
    /// Spawns one firework under the result panel's parent at a random point, x from -350 to 349
    /// and y from 0 to 119.
    /// </summary>
    void random_Firework() {
        int X = UnityEngine.Random.Range(-350, 350);
        int Y = UnityEngine.Random.Range(0, 120);

        GameObject Effect_Success_fireWork = (Instantiate(Resources.Load("Prefabs/Effect/Effect_Success_fireWork")) as GameObject);
        Effect_Success_fireWork.transform.parent = Alchemy_Result_Panel.transform.parent;
        Effect_Success_fireWork.transform.localPosition = new Vector3(X, Y, 200f);
    }

    public void ResetMaterialList()
    {
        craftMaterailController.ClearPlate();
    }

    /// <summary>
    /// Stores the type the list reloads from when it is later called with an empty string.
    /// </summary>
    void SetOldType(string type) {
        if (oldType != type) { oldType = type; }
    }

    /// <summary>
    /// Takes effect on the next list load; an empty string switches back to broad Contains
    /// matching.
    /// </summary>
    public void SetSubType(string type) {
        subType = type;
    }

    /// <summary>
    /// Lets the cut scenes, which are waiting on isFinishAlchemy, go on to clean up.
    /// </summary>
    public void CheckAlchemyScene() {
        isFinishAlchemy = true;
    }

    #region Notice

    /// <summary>
    /// Shows the skill point badge with its count only when the current character's points, parsed
    /// from a string, are above zero.
    /// </summary>
    void ShowStatusNotice() {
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

    /// <summary>
    /// The town shop badge is shown when either a blacksmith refine is possible or the PlayerPrefs
    /// unlock flag equals 1.
    /// </summary>
    void ShowTownShopNotice() {
        bool isCanBlacksmithUpgrade = character_manager.CheckCanRefineCurrentEquipment();
        blacksmithNotice.transform.parent.gameObject.SetActive(isCanBlacksmithUpgrade);

        bool isCanItemshopUnlock = PlayerPrefs.GetInt("unlocknewshop") == 1;
        itemshopNotice.transform.parent.gameObject.SetActive(isCanItemshopUnlock);

        townshopNotice.transform.parent.gameObject.SetActive(isCanBlacksmithUpgrade || isCanItemshopUnlock);
    }

    void ShowAllBasicNotice() {
        ShowStatusNotice();
        ShowTownShopNotice();
    }

    #endregion

    #region Craft_Guide
    /// <summary>
    /// Only works in alchemy mode with a non-empty id. The last character of the id is read as a
    /// 1-based slot number, so an id ending in "3" looks up material index 2 on the plate and opens
    /// the guide for it.
    /// </summary>
    public void ShowItemGuide(string itemId = "")
    {
        if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.ALCHEMY)
        {
            if (itemId != string.Empty)
            {
                int index = int.Parse(itemId.Substring(itemId.Length - 1)) - 1;
                string productId = craftMaterailController.Get_MaterialIdByIndex(index);

                materialGuideController.ShowGuide(productId);
            }
        }
    }
    #endregion

    /// <summary>
    /// Lets other code clear or set the re-entry guard that StartAlchemyItem checks.
    /// </summary>
    public void SetIsAlchemy(bool value)
    {
        isAlchemy = value;
    }

    #endregion
}
