/*
 * Runs a shop screen in one of three modes (normal, pvp, costume). On start it gathers scene
 * managers, hides the panels, and gets the stock either from a fixed local list or by asking the
 * shop service; stock can also be handed in later through Set_BuyItemList. InitialItemInList
 * pre-creates a pool of row slots, fades out the black overlay and starts NPC_Conversation, which
 * may play an NPC dialog before calling initUI to fill the grid and fade the panels in. Category
 * and buy/sell choices filter the stock or the player's inventory into _buyItemList or
 * _sellItemList, and UpdateItemInList redraws the pooled slots from that list. Purchases and sales
 * are checked by Shop_Manager, then either applied locally and refreshed at once or sent to the
 * shop service, depending on the GAME_MODE preference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Shop_Controller : MonoBehaviour
{
	/// <summary>
	/// The numeric values match the shopType that BuyItem passes to Shop_Manager (0 normal, 1 pvp,
	/// 2 costume).
	/// </summary>
	public enum ShopMode
	{
		normal=0,
		pvp=1,
		costume=2
	}
	/// <summary>
	/// Set on the component, not in code. It decides which row prefab and currency tabs Start
	/// loads, which stock GET_BuyItemList builds or requests, how rows are configured, and which
	/// service call BuyItem uses.
	/// </summary>
	public ShopMode shopMode;


	public Global_Timer pvpShopTimer;

	//value
	private GameObject TOWN_UI_ROW;

	//Class
	private ShopSystem_Service shop_service;
	/// <summary>
	/// References below are looked up by scene path or component in Start, so Start must run before
	/// any public method here is called.
	/// </summary>
	private Game_Time_Manager time_manager;
	private CharacterManager character_manager;
	private InventoryManager inventory_manager;
	private ItemManager item_manager;
	private ShopManager shopManager;
	private GameInstantiateUtility gameInstantiateUtility;

	private Shop_Manager shop_manager;

	private Craft_Controller_Selector craft_controller_selector;
	private ItemDetail_Setting itemDetailPanel;

	private PopupPanel_Setting popup_setting;
	private ShowMoneyAndDiamond moneyTab;
	private ShowMoneyAndDiamond diamondTab;
	
	private TutorialController Tutorial_Controller;
	private StoryManager storyManager;
	//Data
	private InventoryItem selectSellItem;
	private ShopItem selectBuyItem;

	/// <summary>
	/// Full stock for the current mode. _buyItemList is rebuilt from it on every category change,
	/// so it must be non-null before ChooseGetItemList runs in BUY mode.
	/// </summary>
	private List<ShopItem> _stockItemList = null;
	/// <summary>
	/// Filtered view of the stock for the current category; its order is the order the rows appear
	/// in the grid.
	/// </summary>
	private List<ShopItem> _buyItemList = null;
	/// <summary>
	/// Inventory items that pass CheckSellItemType for the current category, rebuilt on each SELL
	/// refresh.
	/// </summary>
	private List<InventoryItem> _sellItemList = null;
	/// <summary>
	/// Pool of row slots. Slots past itemListInGridIndex are parked under backupList instead of
	/// being destroyed, so later refreshes can reuse them.
	/// </summary>
	private List<Craft_Controller_Item> itemListInGrid;
	/// <summary>
	/// Read once in Start and not refreshed elsewhere in this class; CheckSellItemType uses it to
	/// hide items tied to another item's slot.
	/// </summary>
	private List<string> equipItemInOtherItemList;
	/// <summary>
	/// Item types grouped under the "misc" category by both CheckSellItemType and CheckBuyItemType.
	/// </summary>
	private List<string> MISCTYPELIST = new List<string>(){"recipe", "sphere", "usable", "unusable"};

	/// <summary>
	/// Next pool slot that AddItemToListAndGrid will hand out. UpdateItemInList resets it to 0, and
	/// after a refresh it equals the number of rows shown.
	/// </summary>
	private int itemListInGridIndex;
	
	/// <summary>
	/// Quantity used by buy and sell. It is 0 until SetItemAmount runs; selecting an item or
	/// finishing a trade sets it back to 1.
	/// </summary>
	private int selectItemAmount;
	private int currentShopId;
	/// <summary>
	/// Becomes true after the first pool build. Slots created later skip the panelType setup and
	/// GetAllComponent call in AddItemToListAndGrid.
	/// </summary>
	private bool isFinishInitialList;
	/// <summary>
	/// False while UpdateItemInList is rebuilding rows and true once it has finished; read through
	/// Get_FinishUpdateItemInList.
	/// </summary>
	private bool finishUpdateItemInList;

	/// <summary>
	/// Last non-empty category passed to ChooseGetItemList; BuyOrSellItemResult uses it to redraw
	/// the same category after a trade.
	/// </summary>
	private string oldType;
	/// <summary>
	/// Scroll offset saved by SelectBuyOrSellItem so the refresh after a trade keeps the list where
	/// it was. 0 means "scroll to the top position".
	/// </summary>
	private float oldPosY;

	//Costume
	private UIPanel gridPanel;
	/// <summary>
	/// Costume mode fades this out while a model loads. The other modes slide it into place when
	/// the UI opens.
	/// </summary>
	private UISprite NPC;
	private UISprite BlackFade;
	private Transform backupList;
	private Transform grid;
	private Transform modelSpot;
	private GameObject currentCostumeModel;
	private GameObject All_UIPanel;
	private GameObject Left_Panel;
	private GameObject Item_Panel;
	/// <summary>
	/// Scaled to one to block the item list while a costume model loads, and to zero to let it
	/// through again.
	/// </summary>
	private GameObject cover;
	/// <summary>
	/// These three values form the name of the costume model, so ShowCostumeModel can find a model
	/// it has already built.
	/// </summary>
	private string selectCostumeJob;
	private string selectCostumeGender;
	private string selectCostumeId;

	//Analytic
	private Game_Analytic_Manager Analytic_Controller;
	
	private Game_Sound_Manager SoundManager;
	/// <summary>
	/// Each button is checked against the current character's tutorial progress in initUI, in
	/// normal and costume modes only.
	/// </summary>
	public Button_Home_Lock[] eventButton;

	/// <summary>
	/// Shows the item the character currently wears in the same slot, for comparison with the item
	/// being bought.
	/// </summary>
	public ItemDetail_Setting equipmentDetailPanel;
	
	public UILabel statusNoticeLabel;
	public UILabel townshopNotice;
	public UILabel blacksmithNotice;
	public UILabel itemshopNotice;
	
	// Use this for initialization
	void Start ()
	{
		Analytic_Controller = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
		SoundManager = GameObject.Find("Game_Sound_Manager").GetComponent<Game_Sound_Manager>();
		shop_service = GameObject.Find ("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();

		var SystemManager = GameObject.Find ("Game_System_Manager").transform;
		gameInstantiateUtility = SystemManager.GetComponent<GameInstantiateUtility>();
		time_manager = SystemManager.GetComponent<Game_Time_Manager>();
		character_manager = SystemManager.GetComponentInChildren<CharacterManager>();
		inventory_manager = SystemManager.GetComponentInChildren<InventoryManager>();
		item_manager = SystemManager.GetComponentInChildren<ItemManager>();
		shopManager = SystemManager.GetComponentInChildren<ShopManager>();
		storyManager = SystemManager.GetComponentInChildren<StoryManager>();

		Tutorial_Controller = SystemManager.GetComponent<TutorialController>();
		
		var UIRoot = GameObject.Find ("UI Root/Camera").transform;
		shop_manager = UIRoot.GetComponent<Shop_Manager>();
		popup_setting = UIRoot.Find("Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		craft_controller_selector = UIRoot.Find ("UI_Panel/Button_BUY").GetComponent<Craft_Controller_Selector>();
		NPC = UIRoot.Find("Character_Panel/NPC").GetComponent<UISprite>();
		
		// Each mode loads its own row prefab and currency tabs. Pvp mode loads no diamond tab,
		// which is why UpdateCurrency checks diamondTab for null.
		if(shopMode == ShopMode.normal)
		{
			TOWN_UI_ROW=(GameObject)Resources.Load("Prefabs/Craft/Town_Craft_UI_Row",typeof(GameObject));
			diamondTab = UIRoot.Find("Left_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
			moneyTab = UIRoot.Find("Left_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
			
			// Normal mode clears the unlocknewshop flag on entry. ShowTownShopNotice reads the
			// same flag later, so within this mode its badge stays hidden unless the flag is set
			// again.
			if(PlayerPrefs.GetInt("unlocknewshop") == 1)
			{
				PlayerPrefs.SetInt("unlocknewshop", 0);
			}
			
		}else if(shopMode == ShopMode.pvp)
		{
			TOWN_UI_ROW=(GameObject)Resources.Load("Prefabs/Craft/Town_Craft_UI_Row",typeof(GameObject));
			moneyTab = UIRoot.Find("Left_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
				
		}
		else if(shopMode == ShopMode.costume)
		{
			TOWN_UI_ROW=(GameObject)Resources.Load("Prefabs/UI/CostumeItemSlot",typeof(GameObject));
			diamondTab = UIRoot.Find("Left_Panel/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
			moneyTab = UIRoot.Find("Top_Panel/Money_Tab").GetComponent<ShowMoneyAndDiamond>();
			// Costume mode starts with a male warrior and costume id "0"; ChooseBasicCostume also
			// uses "0" as the basic costume.
			modelSpot = GameObject.Find("Model_Spot").transform;
			selectCostumeJob = "warrior";
			selectCostumeGender = "male";
			selectCostumeId = "0";
			
			cover = UIRoot.Find("Item_Panel/ItemList/Cover").gameObject;
			// Zero scale hides the cover so it does not block the list until a model load starts.
			cover.transform.localScale = Vector3.zero;
		}
		
		
		BlackFade = GameObject.Find("Black_fade").GetComponent<UISprite>();
		
		backupList = UIRoot.Find("Item_Panel/BackupList").transform;
		grid = UIRoot.Find("Item_Panel/ItemList/Scroll_Panel/UIGrid").transform;
		gridPanel = grid.transform.parent.GetComponent<UIPanel>();
		All_UIPanel = UIRoot.Find("UI_Panel").gameObject;
		Left_Panel = UIRoot.Find("Left_Panel").gameObject;
		Item_Panel = UIRoot.Find("Item_Panel").gameObject;
			
		// A duration of 0 makes the panels transparent at once. They stay hidden until initUI
		// fades them back in.
		TweenAlpha.Begin(All_UIPanel, 0f, 0f);
		TweenAlpha.Begin(Left_Panel, 0f, 0f);
		TweenAlpha.Begin(Item_Panel, 0f, 0f);

		itemListInGrid = new List<Craft_Controller_Item>();
		// Must run before any SELL filtering, since CheckSellItemType reads this list.
		equipItemInOtherItemList = inventory_manager.Get_EquipItemInOtherItem();
		
		// Either builds the local stock and starts InitialItemInList, or sends a request to the
		// shop service.
		GET_BuyItemList ();
		UpdateCurrency();		
	}

	/// <summary>
	/// Builds the first grid for the mode's default category ("costume" or "weapon"), slides the
	/// NPC to (-230,-325) at 1.08 scale over 0.75 s, and fades the panels in. NPC_Conversation
	/// calls it only when the tutorial NPC is not active.
	/// </summary>
	public void initUI()
	{
		UpdateCurrency();

		if(shopMode == ShopMode.costume)
		{
			ChooseGetItemList("costume");
			iTween.MoveTo(NPC.gameObject, iTween.Hash ("position", new Vector3(-230f, -325f, 0f), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			iTween.ScaleTo(NPC.gameObject, iTween.Hash ("scale", new Vector3(1.08f, 1.08f, 0f), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			for(int i = 0; i < eventButton.Length; i++)
			{
				eventButton[i].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
			}
	
		}else if(shopMode == ShopMode.normal)
		{
			ChooseGetItemList("weapon");
			iTween.MoveTo(NPC.gameObject, iTween.Hash ("position", new Vector3(-230f, -325f, 0f), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			iTween.ScaleTo(NPC.gameObject, iTween.Hash ("scale", new Vector3(1.08f, 1.08f, 0f), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			for(int i = 0; i < eventButton.Length; i++)
			{
				eventButton[i].CheckUnlock(character_manager.GetCurrentPlayerCharacter()._tutorialProgress);
			}
		}
		else if(shopMode == ShopMode.pvp)
		{
			ChooseGetItemList("weapon");
			iTween.MoveTo(NPC.gameObject, iTween.Hash ("position", new Vector3(-230f, -325f, 0f), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
			iTween.ScaleTo(NPC.gameObject, iTween.Hash ("scale", new Vector3(1.08f, 1.08f, 0f), "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		}

		TweenAlpha.Begin(All_UIPanel, 0.25f, 1f);
		TweenAlpha.Begin(Item_Panel, 0.25f, 1f);
		TweenAlpha.Begin(Left_Panel, 0.1f, 1f);
	}
	
	#region extern function
	public bool Get_FinishUpdateItemInList()
	{
		// Reports false until a refresh has finished and there is at least one buy row. Because of
		// the short-circuit, _buyItemList is only read once finishUpdateItemInList is true.
		return finishUpdateItemInList && _buyItemList.Count > 0;
	}
	
	/// <summary>
	/// Moves the matching item to the front of _buyItemList and redraws the rows in list order, so
	/// that item takes the first slot. Nothing happens if the id is not in the current list.
	/// </summary>
	public void SwapItemToFirstObject(int itemId)
	{
		ShopItem item = _buyItemList.Find(x=>x.getItemId() == itemId);
		if(item != null)
		{
			_buyItemList.Remove(item);
			_buyItemList.Insert(0, item);
			UpdateItemInList("misc");
		}
	}
	
	/// <summary>
	/// Indexes the whole pool, parked slots included, and returns null when the index is past the
	/// pool's end. A negative index is not checked.
	/// </summary>
	public GameObject Get_SelectObjectInList(int index)
	{
		GameObject rObject = null;
		if(index < itemListInGrid.Count)
		{
			rObject = itemListInGrid[index].gameObject;
		}
		return rObject;
	}
	
	#region Costume
	/// <summary>
	/// The job is lowercased because CheckBuyItemType compares it exactly with each costume's
	/// _subType. The list is refiltered before the model reloads.
	/// </summary>
	public void ChooseCostumeByJob(string selectJob)
	{
		selectCostumeJob = selectJob.ToLower();
		ChooseGetItemList("costume");
		StartCoroutine(ShowCostumeModel());
	}
	
	/// <summary>
	/// Any value other than "male" switches back to "male"; only the model reloads, not the list.
	/// </summary>
	public void ChooseCostumeByGender()
	{
		if(selectCostumeGender == "male")
		{
			selectCostumeGender = "female";
		}
		else
		{
			selectCostumeGender = "male";
		}
		StartCoroutine(ShowCostumeModel());		
	}
	
	public void ChooseCostumeByItemId(string itemId)
	{
		selectCostumeId = itemId;
		StartCoroutine(ShowCostumeModel());
	}
	
	public void ChooseBasicCostume()
	{
		selectCostumeId = "0";
		StartCoroutine(ShowCostumeModel());
	}	
	#endregion
	
	/// <summary>
	/// An empty type still triggers a refresh but leaves oldType unchanged. If the selector is
	/// neither BUY nor SELL, nothing is rebuilt.
	/// </summary>
	public void ChooseGetItemList(string type)
	{
		if(type != string.Empty)
		{
			SetOldType(type);
		}
		if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.SELL)
		{
			GET_SellItemListFromInventory(type);
		}
		else if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.BUY)
		{
			GET_BuyItemListWithType(type);
		}
	}
	
	/// <summary>
	/// In BUY mode it stores the shop item and resets the amount to 1. For weapon, armor, accessory
	/// or costume it also shows the character's equipped item of that type at (-250,-20). In any
	/// other mode it stores the inventory item instead.
	/// </summary>
	public void SelectSetItemData(ShopItem buyItem, InventoryItem sellItem)
	{
		if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.BUY)
		{
			SetBuyItemData(buyItem);
			Item item = item_manager.Find_Item(buyItem.getItemId().ToString());
			if(item._type == "weapon" || item._type == "armor" || item._type == "accessory" || item._type == "costume")
			{
				InventoryItem equipItem = character_manager.Get_EquipmentInvItemofCurrentCharacter(item._type);
				if(equipItem != null)
				{
					equipmentDetailPanel.Set_ItemDetailWithInventoryItem(equipItem);
					equipmentDetailPanel.transform.localPosition = new Vector3(-250f,-20f,0f);
				}
			}
		
		}
		else
		{
			SetSellItemData(sellItem);
		}
	}	
	
	public void ShowPopupSellInventoryItem(Item _sellItem)
	{
		// The offered price is a quarter of the gold price times the amount, rounded by Math.Round
		// with round-half-to-even. For example, price "100" and amount 3 gives 75, and price "10"
		// and amount 1 gives 2.5, which rounds to 2.
		string message = "Do you want to sell "+ GameWordingUtility.Get_ItemLocalize(_sellItem._name, _sellItem._lv)+"("+selectItemAmount+") for "+System.Math.Round(int.Parse(_sellItem._goldPrice)*0.25f*selectItemAmount);
		popup_setting.SettingPopup(string.Empty,message, true, false);
		popup_setting.PlayTweenScale(true);
		popup_setting.SettingOKButton_OnClickEvent(()=>{SellItem();});
	}
	
	/// <summary>
	/// Saves the scroll position first, so the refresh after a trade scrolls back to it. A sale is
	/// refused with the "equipSphere" message while the item's extension slots hold something.
	/// Common and uncommon items sell at once; other rarities ask for confirmation first.
	/// </summary>
	public void SelectBuyOrSellItem(ItemDetail_Setting selectPanel)
	{
		oldPosY = gridPanel.transform.localPosition.y;
		
		itemDetailPanel = selectPanel;
		if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.BUY)
		{	
			BuyItem();
		}
		else
		{
			Item _sellItem = item_manager.Find_Item(selectSellItem._item_id);
			
			if(inventory_manager.CheckInventoryItemExtensionSlotIsEmpty(selectSellItem)==false)
			{
				popup_setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage("equipSphere"), false, false);
				popup_setting.PlayTweenScale(true);
			}
			else
			{
				if(_sellItem._rarity == "common" || _sellItem._rarity == "uncommon")
				{
					SellItem();
				}
				else
				{
					ShowPopupSellInventoryItem(_sellItem);
				}
			}
			
		}
		
	}
	
	public void SetItemAmount(int itemAmount)
	{
		selectItemAmount = itemAmount;
	}
	
	/// <summary>
	/// Closes both detail panels, redraws the last category, updates the currency tabs and resets
	/// the amount to 1. In the code shown, only the local (CLIENT) trade path calls it.
	/// </summary>
	public void BuyOrSellItemResult()
	{
		itemDetailPanel.ClosePanel();
		equipmentDetailPanel.ClosePanel();
		
		ChooseGetItemList(oldType);
		UpdateCurrency();
		selectItemAmount = 1;
		
		if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.BUY)
		{
			popup_setting.SettingPopup(string.Empty,""+Localization.Get("label_msg_buysuccess"), false, false);
		}
		else
		{
			popup_setting.SettingPopup(string.Empty,""+Localization.Get("label_msg_sellsuccess"), false, false);
		}
		
		popup_setting.PlayTweenScale(true);
	}
	#endregion
	
	#region purchase control function
	/// <summary>
	/// Replaces the stock and starts the pool build and NPC sequence again. itemListInGridIndex is
	/// not reset here, so pool creation carries on from its current value.
	/// </summary>
	public void Set_BuyItemList(List<ShopItem> newItemList, int newShopId)
	{
		_stockItemList = newItemList;
		currentShopId = newShopId;
		StartCoroutine(InitialItemInList());	
	}
	
	/// <summary>
	/// Filters the full stock with CheckBuyItemType; item ids are compared as strings.
	/// </summary>
	private void GET_BuyItemListWithType(string type)
	{
		_buyItemList = new List<ShopItem>();
		for(int i=0; i < _stockItemList.Count; i++)
		{
			if(CheckBuyItemType(_stockItemList[i].getItemId().ToString(),type))
			{
				_buyItemList.Add(_stockItemList[i]);
			}
		}
		
		UpdateItemInList(type);
	}
	
	/// <summary>
	/// Reads the current character's inventory list directly on every pass of the loop.
	/// </summary>
	private void GET_SellItemListFromInventory(string type)
	{
		_sellItemList = new List<InventoryItem>();
		for(int i=0; i < character_manager.GetCurrentPlayerCharacter()._inventoryItemList.Count; i++)
		{
			if(CheckSellItemType(character_manager.GetCurrentPlayerCharacter()._inventoryItemList[i],type))
			{
				_sellItemList.Add(character_manager.GetCurrentPlayerCharacter()._inventoryItemList[i]);
			}
		}
		
		UpdateItemInList(type);
	}
	
	/// <summary>
	/// Walks the buy or sell list, filling pooled slots in order. Slots from the final index up to
	/// the pool's end are moved under backupList at the origin, so with a pool of 12 and 5 items,
	/// slots 5 to 11 are parked. The type argument is not read in this body.
	/// </summary>
	private void UpdateItemInList(string type)
	{
		finishUpdateItemInList = false;
		
		itemListInGridIndex = 0;
		
		if(craft_controller_selector.craft_select == Craft_Controller_Selector.Craft_Select.SELL)
		{
			for(int i=0; i < _sellItemList.Count; i++)
			{
				Craft_Controller_Item gridObjectControl = AddItemToListAndGrid(_sellItemList[i]._item_id);
				gridObjectControl.panelType = Craft_Controller_Item.PanelType.Shop;
				gridObjectControl.SetSellItemWithInventoryItem(_sellItemList[i]);
				
			}
		}
		else
		{
			for(int i=0; i < _buyItemList.Count; i++)
			{					
				Craft_Controller_Item gridObjectControl = AddItemToListAndGrid(_buyItemList[i].getItemId().ToString());
				if(shopMode == ShopMode.normal)
				{
					gridObjectControl.panelType = Craft_Controller_Item.PanelType.Shop;
					gridObjectControl.SetBuyItemWithItem(_buyItemList[i]);
				}
				else if(shopMode == ShopMode.pvp)
				{
					gridObjectControl.panelType = Craft_Controller_Item.PanelType.PVPShop;
					gridObjectControl.SetBuyItemWithItem(_buyItemList[i]);
				}
				else if(shopMode == ShopMode.costume)
				{
					gridObjectControl.panelType = Craft_Controller_Item.PanelType.CostumeShop;
					gridObjectControl.SetBuyCostumeWithItem(_buyItemList[i], CheckHaveItem(_buyItemList[i].getItemId().ToString()));
				}
			}
		}
		
		for(int i = itemListInGridIndex; i < itemListInGrid.Count; i++)
		{
			itemListInGrid[i].transform.parent = backupList;
			itemListInGrid[i].transform.localPosition = Vector3.zero;
		}
		
		// Enabling UIGrid lets it lay out the reparented rows. The SpringPanel is switched off so
		// the scroll position set below is not animated away.
		grid.GetComponent<UIGrid>().enabled = true;
		gridPanel.GetComponent<SpringPanel>().enabled = false;

		// The clip offset is always the negative of the panel's Y, so the visible window stays
		// over the same content. A saved 0 cannot be told apart from "none" and gives the default
		// 182. A restored value is cleared, so the next refresh starts at the top.
		if(oldPosY == 0f)
		{
			gridPanel.transform.localPosition = new Vector3(0f, 182f, 0f);
			gridPanel.clipOffset = new Vector2(0f, -182f);
		}
		else
		{
			gridPanel.transform.localPosition = new Vector3(0f, oldPosY, 0f);
			gridPanel.clipOffset = new Vector2(0f, oldPosY*-1f);
			oldPosY = 0f;
		}
		finishUpdateItemInList = true;
	}
	
	/// <summary>
	/// Reuses a pooled slot when one is free; otherwise creates one from TOWN_UI_ROW under the
	/// grid. Either way it renames the slot and advances itemListInGridIndex.
	/// </summary>
	private Craft_Controller_Item AddItemToListAndGrid(string itemId)
	{
		Craft_Controller_Item rItem;
		if(itemListInGridIndex < itemListInGrid.Count)
		{
			itemListInGrid[itemListInGridIndex].gameObject.name = "ItemSlot" + itemListInGridIndex+"-"+itemId;
			itemListInGrid[itemListInGridIndex].transform.parent = grid;
			rItem = itemListInGrid[itemListInGridIndex++];
		}
		else
		{
			GameObject obj1 = NGUITools.AddChild(grid.gameObject,TOWN_UI_ROW);
			// Parses as itemListInGridIndex++ followed by "-": the name uses the old index, then
			// the index goes up. With index 3 and id "42", the name is "ItemSlot3-42" and the
			// index becomes 4.
			obj1.name = "ItemSlot" + itemListInGridIndex+++"-"+itemId;
			Craft_Controller_Item item = obj1.GetComponent<Craft_Controller_Item>();
			// Only slots made during the first pool build get their panelType and GetAllComponent
			// set up here. Later ones rely on UpdateItemInList to set panelType.
			if(!isFinishInitialList)
			{
				if(shopMode == ShopMode.normal)
				{
					item.panelType = Craft_Controller_Item.PanelType.Shop;
				}
				else if(shopMode == ShopMode.pvp)
				{
					item.panelType = Craft_Controller_Item.PanelType.PVPShop;
				}
				else if(shopMode == ShopMode.costume)
				{
					item.panelType = Craft_Controller_Item.PanelType.CostumeShop;
				}
				item.GetAllComponent();
			}
			itemListInGrid.Add(item);
			rItem = item;
		}
		return rItem;
	}
	#endregion
	#region UI function
	/// <summary>
	/// Sizes the pool so the first refresh seldom has to create slots. In normal mode it uses the
	/// larger of the inventory count and the stock count, since the same grid shows either list.
	/// For example, 20 inventory items and 11 stock entries give 20 slots. Pvp mode also starts the
	/// shop timer here.
	/// </summary>
	IEnumerator InitialItemInList()
	{
		int objectAmount;
		if(shopMode == ShopMode.normal)
		{
			objectAmount = character_manager.GetCurrentPlayerCharacter()._inventoryItemList.Count;
			if(objectAmount < _stockItemList.Count)
			{
				objectAmount = _stockItemList.Count;
			}
		}
		else if(shopMode == ShopMode.pvp)
		{
			objectAmount = _stockItemList.Count;
			CheckPvpShopTime();
		}
		else
		{
			objectAmount = _stockItemList.Count;
		}

		for(int i=0; i < objectAmount; i++)
		{
			AddItemToListAndGrid(string.Empty);
		}

		isFinishInitialList = true;
		// After the short wait the overlay fades out, and NPC_Conversation waits for its alpha to
		// reach zero before going on.
		yield return new WaitForSeconds(0.2f);		
		
		TweenAlpha.Begin(BlackFade.gameObject, 0.2f, 0f);
		
		StartCoroutine(NPC_Conversation());
	}
	
	/// <summary>
	/// Blocks the list with the cover and fades the NPC out. It then either builds a model or parks
	/// the current one off-screen at (1000,1000) and looks for an earlier model by name, for
	/// example "Model_malewarrior0". Models are kept, so switching back reuses them. int.Parse
	/// requires selectCostumeId to be numeric.
	/// </summary>
	IEnumerator ShowCostumeModel()
	{
		cover.transform.localScale = Vector3.one;
		TweenAlpha.Begin(NPC.gameObject, 0.2f, 0f);
		
		GameObject tempCostume = null;
		if(currentCostumeModel == null)
		{
			// The callback sets tempCostume, and the code after the yield relies on it having done
			// so.
			yield return StartCoroutine(gameInstantiateUtility.CreateCharacterAnyType(selectCostumeGender, selectCostumeJob, int.Parse(selectCostumeId), GameInstantiateUtility.CreateCharacterType.Status, (GameObject x)=>{tempCostume = x;}));
		}else
		{
			currentCostumeModel.transform.localPosition = new Vector3(1000,1000,0);
			tempCostume = GameObject.Find ("Model_"+selectCostumeGender+selectCostumeJob+selectCostumeId);
			
			if(tempCostume == null)
			{
				yield return StartCoroutine(gameInstantiateUtility.CreateCharacterAnyType(selectCostumeGender, selectCostumeJob, int.Parse(selectCostumeId), GameInstantiateUtility.CreateCharacterType.Status, (GameObject x)=>{tempCostume = x;}));
			}
		}
		tempCostume.name = "Model_"+selectCostumeGender+selectCostumeJob+selectCostumeId;

		tempCostume.transform.parent = modelSpot;
		tempCostume.transform.localPosition = new Vector3(0f, 0.15f, 0f);
		tempCostume.transform.localEulerAngles = new Vector3(0f, 170f, 0f);
		tempCostume.transform.localScale = new Vector3(7.5f, 7.5f, 7.5f);
		
		tempCostume.GetComponent<Animation>().Play("Create");
		
		currentCostumeModel = tempCostume;
		
		cover.transform.localScale = Vector3.zero;
	}
	
	/// <summary>
	/// Moves and fades the NPC in. If the tutorial NPC is not active, it may play one dialog and
	/// always ends by calling initUI. While the tutorial NPC is active, initUI is not called from
	/// here.
	/// </summary>
	IEnumerator NPC_Conversation()
	{
		yield return new WaitUntil(() => BlackFade.alpha == 0f);
		
		iTween.MoveTo(NPC.gameObject, iTween.Hash ("position", new Vector3(-250f, -325f, 0f), "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true));
		TweenAlpha.Begin(NPC.gameObject, 0.5f, 1f);
		
		if(!Tutorial_Controller.isActiveNpc)
		{
			if(shopMode == ShopMode.normal)
			{
				// The dialog plays only while the preference string is exactly "true". It is set
				// to "false" after the story finishes, so later visits skip straight to the UI.
				if(PlayerPrefs.GetString("Reset_NPC_SHOP")=="true")
				{
					string dialog = string.Empty;
					// Range with int bounds excludes the upper bound, so random is 1, 2 or 3 and
					// one of the three dialogs is always picked.
					int random = UnityEngine.Random.Range(1,4);
					if(random == 1)
					{
						dialog = "NPC_martha_welcome01";
					}
					if(random == 2)
					{
						dialog = "NPC_martha_tips01";
					}
					if(random == 3)
					{
						dialog = "NPC_martha_tips02";
					}
					storyManager.CreateStoryObject(string.Empty+dialog);
					// Waits until CheckStoryFinish returns false before clearing the flag and
					// opening the UI.
					yield return new WaitUntil(() => !storyManager.CheckStoryFinish() );
					
					PlayerPrefs.SetString("Reset_NPC_SHOP", "false");
					
					ShowAllBasicNotice();
						
					initUI();
				}
				else
				{							
					ShowAllBasicNotice();
					
					initUI();
				}
				
			}
			
			if(shopMode == ShopMode.pvp)
			{
				// Pvp mode reads and clears the same Reset_NPC_COSTUME key as costume mode, so
				// playing the welcome in one mode also suppresses it in the other.
				if(PlayerPrefs.GetString("Reset_NPC_COSTUME")=="true")
				{
					storyManager.CreateStoryObject("NPC_aria_welcome01");
					yield return new WaitUntil(() => !storyManager.CheckStoryFinish() );
					
					PlayerPrefs.SetString("Reset_NPC_COSTUME", "false");
					
					initUI();
				}
				else
				{							
					initUI();
				}
				
			}
			
			if(shopMode == ShopMode.costume)
			{
				if(PlayerPrefs.GetString("Reset_NPC_COSTUME")=="true")
				{
					string dialog = string.Empty;
					int random = UnityEngine.Random.Range(1,4);
					if(random == 1)
					{
						dialog = "NPC_philip_welcome01";
					}
					if(random == 2)
					{
						dialog = "NPC_philip_tips01";
					}
					if(random == 3)
					{
						dialog = "NPC_philip_tips02";
					}
					storyManager.CreateStoryObject(string.Empty+dialog);
					yield return new WaitUntil(() => !storyManager.CheckStoryFinish() );
					
					PlayerPrefs.SetString("Reset_NPC_COSTUME", "false");
					
					ShowAllBasicNotice();
						
					initUI();
				}
				else
				{							
					ShowAllBasicNotice();
					
					initUI();
				}
				
			}
		}
	}
	#endregion	
	
	#region Shop Logic
	/// <summary>
	/// Skips empty slots and items listed in equipItemInOtherItemList, and requires the item to
	/// exist in ItemManager. "misc" matches any MISCTYPELIST type, and other categories need an
	/// exact type match. Either way, a gold price of exactly "0" excludes the item.
	/// </summary>
	private bool CheckSellItemType(InventoryItem item, string type)
	{
		bool check = false;
		if(item._item_id != string.Empty && inventory_manager.CheckSlotIdWithEquipItemInOtherItemList(equipItemInOtherItemList, item._slot_id) == false)
		{
			Item _item = item_manager.Find_Item(item._item_id);
			if(_item != null)
			{
				if(type == "misc")
				{
					if(MISCTYPELIST.Contains(_item._type) && _item._goldPrice != "0")
					{
						check = true;
					}
				}else
				{
					if(_item._type.Equals(type) && _item._goldPrice != "0")
					{
						check = true;
					}
				}
			}
		}	
		return check;
	}
	
	/// <summary>
	/// Normal mode applies the same category and price rules as selling. Pvp mode accepts every
	/// known item regardless of type. Costume mode needs the type to match and the subtype to equal
	/// the selected job or be empty, which counts as shared by all jobs.
	/// </summary>
	private bool CheckBuyItemType(string itemId, string type)
	{
		bool check = false;
		if(itemId != string.Empty)
		{
			Item item = item_manager.Find_Item(itemId);
			if(item != null)
			{
				if(shopMode == ShopMode.normal)
				{
					if(type == "misc")
					{
						if(MISCTYPELIST.Contains(item._type) && item._goldPrice != "0")
						{
							check = true;
						}
					}else
					{
						if(item._type.Equals(type) && item._goldPrice != "0")
						{
							check = true;
						}
					}
				}else if(shopMode == ShopMode.pvp)
				{
					check = true;
				}else if(shopMode == ShopMode.costume)
				{
					if(item._type == type)
					{
						if(item._subType == selectCostumeJob || item._subType == string.Empty)
						{
							check = true;
						}
					}
				}
			}
		}
		return check;
	}
	
	/// <summary>
	/// An item counts as owned if its id appears among the character's equipped items or in its
	/// inventory.
	/// </summary>
	private bool CheckHaveItem(string itemId)
	{
		return character_manager.GetCurrentPlayerCharacter()._equipmentItemList.Find(x => x._item_id.Equals(itemId)) != null || character_manager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals(itemId)) != null;
	}
	
	#region data function
		private void SetBuyItemData(ShopItem buyItem)
		{
			selectBuyItem = buyItem;
			SetItemAmount(1);
		}
		
		private void SetSellItemData(InventoryItem sellItem)
		{
			selectSellItem = sellItem;
			SetItemAmount(1);
		}
	#endregion
	
	#region BuyMethod
		/// <summary>
		/// Shop_Manager.CanBuy must return "success"; any other result is shown as a popup through
		/// Notification_Popup_Message. With GAME_MODE "CLIENT" or unset, the purchase is applied
		/// locally and the screen refreshes at once. Otherwise the request goes to the shop service
		/// in gold, medal or gem form, according to the mode.
		/// </summary>
		private void BuyItem()
		{
			int shopType = 0;
			if(shopMode == ShopMode.pvp)
			{
				shopType = 1;
			}
			else if(shopMode == ShopMode.costume)
			{
				shopType = 2;
			}	
			ItemAmount itemAmount = new ItemAmount(selectBuyItem.getItemId(),selectItemAmount);
			string result = shop_manager.CanBuy(itemAmount, selectItemAmount, shopType);
			if(result == "success")
			{
				if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
				{
					shop_manager.BuyItemProcess(selectBuyItem.getItemId().ToString(), selectItemAmount, shopType);
					Analytic_Controller.BuyItem(GameWordingUtility.Get_NormalLocalizeWithEngLanguage(itemDetailPanel.currentItem._name), selectItemAmount);
					BuyOrSellItemResult();
				}
				else
				{
					List<ItemAmount> listItem = new List<ItemAmount>();
					listItem.Add(new ItemAmount(selectBuyItem.getItemId(),selectItemAmount));
					if(shopMode == ShopMode.normal)
					{
						// All three modes look up the shop id through
						// shop_service.GetNormalShopId.
						shop_service.sendBuyItem(listItem, shop_service.GetNormalShopId(selectBuyItem.getItemId()));
					}
					else if(shopMode == ShopMode.pvp)
					{
						shop_service.sendBuyItemWithMedal(listItem, shop_service.GetNormalShopId(selectBuyItem.getItemId()));
					}
					else if(shopMode == ShopMode.costume)
					{
						shop_service.sendBuyItemWithGem(listItem, shop_service.GetNormalShopId(selectBuyItem.getItemId()));
					}
				}
				// Plays after any successful check, whether the purchase was applied locally or
				// only sent.
				SoundManager.PlaySFX_Slash(Game_Sound_Manager.AudioIndex.SHOP_BUY);
			}
			else
			{
				popup_setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(result), false, false);
				popup_setting.PlayTweenScale(true);
				
			}
		}
		
		/// <summary>
		/// Works like BuyItem. The server path identifies the item by its inventory slot, parsed as
		/// an int, together with the amount.
		/// </summary>
		private void SellItem()
		{
			string result = shop_manager.CanSell(selectSellItem, selectItemAmount);
			if(result == "success")
			{
				if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
				{
					shop_manager.SellItemProcess(selectSellItem, selectItemAmount);
					Analytic_Controller.SellItem(GameWordingUtility.Get_NormalLocalizeWithEngLanguage(itemDetailPanel.currentItem._name), selectItemAmount);
					BuyOrSellItemResult();
				}
				else
				{
					List<InventoryAmount> listInventory = new List<InventoryAmount>();
					listInventory.Add(new InventoryAmount(int.Parse(selectSellItem._slot_id),selectItemAmount));
					shop_service.sendSellItem(listInventory);
				}
				SoundManager.PlaySFX_Slash(Game_Sound_Manager.AudioIndex.SHOP_SELL);
			}
			else
			{
				popup_setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(result), false, false);
				popup_setting.PlayTweenScale(true);
			}
		}
	#endregion
	
	#region Shop Privilege
		#region Currency
	/// <summary>
	/// moneyTab is assigned in every mode; diamondTab is null in pvp mode.
	/// </summary>
	private void UpdateCurrency()
	{
		moneyTab.SetValue();
		if(diamondTab != null)
		{
			diamondTab.SetValue();
		}
	}
		#endregion
		#region Game Logic
			private void SetOldType(string type)
			{
				if(oldType != type)
				{
					oldType = type;
				}
			}
		#endregion
		#region ListORGetAvaliableItem
	/// <summary>
	/// With GAME_MODE "CLIENT" or unset, it builds a fixed stock list for the mode; each entry
	/// differs only by its item id. Otherwise it registers this controller with the shop service
	/// and requests the available shop list for the mode's category ("item", "pvp" or "costume").
	/// </summary>
	private void GET_BuyItemList()
	{
		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			_stockItemList = new List<ShopItem>();
			if(shopMode == ShopMode.normal)
			{
				_stockItemList.Add(new ShopItem(1000100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(1000200,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(1000300,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(1000400,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(2000100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(2000200,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(2000300,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(2000400,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(3000100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5004600,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(6000100,-1,-1,"gold",0,new ArrayList()));
			}
			else if(shopMode == ShopMode.pvp)
			{
				_stockItemList.Add(new ShopItem(8008400,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8008500,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8303000,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8503900,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8901000,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8901100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8504100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8700700,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8901200,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(3300600,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(3500100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(3900200,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900200,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900300,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900400,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900500,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900600,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900700,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(5900800,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8901300,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8901400,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(8901500,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001601,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001602,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001603,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001701,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001702,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001703,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001801,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001802,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001803,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001901,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001902,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7001903,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002001,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002002,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002003,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002101,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002102,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002103,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002201,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002202,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002203,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002301,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002302,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002303,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002401,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002402,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002403,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002501,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002502,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002503,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002601,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002602,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002603,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002701,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002702,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002703,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002801,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002802,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002803,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002901,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002902,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7002903,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003001,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003002,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003003,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003101,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003102,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003103,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003201,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003202,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003203,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003301,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003302,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003303,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003401,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003402,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003403,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003501,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003502,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003503,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003601,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003602,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003603,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003701,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003702,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003703,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003801,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003802,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003803,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003901,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003902,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(7003903,-1,-1,"gold",0,new ArrayList()));
			}	
			else if(shopMode == ShopMode.costume)
			{
				_stockItemList.Add(new ShopItem(4900100,-1,-1,"gold",0,new ArrayList()));
				_stockItemList.Add(new ShopItem(4900200,-1,-1,"gold",0,new ArrayList()));
			}			
			StartCoroutine(InitialItemInList());
	
		}
		else
		{
			shop_service.SetShopController(this);
			if(shopMode == ShopMode.normal)
			{
				shop_service.sendGetAvailableShopList("item",string.Empty);
			}
			else if(shopMode == ShopMode.pvp)
			{
				shop_service.sendGetAvailableShopList("pvp",string.Empty);
			}
			else if(shopMode == ShopMode.costume)
			{
				shop_service.sendGetAvailableShopList("costume",string.Empty);
			}
		}
	}
		#endregion
		#region shopType
	/// <summary>
	/// Returns the first non-zero shop id that ShopManager reports for this item across the
	/// service's current shop ids, or 0 when none matches.
	/// </summary>
	private int GetNormalShopId(ShopItem checkItem)
	{
		int rShopId = 0;
		List<int> shopIdList = shop_service.Get_CurrentShopIdList();
		
		for(int i=0; i < shopIdList.Count; i++)
		{
			int temp = shopManager.Get_ShopIdWithShopIdAndItemId(shopIdList[i].ToString(), checkItem.getItemId().ToString());
			if(temp != 0)
			{
				rShopId = temp;
				break;
			}
		}
		
		return rShopId;
	}
	
	/// <summary>
	/// Matches shops by comparing _id with the current shop id as a string. If no shop matches, no
	/// timer is started.
	/// </summary>
	private void CheckPvpShopTime()
	{
		Shop _shopTime = shopManager._list.Find (x=>x._id == shop_service.Get_CurrentShopId().ToString());
		if(_shopTime != null)
		{
			pvpShopTimer.StartTimerWithTargetTime(time_manager.Get_CurrentGameTime(), _shopTime._endDate);
		}
	}
		#endregion
	#endregion
	#endregion
	
	#region Notice
	
	/// <summary>
	/// Shows the badge with the unspent skill point count when it is above zero, and hides it
	/// otherwise. int.Parse expects _skill_point to be numeric.
	/// </summary>
	private void ShowStatusNotice()
	{
		int skillPoint = int.Parse(character_manager.GetCurrentPlayerCharacter()._skill_point);
		if(skillPoint > 0)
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
		bool hasItemCanRefine = character_manager.CheckCanRefineCurrentEquipment();
		blacksmithNotice.transform.parent.gameObject.SetActive(hasItemCanRefine);
		
		bool hasNewEliteItem = PlayerPrefs.GetInt("unlocknewshop") == 1;
		itemshopNotice.transform.parent.gameObject.SetActive(hasNewEliteItem);
		
		// The town shop badge shows if either of its sub-badges is shown.
		townshopNotice.transform.parent.gameObject.SetActive(hasItemCanRefine || hasNewEliteItem);
	}
	
	/// <summary>
	/// Called from NPC_Conversation just before initUI, in normal and costume modes only.
	/// </summary>
	private void ShowAllBasicNotice()
	{
		ShowStatusNotice();
		ShowTownShopNotice();
	}
	
	#endregion	
}
