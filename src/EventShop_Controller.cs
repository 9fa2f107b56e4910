/*
 * Runs a trading event shop panel. Get_ItemList caches the scene's services and UI rows on first
 * use, registers this controller with the shop service and requests the "event"/"trading" item
 * list for shopId. Set_EventItemList stores the returned list and refreshes the reward rows and
 * the collected-material counts. ExchangeItem checks the inventory locally before sending an
 * exchange request. ExchangeItemResult shows a success popup, refreshes counts, lights the gift
 * box icon and, in server mode, fetches the list again.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class EventShop_Controller : MonoBehaviour {
	
	public ItemDetail_Setting itemInPackDetail_Equipment;

	public ItemDetail_Setting itemInPackDetail_Other;
	
	/// <summary>
	/// Item ids whose held counts appear in labels "Item1".."ItemN"; the order must match those
	/// children.
	/// </summary>
	public string[] collectedItemIdList;
	
	public int shopId;
	
	private ShopSystem_Service shop_service;
	private CharacterManager character_manager;
	private InventoryManager inventory_manager;
	
	private PopupPanel_Setting popup_setting;
	private GiftboxNotificationIcon giftboxNotiIcon;
	
	/// <summary>
	/// Last list received; ExchangeItem and SetEventItemDetail read it, so both need
	/// Set_EventItemList to have run.
	/// </summary>
	private List<ShopItem> _allEventItemList;
	
	private List<EventItemDetail_Setting> eventItemDetailList;
	private UILabel[] collectedItemAmount;
	
	private bool isGetComponent = false;

	void Start(){
		
	}
	
	private void GetAllComponent() {
		isGetComponent = true;

		shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		inventory_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<InventoryManager>();

		popup_setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		
		giftboxNotiIcon = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor/Right_Panel/Button_Inbox").GetComponent<GiftboxNotificationIcon>();
		
		collectedItemAmount = new UILabel[collectedItemIdList.Length];
		for(int i = 0; i < collectedItemAmount.Length; ++i) {
			collectedItemAmount[i] = this.transform.Find("Content/Scroll_View/Collected/Item" + (i+1) + "/amount").GetComponent<UILabel>();
		}
		
		Transform rewardItemList = this.transform.Find("Content/Scroll_View/Reward");
		
		eventItemDetailList = new List<EventItemDetail_Setting>();
		// Uses every child but one, named with two digits: 5 children under Reward give rows
		// Item01 to Item04.
		for(int i = 0; i < rewardItemList.childCount-1; ++i) {
			eventItemDetailList.Add(rewardItemList.transform.Find("Item" + (i+1).ToString("00")).GetComponent<EventItemDetail_Setting>());
		}
	}
	
	private void ShowPopup(string wording) {
		popup_setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(wording), false, false);
		popup_setting.PlayTweenScale(true);
	}
	
	private void SetCollectedItem() {
		for(int i = 0; i < collectedItemAmount.Length; ++i) {
			collectedItemAmount[i].text = "x " + inventory_manager.FindAllItemAmount(collectedItemIdList[i], character_manager.GetCurrentPlayerCharacter()._inventoryItemList);
		}
	}
	
	public void SetCallItemDetail(int itemId) {
		
		// The equipment panel only classifies the id here; "Other" items go to the other panel and
		// everything else to the equipment panel.
		ItemDetail_Setting.ItemType tempSetItemType = itemInPackDetail_Equipment.ChooseItemTypeWithNotSet(itemId.ToString());
		
		if(tempSetItemType == ItemDetail_Setting.ItemType.Other) {
		
			itemInPackDetail_Other.Set_ItemDetailWithItemId(itemId.ToString());
			
			// The 0.01 second tween moves the chosen panel into view almost at once.
			TweenPosition.Begin(itemInPackDetail_Other.gameObject, 0.01f, new Vector3(-230.0f, -25.0f, 0.0f));
			
		} else {
			itemInPackDetail_Equipment.Set_ItemDetailWithItemId(itemId.ToString());
			
			TweenPosition.Begin(itemInPackDetail_Equipment.gameObject, 0.01f, new Vector3(-230.0f, -25.0f, 0.0f));
		}
	}
	
	private void SetEventItemDetail() {
		for(int i=0; i < eventItemDetailList.Count; ++i) {
			// Rows are matched to shop items by their configured itemId; a row with no match shows
			// 0 and is disabled.
			ShopItem item = _allEventItemList.Find(delegate(ShopItem x) {
				return x.getItemId() == eventItemDetailList[i].itemId;
			});
			
			if(item == null) {
				eventItemDetailList[i].SetTextButton(0);
			} else {
				// Copied to a local so each row's delegate keeps its own item id rather than
				// reading the list later.
				int tempItemId = item.getItemId();
				
				eventItemDetailList[i].SetTextButton(item.getRemainingAmount());
				
				eventItemDetailList[i].SetEventTrigger(delegate() {
					this.SetCallItemDetail(tempItemId);
				});
				
			}
		}
	}
	
	public void Get_ItemList() {
		if(isGetComponent == false) {
			GetAllComponent();
		}
		
		shop_service.SetEventShopController(this);
		shop_service.sendGetShopItemList(this.shopId, "event", "trading" );
	}
	
	public void Set_EventItemList(List<ShopItem> _newEventItemList){
		_allEventItemList = _newEventItemList;
		
		SetEventItemDetail();
		SetCollectedItem();
	}
	
	public void ExchangeItem(int itemId) {
		// The result string also serves as the popup wording key when the check fails.
		string tempResult = "success";
		
		ShopItem tempFindItem = _allEventItemList.Find(delegate(ShopItem i){
			return i.getItemId() == itemId;
		});
		
		if(tempFindItem != null) {
			// Every ingredient is checked against the held total. For example, needing 5 while
			// holding 3 gives "invalidAmount" and stops the loop.
			for(int i = 0; i < tempFindItem.getExchangeItemList().Count; ++i) {
				ItemAmount tempItemAmount = (ItemAmount)tempFindItem.getExchangeItemList()[i];
				
				if(inventory_manager.FindAllItemAmount(tempItemAmount.getItemId().ToString(), character_manager.GetCurrentPlayerCharacter()._inventoryItemList) < tempItemAmount.getAmount()) {
					tempResult = "invalidAmount";
					break;
				}
			}
		} else {
			tempResult = "invalidItemId";
		}
		
		if(tempResult == "success") {
			// Requests a single unit of the chosen reward; the server call carries the shop id.
			shop_service.sendExchangeItem(new List<ItemAmount>(){new ItemAmount(itemId, 1)}, shopId, "");
		} else {
			ShowPopup(tempResult);
		}
	}
	
	public void ExchangeItemResult() {
		ShowPopup("buySuccess_giftbox");
		
		SetCollectedItem();
		
		// 선물상자 표시
		giftboxNotiIcon.ShowNotiIcon();
		
		// Only when GAME_MODE is "SERVER" is the list fetched again; otherwise the rows keep their
		// old remaining amounts.
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER") {
			this.Get_ItemList();
		}
	}
}
