/*
 * Drives the blacksmith screen. Start looks up managers and UI objects by scene path, fades the
 * screen in and runs an optional NPC dialog, then fills a scrolling grid with inventory items
 * filtered by the selector's craft or refine mode. The list is rebuilt by
 * GET_ItemListFromInventory, then GET_ItemListFromInventoryWithSelector, then UpdateItemInList,
 * which moves craftable entries forward and recycles row objects between the grid and a backup
 * parent. SetCraftItemData and SetBlackSmithTool store the recipe, slot and tool that
 * StartCraftItem later uses. In client mode the craft runs locally and Crafting_Cut_Scene plays
 * until CheckCraftScene lets it finish; other modes send requests through the craft service
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Craft_Controller : MonoBehaviour {

	//Load
	private GameObject							TOWN_UI_ROW;
	private ShopSystem_Service					shop_service;
	private CraftSystem_Service					craft_service;
	private CharacterManager					character_manager;
	private ItemManager							item_manager;
	private ConditionManager					condition_manager;
	private CraftManager						craft_manager;
	private ShopManager							shop_manager;
	/// <summary>
	/// Recipe stored by SetCraftItemData and read by SetBlackSmithTool, PrepareCraftResult,
	/// StartCraftItem and the cut scene; SetBlackSmithTool reads its _chance, so it must be set
	/// before a tool is chosen.
	/// </summary>
	private CraftItem							currentCraftItem;
	private Game_Analytic_Manager				Analytic_Controller;
	private GameInstantiateUtility				gameInstantiateUtility;
	private Atlas_ItemIcon_Controller			atlas_controller;
	private CraftAndRefine_Manager				craftAndRefine_manager;
	private Craft_Controller_Material			craftMaterailController;
	private Blacksmith_Tools_Controller			blackSmithToolsController;
	private ItemDetail_Setting					itemDetailPanel;
	private ShowMoneyAndDiamond					moneyTab;
	private ShowMoneyAndDiamond					diamondTab;
	private PopupPanel_Setting					Popup_Setting;
	//Cut Scene
	private UISprite							craft_recieve_rank;
	private UISprite							craft_recieve_sprite;
	private UISprite							CR_Result_Sprite;
	private UILabel								craft_recieve_label;
	private UILabel								CR_Header_Label;
	private Camera								UI_Camera;
	private Camera								BS_Cutscene_Camera;
	private GameObject							All_UIPanel;
	private GameObject							Left_Panel;
	private GameObject							Right_Panel;
	private GameObject							CirclePlatePanel;
	private GameObject							WeaponPanel;
	private GameObject							Craft_Refine_Result_Panel;
	private GameObject							blackFade;
	private StoryManager						storyManager;
	//Scroll_Panel
	private List<Craft_Controller_Item>			itemListInGrid;
	private UIPanel								gridPanel;
	private Transform							backupList;
	private Transform							grid;
	private TutorialController					Tutorial_Controller;
	//System
	public Button_Home_Lock[]					eventButton;
	private string 								currentSelectedSlotId;
	/// <summary>
	/// Tool id passed to CanCraft and the craft calls; SetBlackSmithTool treats null or empty as no
	/// tool.
	/// </summary>
	private string 								currentBlackSmithTool;
	/// <summary>
	/// Guard that stops a second craft from starting. It is set in StartCraftItem and cleared on a
	/// CanCraft failure, at the end of the cut scene, or through SetIsCrafting.
	/// </summary>
	private bool								isCrafting;
	private bool								isFinishInitialList;
	private int 								itemListInGridIndex;
	/// <summary>
	/// Count of the result item owned just before a craft. The cut scene subtracts it from the new
	/// count to show how many were gained.
	/// </summary>
	private int 								oldResultItemAmount;
	/// <summary>
	/// Scroll Y saved when a craft starts. UpdateItemInList restores it once and resets it to zero;
	/// zero means the default offset is used.
	/// </summary>
	private float 								oldPosY;
	//Public
	public List<InventoryItem>					_itemList;
	public CraftMaterialGuide_Controller		materialGuideController;
	public Craft_Controller_Selector			craft_controller_selector;
	/// <summary>
	/// Last non-empty list type. The cut scene reloads the list with it after a craft.
	/// </summary>
	public string 								oldType;
	/// <summary>
	/// Set by CheckCraftScene; the cut scene waits on it before handing control back to the UI.
	/// </summary>
	public bool									isFinishCraft;
	/// <summary>
	/// False while UpdateItemInList is rebuilding the grid; Get_FinishUpdateItemInList reports it.
	/// </summary>
	public bool									finishUpdateItemInList;
	//Status Notice
	public UILabel 								statusNoticeLabel;
	//TownShop Notice
	public UILabel 								townshopNotice;
	public UILabel 								blacksmithNotice;
	public UILabel 								itemshopNotice;
	//NPC
	private UISprite							NPC;
	private UISprite							BlackFade;
	//Sound
	private Game_Sound_Manager                  SoundManager;

	// Use this for initialization
	void Start() {

		//Load
		TOWN_UI_ROW				= (GameObject)Resources.Load("Prefabs/Craft/Town_Craft_UI_Row", typeof(GameObject));
		// Each lookup depends on an object existing at this exact scene path. GameObject.Find
		// returns null when it is missing, and the GetComponent call that follows then throws.
		Analytic_Controller 	= GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
		shop_service			= GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
		craft_service			= GameObject.Find("Game_Service_Manager").GetComponentInChildren<CraftSystem_Service>();

		Transform gameSystemManager		= GameObject.Find("Game_System_Manager").transform;
		character_manager				= gameSystemManager.GetComponentInChildren<CharacterManager>();
		item_manager					= gameSystemManager.GetComponentInChildren<ItemManager>();
		condition_manager				= gameSystemManager.GetComponentInChildren<ConditionManager>();
		craft_manager					= gameSystemManager.GetComponentInChildren<CraftManager>();
		shop_manager					= gameSystemManager.GetComponentInChildren<ShopManager>();
		Tutorial_Controller				= gameSystemManager.GetComponent<TutorialController>();
		storyManager					= gameSystemManager.GetComponentInChildren<StoryManager>();

		gameInstantiateUtility			= gameSystemManager.GetComponent<GameInstantiateUtility>();

		craftAndRefine_manager          = GetComponent<CraftAndRefine_Manager>();

		//>
		Transform UI_Root					= GameObject.Find("UI Root/Camera").transform;
		UI_Camera							= UI_Root.GetComponent<Camera>();
		atlas_controller					= UI_Root.GetComponent<Atlas_ItemIcon_Controller>();
		craft_controller_selector			= UI_Root.Find("UI_Panel/Shop_Mode").GetComponent<Craft_Controller_Selector>();
		craftMaterailController				= UI_Root.Find("UI_Panel/CirclePlatePanel").GetComponent<Craft_Controller_Material>();
		blackSmithToolsController			= UI_Root.Find("Percentage_Frame/Select_Item_Frame").GetComponent<Blacksmith_Tools_Controller>();
		//Money,Diamond,Notice panel
		moneyTab							= UI_Root.Find("Left_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
		diamondTab							= UI_Root.Find("Left_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
		Popup_Setting						= UI_Root.Find("Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		//Scroll_Panel
		backupList							= UI_Root.Find("Item_Panel/BackupList").transform;
		grid								= UI_Root.Find("Item_Panel/ItemList/Scroll_Panel/UIGrid").transform;
		gridPanel							= grid.transform.parent.GetComponent<UIPanel>();
		//NPC
		All_UIPanel							= UI_Root.Find("UI_Panel").gameObject;
		Left_Panel							= UI_Root.Find("Left_Panel").gameObject;
		Right_Panel							= UI_Root.Find("Right_Panel").gameObject;
		CirclePlatePanel					= UI_Root.Find("UI_Panel/CirclePlatePanel").gameObject;
		WeaponPanel							= UI_Root.Find("Item_Panel/ItemList").gameObject;
		blackFade							= UI_Root.Find("Black/Black_fade").gameObject;
		BlackFade							= blackFade.GetComponent<UISprite>();
		NPC									= UI_Root.Find("Character_Panel/NPC").GetComponent<UISprite>();

		//Cut scene
		BS_Cutscene_Camera					= GameObject.Find("Camera_BlackSmith/Camera").GetComponent<Camera>();
		// Only the UI camera renders until the cut scene swaps the two cameras.
		BS_Cutscene_Camera.enabled			= false;
		Transform BS_Cutscene_UI_Root		= BS_Cutscene_Camera.transform.Find("UI Root").transform;
		CR_Result_Sprite					= BS_Cutscene_UI_Root.Find("Craft_Refine_Result_Panel/CR_Result_Sprite").GetComponent<UISprite>();
		CR_Header_Label						= BS_Cutscene_UI_Root.Find("Craft_Refine_Result_Panel/CR_Header_Label").GetComponent<UILabel>();
		craft_recieve_label					= BS_Cutscene_UI_Root.Find("Pop_Up_Message/Label").GetComponent<UILabel>();
		craft_recieve_rank					= BS_Cutscene_UI_Root.Find("Item_Frame").GetComponent<UISprite>();
		craft_recieve_sprite				= craft_recieve_rank.transform.Find("Item_Sprite").GetComponent<UISprite>();
		Craft_Refine_Result_Panel			= BS_Cutscene_UI_Root.Find("Craft_Refine_Result_Panel").gameObject;

		//Sound
		SoundManager						= GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();

		//Initial
		itemListInGrid		= new List<Craft_Controller_Item>();

		// Fades the black overlay out after the first frame. NPC_Conversation waits on that
		// overlay's alpha reaching 0 before it brings the NPC in.
		StartCoroutine(InitialItemInList());
		// A duration of 0 makes these panels transparent at once, so initUI can fade them in
		// later.
		TweenAlpha.Begin(All_UIPanel, 0f, 0f);
		TweenAlpha.Begin(Left_Panel, 0f, 0f);
		TweenAlpha.Begin(Right_Panel, 0f, 0f);
		TweenAlpha.Begin(CirclePlatePanel, 0f, 0f);
		moneyTab.SetValue();
		diamondTab.SetValue();

		StartCoroutine(NPC_Conversation());
	}

	/// <summary>
	/// Short-circuits on the flag first, so _itemList, which is null until the first list load, is
	/// only read once a rebuild has completed.
	/// </summary>
	public bool Get_FinishUpdateItemInList() {
		return finishUpdateItemInList && _itemList.Count > 0;
	}

	/// <summary>
	/// Moves only the first entry with this id to the front, then rebuilds the grid as "weapon"
	/// whatever oldType holds. UpdateItemInList re-sorts afterwards, so equipped or craftable
	/// entries can still be placed ahead of it.
	/// </summary>
	public bool SwapItemToFirstObject(string itemId) {
		bool isTutorialSuccess = false;
		var tutorialItem = _itemList.Find(x=>x._item_id == itemId);
		if(tutorialItem != null) {
			_itemList.Remove(tutorialItem);
			_itemList.Insert(0, tutorialItem);
			UpdateItemInList("weapon");
			isTutorialSuccess = true;
		}
		return isTutorialSuccess;
	}

	/// <summary>
	/// Returns null when the index is past the pool. A negative index throws
	/// ArgumentOutOfRangeException from the list indexer.
	/// </summary>
	public GameObject Get_SelectObjectInList(int index) {
		GameObject tutorialObject = null;
		if (index < itemListInGrid.Count) {
			tutorialObject = itemListInGrid[index].gameObject;
		}
		return tutorialObject;
	}

	//Initial Function
	private IEnumerator NPC_Conversation() {
		//NPC
		yield return new WaitUntil(() => BlackFade.alpha == 0);
		// Slides the NPC in once the overlay is fully faded. initUI later nudges it to x -220 and
		// scales it up.
		iTween.MoveTo(NPC.gameObject, iTween.Hash("position", new Vector3(-240, -325, 0), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
        TweenAlpha.Begin(NPC.gameObject, 0.5f, 1f);

        // The dialog plays only when the tutorial NPC is not active and the stored flag reads
        // "true". Afterwards the flag is set to "false", so the dialog does not repeat until
        // something stores "true" again.
        if (!Tutorial_Controller.isActiveNpc && PlayerPrefs.GetString("Reset_NPC_BLACKSMITH") == "true") {
			string tempDialog = string.Empty;
			// The integer Random.Range excludes its upper bound, so this picks 1, 2 or 3, one
			// value for each dialog key below.
			int randomDialog = UnityEngine.Random.Range(1, 4);
			if(randomDialog == 1) {
				tempDialog = "NPC_donato_welcome01";
			}
			if(randomDialog == 2) {
				tempDialog = "NPC_donato_tips01";
			}
			if(randomDialog == 3) {
				tempDialog = "NPC_donato_tips02";
			}
			storyManager.CreateStoryObject("" + tempDialog);
			// Holds the coroutine until CheckStoryFinish returns false. The flag reset and initUI
			// run only after that.
			yield return new WaitUntil (() => storyManager.CheckStoryFinish() == false);
			PlayerPrefs.SetString("Reset_NPC_BLACKSMITH", "false");
			// Both branches end in initUI, so the UI appears whether or not the dialog ran.
			initUI();
		} else {
			initUI();
		}

		yield return new WaitForSeconds(0f);
	}

    /// <summary>
    /// Refreshes the notice badges, loads the weapon list, animates the NPC and panels in, then
    /// passes the player's tutorial progress to each event button so it can update its lock state.
    /// </summary>
    public void initUI()
    {
		ShowAllBasicNotice();

		// Show list from inventory
		GET_ItemListFromInventory("weapon");
		iTween.MoveTo(NPC.gameObject, iTween.Hash("position", new Vector3(-220, -325, 0), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		iTween.ScaleTo(NPC.gameObject, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 0), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		TweenAlpha.Begin(All_UIPanel, 0.1f, 1f);
		TweenAlpha.Begin(Left_Panel, 0.1f, 1f);
		TweenAlpha.Begin(Right_Panel, 0.1f, 1f);
		TweenPosition.Begin(WeaponPanel, 0.3f, new Vector3(200f, -50f, 0f));
        
		for(int i = 0; i < eventButton.Length; i++) {
			eventButton[i].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
		}
	}

	// GET Item with "selector" function
	public void GET_ItemListFromInventory(string type) {
		// An empty type leaves oldType unchanged but is still used to filter. In craft mode it
		// matches every recipe, because Contains("") is true; in refine mode it matches only items
		// whose type is empty.
		if(type != string.Empty) {
			SetOldType(type);
		}
		GET_ItemListFromInventoryWithSelector(type, craft_controller_selector.craft_select);
	}

	// GET Item
	private void GET_ItemListFromInventoryWithSelector(string type, Craft_Controller_Selector.Craft_Select selector) {
		// The list is rebuilt from scratch on every call. In refine mode equipped items are added
		// first, which the equipped-first sort in UpdateItemInList relies on.
		_itemList = new List<InventoryItem>();

		//For not craft item will add to temp list.
		if(selector == Craft_Controller_Selector.Craft_Select.REFINE) {
			//Equipped item will be shown at first,
			//GET EquipedList
			for(int i = 0; i < character_manager._playerList[character_manager.characterIndex]._equipmentItemList.Count; i++) {
				// Equipped items are checked against the same refine rules as inventory items.
				if(CheckRefineItemType(character_manager._playerList[character_manager.characterIndex]._equipmentItemList[i], type)) {
					_itemList.Add(character_manager._playerList[character_manager.characterIndex]._equipmentItemList[i]);
				}
			}
		}

		//GET iventory.
		for(int i = 0; i < character_manager._playerList[character_manager.characterIndex]._inventoryItemList.Count; i++) {
			//Craft selector.
			if(selector == Craft_Controller_Selector.Craft_Select.CRAFT) {
				// Craft mode lists only recipe items from the inventory. If the selector is in any
				// mode other than CRAFT or REFINE, the list stays empty.
				if(CheckCraftItemType(character_manager._playerList[character_manager.characterIndex]._inventoryItemList[i], type)) {
					_itemList.Add(character_manager._playerList[character_manager.characterIndex]._inventoryItemList[i]);
				}
			}   
			//Refine selector.
			else if(selector == Craft_Controller_Selector.Craft_Select.REFINE) {
				if(CheckRefineItemType(character_manager._playerList[character_manager.characterIndex]._inventoryItemList[i], type)) {
					_itemList.Add(character_manager._playerList[character_manager.characterIndex]._inventoryItemList[i]);
				}
			}
		}

		UpdateItemInList(type);
	}

	//SET Item from _itemList
	private void UpdateItemInList(string type) {
		//Initial
		finishUpdateItemInList	= false;
		// Rows are handed out again from the start of the pool.
		itemListInGridIndex		= 0;

		//Sort list
		bool[] canCraftList		= new bool[_itemList.Count];
		int isEquipIndex		= 0;
		for(int i = 0; i < _itemList.Count; i++) {
			CraftItem tempCraftItem		= GetCraftItemByRecipeId(_itemList[i]._item_id);
			// The check uses no tool. A CanCraft result of "success" marks the row as having
			// enough materials.
			bool isCraftSuccess			= craftAndRefine_manager.CanCraft(tempCraftItem, "", (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE)) == "success";
			//If equiped, auto set first.
			if(_itemList[i]._equipStatus) {
				// Equipped entries stay where they are and extend the front block. This assumes
				// they come first in the list, as refine mode adds them.
				canCraftList[isEquipIndex]	= isCraftSuccess;
				isEquipIndex++;
				continue;
			} else {
				if(isCraftSuccess) {
					// A craftable non-equipped entry is moved to the end of the front block.
					// Entries between shift right by one, so the slot at i then holds an entry
					// already visited and no entry is skipped. Example: [A equipped, B not
					// craftable, C craftable] becomes [A, C, B] with flags [A's result, true,
					// false].
					canCraftList[isEquipIndex]	= true;
					InventoryItem tempItem	= _itemList[i];
					_itemList.RemoveAt(i);
					_itemList.Insert(isEquipIndex++, tempItem);
				}
			}
		}

		for(int i = 0; i < _itemList.Count; i++) {
			// Each call takes the next pooled row or creates one, and advances
			// itemListInGridIndex.
			Craft_Controller_Item temp	= AddItemToListAndGrid(_itemList[i]._item_id);
			bool isEnoughMaterials		= canCraftList[i];
			//Set Item
			if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE) {
				// Refine rows get the whole inventory entry; craft rows get only the item id.
				temp.panelType = Craft_Controller_Item.PanelType.Refine;
				temp.SetCraftItemSlotWithInventoryItem(_itemList[i], isEnoughMaterials);
			} else if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.CRAFT) {
				temp.panelType = Craft_Controller_Item.PanelType.Craft;
				temp.SetCraftItemSlotWithItemId(_itemList[i]._item_id, isEnoughMaterials);
			}
		}

		//Store unused Object in list
		for(int i = itemListInGridIndex; i < itemListInGrid.Count; i++) {
			itemListInGrid[i].transform.SetParent(backupList);
			itemListInGrid[i].transform.localPosition = Vector3.zero;
		}
		grid.GetComponent<UIGrid>().enabled			= true;
		// Disabling SpringPanel stops any running spring animation from overriding the position
		// set below.
		gridPanel.GetComponent<SpringPanel>().enabled = false;
		// With no saved position the panel goes to y 182 and the clip offset to -182. The two
		// values are always set as opposites so the visible region stays over the same content.
		if (oldPosY == 0) {
			gridPanel.transform.localPosition = new Vector3(0, 182f, 0);
			gridPanel.clipOffset = new Vector2(0, -182f);
		} else {
			gridPanel.transform.localPosition = new Vector3(0, oldPosY, 0);
			gridPanel.clipOffset = new Vector2 (0, oldPosY * -1f);
			// The saved position is used once, so only the rebuild that follows a craft keeps the
			// old scroll.
			oldPosY = 0;
		}

		finishUpdateItemInList = true;
	}

	private Craft_Controller_Item AddItemToListAndGrid(string itemId) {
		Craft_Controller_Item temp;
		//Check res
		if(itemListInGridIndex < itemListInGrid.Count) {
			itemListInGrid[itemListInGridIndex].name = "ItemSlot" + itemListInGridIndex + "-" + itemId;
			itemListInGrid[itemListInGridIndex].transform.SetParent(grid);
			temp = itemListInGrid[itemListInGridIndex++];
		} else {
			// The pool is exhausted, so a new row is created from the prefab under the grid and
			// added to the pool.
			GameObject itemObject			= NGUITools.AddChild(grid.gameObject, TOWN_UI_ROW) as GameObject;
			itemObject.name					= "ItemSlot" + itemListInGridIndex++ + "-" + itemId;
			Craft_Controller_Item slotObj	= itemObject.GetComponent<Craft_Controller_Item>();
			// A new row is prepared as a craft panel with GetAllComponent only while
			// isFinishInitialList is false.
			if(!isFinishInitialList) {
				slotObj.panelType = Craft_Controller_Item.PanelType.Craft;
				slotObj.GetAllComponent();
			}
			itemListInGrid.Add(slotObj);
			temp = slotObj;
		}
		return temp;
	}

	// initUI > BlackFade = 0
	private IEnumerator InitialItemInList() {
		// Waits for the end of the current frame, then fades the overlay out over 0.2 seconds.
		yield return new WaitForEndOfFrame();
		TweenAlpha.Begin(GameObject.Find("Black/Black_fade"), 0.2f, 0f);
	}

	// Load Recipe
	public void SetCraftMaterial(CraftItem craftItem, string selectedItemId) {
		craftMaterailController.SetupMaterial(craftItem, selectedItemId);
	}

	// Sets the CraftItem.
	public void SetCraftItemData(CraftItem craftItem, string selectedSlotId) {
		currentCraftItem		= craftItem;
		currentSelectedSlotId	= selectedSlotId;

		// In refine mode a new selection clears the chosen tool, refreshes the tool counts and
		// moves the tool frame on screen. The cut scene moves it back off to x -2000.
		if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE) {
			blackSmithToolsController.BST_Click(null, string.Empty, string.Empty, null);
			blackSmithToolsController.SetBlackSmithToolsAmount();
			blackSmithToolsController.transform.parent.localPosition = new Vector3(-250, 230, 0);
		}
	}

	// Sets the BlackSmithTool
	public int SetBlackSmithTool(string blackSmithToolId) {
		currentBlackSmithTool	= blackSmithToolId;
		// Adds the tool's bonus to the recipe's base chance with no cap. For example, a chance of
		// 40 with a tool bonus of "15" returns 55. int.Parse throws if the bonus text is not
		// numeric.
		int totalCraftChance	= currentCraftItem._chance;
		if (blackSmithToolId != string.Empty && blackSmithToolId != null) {
			Item blackSmithTool		= atlas_controller.Get_ItemWithItemId(blackSmithToolId);
			totalCraftChance		+= int.Parse(blackSmithTool._craft_chance_up);
		}
		return totalCraftChance;
	}

	// Check is player have material.
	public void PrepareCraft(string materialId = "") {
		// Only the first missing material is priced in the prompt, at gem price times amount, so a
		// price of "5" with 3 missing asks for 15 diamonds. Confirming sends the whole missing
		// list.
		var notHaveMaterialList	= craftMaterailController.Get_NotHaveMaterialList(materialId);
		if(notHaveMaterialList != null && notHaveMaterialList.Count > 0) {
			Item tempItem		= item_manager.Find_Item(notHaveMaterialList[0].getItemId() + string.Empty);
			if (tempItem != null) {
				Popup_Setting.SettingPopup(string.Empty, Localization.Get("label_wanttouse") + " " + (int.Parse(tempItem._gemPrice) * notHaveMaterialList[0].getAmount()) 
					+ " " + Localization.Get("label_Diamond") + " " + Localization.Get("label_toadd") + " " + GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv) 
					+ "(" + notHaveMaterialList[0].getAmount() + ") " + Localization.Get("label_questionmark"), true, false);
				Popup_Setting.PlayTweenScale(true);
				Popup_Setting.SettingOKButton_OnClickEvent(delegate { PrepareCraftProcess(notHaveMaterialList); });
			} else {
				// The missing material's id has no item record, so an error popup is shown instead
				// of the purchase prompt.
				Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage("invalidItemId"), false, false);
				Popup_Setting.PlayTweenScale(true);
			}
		} else {
			Debug.Log("Item isn't ingredient");
			// No material is missing for this id, so a plain message popup is shown.
			Popup_Setting.SettingPopup(string.Empty, "Item isn't ingredient.", false, false);
			Popup_Setting.PlayTweenScale(true);
		}
		return;
	}
	public void PrepareCraftProcess(List<com.pelroFen.chaosSphere.common.networkObject.ItemAmount> buyMaterialList) {
		// Hands this controller to the shop service and selects the material shop before sending
		// the gem purchase of the listed materials.
		shop_service.SetCraftController(this);
		shop_service.SetMaterialShopId();
		shop_service.sendBuyLackIngredientWithGem(buyMaterialList);
	}
	public void PrepareCraftResult(bool isSuccess) {
		if (isSuccess) {
			// After a successful purchase the plate is rebuilt from the stored recipe and slot, so
			// it reflects the new materials, and the diamond count is refreshed.
			SetCraftMaterial(currentCraftItem, currentSelectedSlotId);
			diamondTab.SetValue();
		} else {
			Debug.Log("Not have item");
		}
	}

	public void StartCraftItem(ItemDetail_Setting currentItemDetailPanel) {
		if(!isCrafting) {
			// The scroll position is saved before anything else, so the list rebuilt after the
			// craft returns to the same place.
			oldPosY = gridPanel.transform.localPosition.y;
			isCrafting = true;
			// Unlike the check in UpdateItemInList, this one includes the chosen tool.
			string result					= craftAndRefine_manager.CanCraft(currentCraftItem, currentBlackSmithTool, (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE));
			if(result == "success") {
				itemDetailPanel				= currentItemDetailPanel;
				// The GAME_MODE value "CLIENT", or no stored value, runs the craft locally. Any
				// other value sends the request to the craft service, and this method does not
				// start the cut scene in that case.
				if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty) {
					//BlackSmith Effect
					oldResultItemAmount			= craftAndRefine_manager.GET_InvItemAmount(currentCraftItem._result_item_id);
					StartCoroutine (Crafting_Cut_Scene(craftAndRefine_manager.CraftItemProcess (currentCraftItem, currentBlackSmithTool, currentSelectedSlotId)));
				} else if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.CRAFT) {
					oldResultItemAmount			= craftAndRefine_manager.GET_InvItemAmount(currentCraftItem._result_item_id);
					craft_service.sendCraftItem(currentCraftItem._id, currentBlackSmithTool, this);
				} else if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE) {
					// No amount is recorded before a refine, since a refine acts on the selected
					// slot's item.
					craft_service.sendRefineItem(currentCraftItem._id, currentBlackSmithTool, currentSelectedSlotId, this);
				}
			} else {
				// The guard is released so the player can try again once the popup is closed.
				isCrafting = false;
				Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(result), false, false);
				Popup_Setting.PlayTweenScale(true);
			}
		}
	}

	/// <summary>
	/// Shows the craft or the refine wording, depending on isCraft.
	/// </summary>
	public void CannotCraftItem(bool isCraft) {
		if (isCraft) {
			Popup_Setting.SettingPopup(string.Empty, "This item cannot craft.", false, false);
		} else {
			Popup_Setting.SettingPopup(string.Empty, "This item cannot refine.", false, false);
		}
		Popup_Setting.PlayTweenScale(true);
	}

	//CutsceneCamera
	public IEnumerator Crafting_Cut_Scene(bool isSuccess)
	{
		// Cut scene 
		string resultItemId			= currentCraftItem._result_item_id;
		Item resultItem				= craftAndRefine_manager.GET_Item(resultItemId);
        // To analytic
        if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.CRAFT)
        {
			Analytic_Controller.CraftItem(GameWordingUtility.Get_ItemLocalizeWithEndLanguage(resultItem._name, resultItem._lv));
        } else if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE) {
			Analytic_Controller.RefineItem(GameWordingUtility.Get_ItemLocalizeWithEndLanguage(resultItem._name, resultItem._lv), currentBlackSmithTool, isSuccess);
		}
		// The screen goes black over 0.2 seconds before the cameras swap, so the switch is hidden.
		TweenAlpha.Begin(blackFade, 0.2f, 1f);
		yield return new WaitForSeconds(0.2f);
		UI_Camera.enabled = false;
		BS_Cutscene_Camera.enabled = true;
		
		StartCoroutine (SoundManager.PlaySFX_Loop (Game_Sound_Manager.AudioIndex.SHOP_BLACKSMITH_LOOP, true, 0));

		SoundManager.PlaySFX_Blunt (Game_Sound_Manager.AudioIndex.SHOP_BLACKSMITH_PROCESS);

		// Lowers the menu music to volume 0.2 over 0.5 seconds while the loop plays. It is raised
		// to 0.4 when the scene ends.
		if (GameObject.Find ("MenuMusic(Clone)") != null) {
			iTween.AudioTo (GameObject.Find ("MenuMusic(Clone)"), 0.2f, 1f, 0.5f);
		}

		if (isSuccess) {
			// The success or fail sound is started with a 1.5 second delay.
			StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay (Game_Sound_Manager.AudioIndex.SHOP_01_SUCCESS, 1.5f));
		} else {
			StartCoroutine (SoundManager.PlaySFX_Bot_Atk_WithDelay (Game_Sound_Manager.AudioIndex.SHOP_01_FAIL, 1.5f));
		}
		GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/BlackSmith/Effect_BlackSmith", typeof(GameObject)));
		// These names let SkipProcess find and remove the objects.
		effect.name = "BS_Cutscene_Effect";
		effect.transform.position = GameObject.Find("Camera_BlackSmith").transform.position;

		GameObject tool = (GameObject)Instantiate(Resources.Load("Prefabs/CutScene/BlackSmith/BlackSmith_Tool", typeof(GameObject)));
		tool.name = "BS_Cutscene_Model";
		tool.transform.position = GameObject.Find("Camera_BlackSmith").transform.position;
		yield return new WaitForSeconds(0.5f);
		// Two short camera shakes, 0.9 seconds apart, then the tool and effect drop in over 0.6
		// seconds.
		iTween.ShakePosition(GameObject.Find("Camera_BlackSmith"), new Vector3(0.25f, 0.25f, 0f), 0.15f);
		yield return new WaitForSeconds(0.9f);
		iTween.ShakePosition(GameObject.Find("Camera_BlackSmith"), new Vector3(0.25f, 0.25f, 0f), 0.15f);
		yield return new WaitForSeconds(0.3f);
		iTween.MoveBy(tool, iTween.Hash("amount", new Vector3(0,-2,0), "time", 0.6f, "delay", 0,
			"easetype", iTween.EaseType.easeInSine,
			"looptype", iTween.LoopType.none)); //move in
		iTween.MoveBy(effect, iTween.Hash("amount", new Vector3(0, -1, 0), "time", 0.6f, "delay", 0,
			"easetype", iTween.EaseType.easeInSine,
			"looptype", iTween.LoopType.none)); //move in

		yield return new WaitForSeconds(0.8f);
		
		//Weapon		
		GameObject weaponRotateSpot = GameObject.Find("WeaponRotateSpot");
		// A weapon result is built as a model under WeaponRotateSpot. Any other item is shown as a
		// scaled icon whose atlas loads before its sprite name is set.
		if(resultItem._type == "weapon") {
			yield return StartCoroutine(gameInstantiateUtility.CreateEquipmentAtBlacksmithCrafting(resultItem._subType, resultItem._id, weaponRotateSpot.transform));
		} else {
			iTween.ScaleTo(craft_recieve_rank.gameObject, iTween.Hash("scale", new Vector3(2f, 2f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
			craft_recieve_label.transform.parent.localPosition = new Vector3(0f, -175f, 100f);
			craft_recieve_rank.spriteName = atlas_controller.Get_ItemSlotSpriteName(resultItem);
			yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(resultItem, delegate (UIAtlas x) {
				craft_recieve_sprite.atlas = x;
			}));
			craft_recieve_sprite.spriteName = atlas_controller.SelectItemIconSpriteName(resultItem);
		}

		TweenScale.Begin(craft_recieve_label.transform.parent.gameObject, 0.1f, new Vector3(1f, 1f, 1f));
		iTween.ScaleTo(weaponRotateSpot, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
		if (isSuccess) {
			craft_recieve_label.text = Localization.Get("label_youhavereceive") + " "+ GameWordingUtility.Get_ItemLocalize(resultItem._name, resultItem._lv);
			// A quantity is added only when the recipe can yield more than one. A fixed yield
			// shows the minimum amount; a range shows new count minus old count, for example 4
			// before and 7 after gives "(3)". Nothing is added when no gain is seen.
			if (currentCraftItem._max_amount > 1) {
				if (currentCraftItem._min_amount == currentCraftItem._max_amount) {
					craft_recieve_label.text = craft_recieve_label.text + " (" + currentCraftItem._min_amount + ")";
				} else {
					// oldResultItemAmount is the owned count saved just before the craft.
					int newAmount = craftAndRefine_manager.GET_InvItemAmount(currentCraftItem._result_item_id);
					if (newAmount - oldResultItemAmount > 0) {
						craft_recieve_label.text = craft_recieve_label.text + " (" + (newAmount - oldResultItemAmount) + ")";
					}
				}
			}

			if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.CRAFT) {
				CR_Header_Label.text = "CRAFT";
				CR_Result_Sprite.spriteName = "text_success";
				CR_Result_Sprite.MakePixelPerfect();
			} else if (craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.REFINE) {
				CR_Header_Label.text = "REFINE";
				CR_Result_Sprite.spriteName = "text_success";
				CR_Result_Sprite.MakePixelPerfect();
			}
		} else {	// if not success
			// Any failed result uses the refine failure text and the REFINE header, whichever mode
			// is selected.
			craft_recieve_label.text = "" + Localization.Get("label_refineunsuccess");
			CR_Header_Label.text = "REFINE";
			CR_Result_Sprite.spriteName = "text_failed";
			CR_Result_Sprite.MakePixelPerfect();
		}

		// The panel is first made invisible at scale 3, then fades in over 0.3 seconds while it
		// shrinks to scale 1 over 0.4 seconds.
		TweenAlpha.Begin(Craft_Refine_Result_Panel, 0, 0);
		Craft_Refine_Result_Panel.transform.localPosition = new Vector3(0, 150f, 200);
		Craft_Refine_Result_Panel.transform.localScale = new Vector3(3f, 3f, 1f);
		TweenAlpha.Begin(Craft_Refine_Result_Panel, 0.3f, 1f);
		iTween.ScaleTo(Craft_Refine_Result_Panel, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.4f, "easetype", iTween.EaseType.easeInQuint));
		yield return new WaitForSeconds(0.3f);
		if (isSuccess) {
			float delay = 0; // time for delay before firework
			// The wait grows to 0.1 then 0.2, and the modulo brings it back to 0 or 0.1, so the
			// waits alternate between about 0.1 and 0.2 seconds. That gives 14 fireworks over
			// roughly 1.9 seconds.
			for(int i = 0; i < 13; i++) {
				delay += 0.1f;
				random_Firework();
				yield return new WaitForSeconds(delay);
				delay = delay % 0.2f;
			}
			random_Firework();
		}
		yield return new WaitForSeconds(1f);
		TweenAlpha.Begin(Craft_Refine_Result_Panel, 0.3f, 0);

		// Nothing in this coroutine sets isFinishCraft, so it waits here until CheckCraftScene is
		// called.
		yield return new WaitUntil(() => isFinishCraft);

		UI_Camera.enabled = true;
		BS_Cutscene_Camera.enabled = false;

		StartCoroutine (SoundManager.PlaySFX_Loop (Game_Sound_Manager.AudioIndex.SHOP_BLACKSMITH_LOOP, false, 0));

		if (GameObject.Find ("MenuMusic(Clone)") != null) {
			iTween.AudioTo (GameObject.Find ("MenuMusic(Clone)"), 0.4f, 1f, 0.5f);
		}
		
		TweenAlpha.Begin(blackFade, 0.2f, 0);
		// The tool and effect are removed after a one second delay.
		Destroy(effect, 1f);
		Destroy(tool, 1f);
		weaponRotateSpot.transform.localScale = new Vector3(1f, 1f, 1f);
		TweenScale.Begin(craft_recieve_label.transform.parent.gameObject, 0.1f, new Vector3(1f, 0f, 1f));
		if (resultItem._type == "weapon") {
			// Every child under the rotate spot is destroyed so the next craft starts with an
			// empty spot.
			foreach (Transform child in weaponRotateSpot.transform) {
				Destroy(child.gameObject);
			}
		} else {
			iTween.ScaleTo(craft_recieve_rank.gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuart));
		}
		// The rebuild uses the type from before the craft and the scroll position saved in
		// StartCraftItem.
		GET_ItemListFromInventory(oldType);
		craftMaterailController.ClearPlate();
		craftMaterailController.HidePlate();
		itemDetailPanel.ClosePanel();
		blackSmithToolsController.Bst_UnTick();									// reset  BST = 0
		blackSmithToolsController.transform.parent.localPosition = new Vector3(-2000, 230f, 0f);
		blackSmithToolsController.transform.localScale = new Vector3(1f, 0f, 1f);
		moneyTab.SetValue();
		diamondTab.SetValue();
		ShowAllBasicNotice();

		// Both flags are reset so the next cut scene waits again and a new craft can start.
		isFinishCraft = false;
		isCrafting = false;
	}

	// Remove any cut scene objects to nullify the skip effect.
	private void SkipProcess() {
		// The model is destroyed at once; the effect is destroyed after one second.
		if (GameObject.Find("BS_Cutscene_Model") != null) {
			Destroy(GameObject.Find("BS_Cutscene_Model"), 0);
		}

		if (GameObject.Find("BS_Cutscene_Effect") != null) {
			Destroy(GameObject.Find("BS_Cutscene_Effect"), 1f);
		}
	}

	private void random_Firework() {
		// The integer Random.Range excludes its upper bound, so x falls in -350..349 and y in
		// 0..119.
		int x = UnityEngine.Random.Range(-350, 350);
		int y = UnityEngine.Random.Range(0, 120);

		GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Effect/Effect_Success_fireWork"));
		// Parented beside the result panel so the firework uses the same local space, in front at
		// z 200.
		effect.transform.parent = Craft_Refine_Result_Panel.transform.parent;
		effect.transform.localPosition = new Vector3(x,y,200);
	}

	// allow the cutscene to end.
	public void CheckCraftScene() {
		isFinishCraft = true;
	}

	// Get CraftItem that can craft from inventory
	public CraftItem GetCraftItemByRecipeId(string recipeId) {
		// Searches for an "own_item" condition on this id with amount "1" and "op_and", then
		// returns the craft item linked to that group, or null when there is no group or link.
		ConditionGroup tempConditionGroup = condition_manager.GetConditionGroupFromAllConditionGroupByTypeValueAmount("own_item", recipeId, "1", "op_and");
		CraftItem tempCraftItem	= null;
		if(tempConditionGroup != null) {
			tempCraftItem		= craft_manager.GetCraftItemByConditionGroupId(tempConditionGroup._id);
		}

		return tempCraftItem;
	}

	private bool CheckCraftItemType(InventoryItem item, string type) {
		bool finalResult = false;
		// An empty id, an unknown item or a non-recipe item gives false. A recipe matches when its
		// subtype contains the type, for example a subtype that includes "weapon" for type
		// "weapon".
		if (item._item_id != string.Empty) {
			Item tempItem = item_manager._list.Find(x=>x._id.Equals(item._item_id));
			if (tempItem!= null) {
				if (tempItem._type.Equals("recipe")) {
					if (tempItem._subType.Contains(type)) {
						finalResult = true;
					}
				}
			}
		}
		return finalResult;
	}

	private bool CheckRefineItemType(InventoryItem item, string type) {
		bool finalResult = false;
		if (item._item_id != string.Empty) {
			Item tempItem = item_manager._list.Find(x=>x._id.Equals(item._item_id));
			if (tempItem!= null) {
				// The item type must equal the given type exactly and the level must be below 15,
				// so level 15 is never listed.
				if (tempItem._type.Equals(type) && int.Parse(tempItem._lv) < 15) {
					// Items at level 10, or with legendary rarity in any letter case, are listed
					// only when a craft recipe exists for them; other items under level 15 pass.
					// For example, "12" common passes, while "10" needs a recipe. int.Parse throws
					// if _lv is not numeric.
					if (int.Parse(tempItem._lv) == 10 || tempItem._rarity.ToLower() == "legendary") {
						if(GetCraftItemByRecipeId(item._item_id) != null) {
							finalResult = true;
						}
					} else {
						finalResult = true;
					}
				}
			}
		}
		return finalResult;
	}

	private void SetOldType(string type) {
		if (oldType != type) {
			oldType = type;
		}
	}

	#region "Basic notices : Status, TownShop"
	private void ShowStatusNotice() {
		// The skill points are stored as text and parsed; a positive count is shown on the badge,
		// and zero or less hides it.
		int tempSkillPoint	= int.Parse(character_manager.GetCurrentPlayerCharacter()._skill_point);
		if (tempSkillPoint > 0) {
			statusNoticeLabel.text = tempSkillPoint + string.Empty;
			statusNoticeLabel.transform.parent.gameObject.SetActive(true);
		} else {
			statusNoticeLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The town shop badge is shown when either inner badge is shown: equipment can be refined, or
	/// the stored unlock flag equals 1.
	/// </summary>
	private void ShowTownShopNotice() {		//Check blacksmithshop, itemshop
		bool isCanRefine	= character_manager.CheckCanRefineCurrentEquipment();
		blacksmithNotice.transform.parent.gameObject.SetActive(isCanRefine);
		bool isUnlockItemShop	= PlayerPrefs.GetInt("unlocknewshop") == 1;
		itemshopNotice.transform.parent.gameObject.SetActive(isUnlockItemShop);
		townshopNotice.transform.parent.gameObject.SetActive(isCanRefine || isUnlockItemShop);
	}

	private void ShowAllBasicNotice() {
		ShowStatusNotice();
		ShowTownShopNotice();
	}
	#endregion

	public void ShowItemGuide(string itemId = "") {
		if(itemId != string.Empty) {
			// Only the last character of the id is read as a 1-based digit, so an id ending in 3
			// asks for material index 2. Ids with more than one digit lose the leading digits, and
			// a non-digit ending throws FormatException.
			int index	= int.Parse(itemId.Substring(itemId.Length-1)) - 1;
			materialGuideController.ShowGuide(craftMaterailController.Get_MaterialIdByIndex(index));
		}
	}

	/// <summary>
	/// Outside the cut scene and the CanCraft failure branch, this is the only place that clears
	/// the crafting guard.
	/// </summary>
	public void SetIsCrafting(bool value) {
		isCrafting = value;
	}
}
