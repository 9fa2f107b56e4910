/*
 * Drives the inventory grid of the current player character. It filters the character's item list
 * by tab and sub-filter, fills a pooled set of item slots, and starts sell, drop, sphere-removal
 * and slot-purchase actions. Each action checks a local rule first. It then either changes data at
 * once (GAME_MODE "CLIENT" or unset) and calls its ...Result method, or sends a request through a
 * service. The ...Result methods rebuild the grid through AddItemFromInventoryToGrid, which also
 * looks up the managers on first use, so a rebuild must run before methods that read
 * characterManager or the slot list; the scroll position is saved in oldPosY before server
 * requests and restored by the next rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class All_Inventory_Controller : MonoBehaviour
{
	/// <summary>
	/// Item slot prefab, loaded in GetAllComponent and instantiated whenever the pool has no free
	/// slot left.
	/// </summary>
	private GameObject ITEMSLOT;
	public InventoryTab inventoryTab;
	public enum InventoryTab {equipment,consumable, sphere ,misc };

	public CategoryTab categoryTab;
	public enum CategoryTab{ inventory , storage };

	private CharacterManager characterManager;
	private InventoryManager inventoryManager;
	private ItemManager itemManager;
	private InventorySystem_Service inventory_service;
	private ShopSystem_Service shop_service;
	private PopupPanel_Setting Popup_Setting;


	/// <summary>
	/// Pool of slot objects: the first InventoryIndex entries are parented to the grid and show
	/// items, the rest wait under backupList for reuse.
	/// </summary>
	private List<StatusItemDetail> inventoryItemSlotList;

	public All_Equipment_Controller allEquipmentController;
	public All_Storage_Controller allStorageController;


	public ItemDetail_Setting inventoryDetailPanel;
	public ItemDetail_Setting inventorySphereDetailPanel;
	public ItemDetail_Setting inventoryMiscDetailPanel;
	public ItemDetail_Setting inventoryEquipmentDetailPanel;

	public ShowMoneyAndDiamond money_tab;
	public ShowMoneyAndDiamond diamondAmount;

	public SelectItemAmount itemAmountSetting;

	public UIPanel inventoryPanel;
	public UIGrid inventoryGrid;
	public UILabel inventoryMaxSlot;
	public GameObject autoEquipButton;
	public UILabel InventoryHeader;

	public Transform backupList;
	public GameObject Warning_Panel;
	public UILabel Warning_Message;
	
	/// <summary>
	/// Panel y position to restore on the next rebuild; zero means use the default position, and
	/// the rebuild resets it to zero after using it.
	/// </summary>
	private float oldPosY;
	/// <summary>
	/// Number of pool slots filled in the current rebuild, which is also the index of the next slot
	/// to reuse.
	/// </summary>
	private int InventoryIndex = 0;
	/// <summary>
	/// Zero-based index into the selected equipment's extension slot list, written by
	/// PreRemoveSphereFromEquipment and read by RemoveSphereFromEquipment.
	/// </summary>
	private int selectRemoveSphereIndex = 0;
	private int sellInvSlotId = 0;

	public GameObject Filter_Equipment;
	public GameObject Filter_Food;
	public GameObject Filter_Sphere;
	public GameObject Filter_Misc;
	
	private bool isFinishInitialList = false;
	private bool isGetComplete  = false;
	private bool finishUpdateItemInList= false;

	/// <summary>
	/// Sub-filter set by SetFilter and cleared on every tab change; empty shows all items of the
	/// tab. It is compared against the item's lowercased filter, so only lowercase values can
	/// match.
	/// </summary>
	private string filter = string.Empty;
	
	void Start()
	{
	}

	/// <summary>
	/// Lets other code wait for a rebuild: false while AddItemFromInventoryToGrid runs, true once
	/// it has finished.
	/// </summary>
	public bool Get_FinishUpdateItemInList()
	{
		return finishUpdateItemInList;
	}

	/// <summary>
	/// Moves the first item with this id to the front of the character's list and rebuilds so it
	/// appears first; returns false and changes nothing when no item matches. characterManager must
	/// already be set by an earlier rebuild.
	/// </summary>
	public bool SwapItemToFirstObject(string itemId)
	{
		bool isAchieve = false;
		InventoryItem p = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Find(
			delegate (InventoryItem temp)
			{
				return temp._item_id == itemId;
			});
		if (p != null)
		{
			characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Remove(p);
			characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Insert(0, p);

			AddItemFromInventoryToGrid();
			isAchieve = true;
		}

		return isAchieve;
	}

	/// <summary>
	/// Returns the object of pool entry 0, or null on an empty pool; that entry may be parked under
	/// backupList if the last rebuild showed no items.
	/// </summary>
	public GameObject Get_FirstInventoryObject()
	{
		if(inventoryItemSlotList.Count > 0 && inventoryItemSlotList[0] != null)
		{
			return inventoryItemSlotList[0].gameObject;
		}

		return null;
	}

	public void SetOldYWithCurrentValue()
	{
		SetOldPosY( inventoryPanel.transform.localPosition.y);
	}

	private void SetOldPosY(float newValue)
	{
		oldPosY = newValue;
	}

	/// <summary>
	/// Equipment and spheres are offered one at a time whatever sellAmount is, other types use
	/// sellAmount. When CheckInventoryItemExtensionSlotIsEmpty returns false nothing is offered and
	/// the "equipSphere" message is shown instead.
	/// </summary>
	public void ChooseSellInventoryItem(InventoryItem selectedItem,ItemDetail_Setting selectedPanel,int sellAmount = 1)
	{
		inventoryDetailPanel = selectedPanel;
		if(inventoryManager.CheckInventoryItemExtensionSlotIsEmpty(selectedItem))
		{
			Item info = itemManager.Find_Item(selectedItem._item_id);
			if(info._type == "weapon" || info._type == "armor" || info._type == "accessory"
			   || info._type == "costume" || info._type == "sphere")
			{
				ShowPopupSellInventoryItem(selectedItem,1);
			}
			else
			{
				ShowPopupSellInventoryItem(selectedItem,sellAmount);
			}
		}
		else
		{
			callPopup("equipSphere");
		}
	}

	public void ShowPopupSellInventoryItem(InventoryItem selectedItem, int sellAmount)
	{
		if (Popup_Setting == null) 
		{
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		}
		
		Item selectedItemData = itemManager.Find_Item(selectedItem._item_id);
		// The price shown is a quarter of the gold price, rounded half away from zero, times the
		// amount: a gold price of "150" gives 37.5, rounded to 38, and selling 3 shows 114.
		// int.Parse throws if _goldPrice is not an integer string.
		string description = Localization.Get("label_doyouwanttosell") + string.Empty
			+ GameWordingUtility.Get_ItemLocalize(selectedItemData._name, selectedItemData._lv) + "("
				+ sellAmount + Localization.Get("label_sellfor") 
				+ System.Math.Round((int.Parse(selectedItemData._goldPrice) * 0.25f),System.MidpointRounding.AwayFromZero) * sellAmount ;

		Popup_Setting.SettingPopup (string.Empty,description,true,false);
		Popup_Setting.PlayTweenScale (true);
		// The sale is sent only when the player confirms with OK.
		Popup_Setting.SettingOKButton_OnClickEvent (delegate 
		{
			SellInventoryItem(selectedItem,sellAmount);
		});
	}

	public void SellInventoryItem(InventoryItem selectedItem, int sellAmount)
	{
		// Saves the scroll position so the rebuild after the sale returns to the same place.
		SetOldPosY(inventoryPanel.transform.localPosition.y);
		List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount> inventoryAmountList = new List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount>();
		// The request carries the slot id and amount, not the item id.
		inventoryAmountList.Add(new com.pelroFen.chaosSphere.common.networkObject.InventoryAmount(int.Parse(selectedItem._slot_id), sellAmount));
		shop_service.SetInventoryController(this);
		shop_service.sendSellItem(inventoryAmountList);

	}

	/// <summary>
	/// Refreshes the grid, closes the detail panel stored by ChooseSellInventoryItem and redraws
	/// the money display.
	/// </summary>
	public void SellInventoryItemResult()
	{
		AddItemFromInventoryToGrid();
		inventoryDetailPanel.ClosePanel();
		money_tab.SetValue();
	}

	public void ShowPopupBuyInventorySlot()
	{
		if (Popup_Setting == null) 
		{
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		}

		string description = string.Empty + Localization.Get ("label_msg_increaseInvSlot");
		Popup_Setting.SettingPopup (string.Empty, description, true,false);
		Popup_Setting.PlayTweenScale (true);
		Popup_Setting.SettingOKButton_OnClickEvent (delegate 
		{
			BuyInventorySlot ();
		});
	}

	/// <summary>
	/// Sends a purchase request only in "SERVER" mode; in any other mode the call does nothing.
	/// </summary>
	public void BuyInventorySlot()
	{
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			inventory_service.sendBuyInventorySlot(int.Parse(characterManager.GetCurrentPlayerCharacter()._id));
		}
	}

	/// <summary>
	/// The label reads "count/max slots", where the count comes from GetCurrentInventoryAmount
	/// rather than from the slots visible in the grid.
	/// </summary>
	public void ShowInventorySlotAmount(bool isUpdateDiamond = false )
	{
		inventoryMaxSlot.text = GetCurrentInventoryAmount()  + "/" + characterManager.GetCurrentPlayerCharacter()._max_inventory_slot;

		if(isUpdateDiamond)
		{
			diamondAmount.SetValue();
		}
	}

	public void SetFilter(string type)
	{
		filter = type;
	}

	/// <summary>
	/// Maps a button object name to a tab, shows only that tab's filter bar and clears the
	/// sub-filter; the auto-equip button is shown only for equipment. An unknown name hides every
	/// filter bar but keeps the previous tab, and the grid is not rebuilt here.
	/// </summary>
	public void Set_InventoryTab(string tabName)
	{
		Filter_Equipment.SetActive(false);
		Filter_Food.SetActive(false);
		Filter_Misc.SetActive(false);
		Filter_Sphere.SetActive(false);
		if(tabName== "Button_Equipment")
		{
			inventoryTab = InventoryTab.equipment;
			InventoryHeader.text = Localization.Get("bt_equipment");
			autoEquipButton.SetActive(true);
			Filter_Equipment.SetActive(true);
		}
		else if(tabName == "Button_Consumable")
		{
			inventoryTab = InventoryTab.consumable;
			InventoryHeader.text = Localization.Get("bt_consumable");
			autoEquipButton.SetActive(false);
			Filter_Food.SetActive(true);
		}
		else if(tabName == "Button_Sphere")
		{
			inventoryTab = InventoryTab.sphere;
			InventoryHeader.text = Localization.Get("bt_sphere");
			autoEquipButton.SetActive(false);
			Filter_Sphere.SetActive(true);
		}
		else if(tabName == "Button_Misc")
		{
			inventoryTab = InventoryTab.misc;
			InventoryHeader.text = Localization.Get("bt_misc");
			autoEquipButton.SetActive(false);
			Filter_Misc.SetActive(true);
		}
		filter=string.Empty;
	}

	public void WarningRemoveItem(ItemDetail_Setting selectedPanel)
	{
		inventoryDetailPanel = selectedPanel;
		// Scales the warning panel from zero to full size over 0.1 seconds; the detail panel
		// stored here is the one RemoveItemFromInventory later reads.
		Warning_Message.text = "Are you sure you want to delete this item?";
		Warning_Panel.transform.localScale = new Vector3(0,0,0);
		Warning_Panel.transform.localPosition = new Vector3(0,0,0);
		iTween.ScaleTo(Warning_Panel,new Vector3(1,1,1),0.1f);
	}

	public void CheckAllSphereCanEquipWhenSelectSphereTab()
	{
		if(inventoryTab == InventoryTab.sphere)
		{
			CheckAllSphereCanEquip();
		}
	}

	/// <summary>
	/// Re-colors only slots currently under the grid, so parked slots in backupList are skipped.
	/// </summary>
	public void CheckAllSphereCanEquip()
	{
		foreach (StatusItemDetail temp in inventoryItemSlotList)
		{
			if(temp.transform.parent == inventoryGrid.transform)
			{
				CheckSphereCanEquip(temp);
			}
		}
	}

	/// <summary>
	/// The same slot action equips the item in the inventory category and moves it to storage in
	/// the storage category.
	/// </summary>
	public void ChooseSelectItemAction(InventoryItem selectedItem, ItemDetail_Setting selectedPanel)
	{
		if(categoryTab == CategoryTab.inventory)
		{
			allEquipmentController.SelectEquip(selectedItem,selectedPanel);
		}
		else if(categoryTab == CategoryTab.storage)
		{
			allStorageController.MoveItemFromInventoryToStorage(selectedItem,selectedPanel);
		}
	}

	public void PreRemoveSphereFromEquipment(string obj_name)
	{
		Debug.Log("Remove Sphere");
		// The sphere button index is the last character of its name, one-based: "Sphere3" gives
		// index 2. A name not ending in a digit makes int.Parse throw.
		selectRemoveSphereIndex = int.Parse(obj_name.Substring(obj_name.Length-1,1))-1;
		// Indexes past the extension slot list are ignored, and so are slot ids with no matching
		// inventory item.
		if(selectRemoveSphereIndex< inventoryEquipmentDetailPanel.selectedItem._extension_SlotList.Count)
		{
			string selectSphereSlotId = inventoryEquipmentDetailPanel.selectedItem._extension_SlotList[selectRemoveSphereIndex];
			InventoryItem p = characterManager.GetCurrentPlayerCharacter()._inventoryItemList.
				Find(delegate(InventoryItem x) {return x._slot_id.Equals(selectSphereSlotId);});
			Debug.Log(selectSphereSlotId + " " + p);
			if(p != null)
			{
				inventorySphereDetailPanel.Set_ItemDetailWithInventoryItem(p);
				inventorySphereDetailPanel.transform.localPosition = new Vector3(250,-30,0);
			}
		}
	}

	/// <summary>
	/// Uses the index stored by PreRemoveSphereFromEquipment, so that method must have run for the
	/// same equipment; an empty slot id does nothing.
	/// </summary>
	public void RemoveSphereFromEquipment()
	{
		string sphereSlotId = inventoryEquipmentDetailPanel.selectedItem._extension_SlotList[selectRemoveSphereIndex];
		if(sphereSlotId!=string.Empty)
		{
			string desc = inventoryManager.canEquipSphere(string.Empty,string.Empty);
			
			if(desc == "success")
			{
				// Local mode unequips at once and refreshes; server mode only saves the scroll
				// position and sends the request, with no refresh here.
				if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
				{		
					inventoryManager.equipSphere( inventoryEquipmentDetailPanel.selectedItem._slot_id,string.Empty,sphereSlotId);
					RemoveSphereFromEquipmentResult(true,string.Empty);	
				}		
				else
				{
					SetOldPosY(inventoryPanel.transform.localPosition.y);
					inventory_service.sendEquipSphere(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),0,long.Parse(inventoryEquipmentDetailPanel.selectedItem._slot_id),long.Parse(sphereSlotId),true);					
				}
				inventorySphereDetailPanel.ClosePanel();						
			}
			else
			{
				RemoveSphereFromEquipmentResult(false,desc);
			}
		}				
	}

	public void RemoveSphereFromEquipmentResult(bool result , string desc)
	{
		if(result)
		{
			// Re-reads the equipment detail panel so the removed sphere disappears from it before
			// the grid is rebuilt.
			inventoryEquipmentDetailPanel.Set_ItemDetailWithInventoryItem(inventoryEquipmentDetailPanel.selectedItem);
			AddItemFromInventoryToGrid();
		}
		else
		{
			callPopup(desc);
		}
	}

	/// <summary>
	/// Works on the whole stack: the full _amount of the selected slot is removed or sent. If the
	/// check fails nothing changes and no message is shown.
	/// </summary>
	public void RemoveItemFromInventory()
	{
		if(inventoryManager.canRemoveItemWithSpecificSlot(inventoryDetailPanel.selectedItem._slot_id,inventoryDetailPanel.selectedItem._item_id,inventoryDetailPanel.selectedItem._amount))
		{
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
			{
				inventoryManager.removeItemWithSpecificSlot(inventoryDetailPanel.selectedItem._slot_id,inventoryDetailPanel.selectedItem._amount);
				RemoveItemFromInventoryResult(true,string.Empty);	
			}
			else
			{
				SetOldPosY(inventoryPanel.transform.localPosition.y);
				inventory_service.sendDropItem(int.Parse(characterManager.GetCurrentPlayerCharacter()._id)
				                               ,inventoryDetailPanel.selectedItem._slot_id,inventoryDetailPanel.selectedItem._amount);
			}					
		}
		else
		{
			RemoveItemFromInventoryResult(false,string.Empty);
		}
	}

	public void RemoveItemFromInventoryResult(bool result, string desc)
	{
		if(result)
		{			
			AddItemFromInventoryToGrid();
			inventoryDetailPanel.ClosePanel();	
		}
	}

	/// <summary>
	/// Walks the character's list in order and shows each item that has an id, is not equipped, is
	/// not held inside another item, is known to itemManager, matches the tab's types and passes
	/// the sub-filter. The type is lowercased first, so an item of type "Recipe" still appears on
	/// the misc tab.
	/// </summary>
	public void AddItemFromInventoryToGrid()
	{
		if(!isGetComplete)
		{
			GetAllComponent();
		}
		finishUpdateItemInList = false;
		InventoryIndex = 0;

		List<string>equipItemInOtherItem = inventoryManager.Get_EquipItemInOtherItem();
		for(int i=0; i< characterManager.GetCurrentPlayerCharacter()._inventoryItemList.Count; i++)
		{
			InventoryItem item = characterManager.GetCurrentPlayerCharacter()._inventoryItemList[i];
			
			if(item._item_id != string.Empty && !item._equipStatus && !inventoryManager.CheckSlotIdWithEquipItemInOtherItemList(equipItemInOtherItem,item._slot_id))
			{
				Item itemData = itemManager.Find_Item(item._item_id);
				if(itemData != null)
				{
					// This local filter hides the field; this.filter below is the sub-filter
					// chosen by the player.
					string type = itemData._type.ToLower();
					string filter = itemData._filter.ToLower();
					if((inventoryTab == All_Inventory_Controller.InventoryTab.equipment && (type== "weapon" || type == "armor" || type == "accessory" || type == "costume")) 
					   || (inventoryTab == All_Inventory_Controller.InventoryTab.consumable && type== "usable")
					   || (inventoryTab == All_Inventory_Controller.InventoryTab.sphere && type== "sphere")
					   || (inventoryTab == All_Inventory_Controller.InventoryTab.misc && (type == "unusable" || type == "voucher" || type == "recipe")))
					{
						if(this.filter == string.Empty || this.filter == filter)
						{
							AddItemToListAndGrid(item);
						}
					}					
				}				
			}
		}

		// Slots left over from a longer previous list are parked, not destroyed, so later rebuilds
		// can reuse them.
		for(int i= InventoryIndex; i< inventoryItemSlotList.Count; i++)
		{
			inventoryItemSlotList[i].transform.SetParent(backupList);
			inventoryItemSlotList[i].transform.localPosition = Vector3.zero;
		}
		
		ShowInventorySlotAmount(false);
		inventoryGrid.enabled = true;

		// The clip offset is set opposite to the panel position: a saved y of 200 gives an offset
		// of -200.
		if(oldPosY == 0)
		{
			inventoryPanel.transform.localPosition = new Vector3(114,85.5f,0);	
			inventoryPanel.clipOffset = new Vector2(0,-80);
		}
		else
		{
			inventoryPanel.transform.localPosition = new Vector3(114,oldPosY,0);	
			inventoryPanel.clipOffset = new Vector2(0,oldPosY * -1);
			oldPosY =0;
		}
		finishUpdateItemInList = true;
	}

	/// <summary>
	/// Reuses the next pooled slot when one exists, otherwise instantiates the prefab under the
	/// grid and adds it to the pool; InventoryIndex advances in both cases. Reused slots keep the
	/// detail panels assigned when they were created.
	/// </summary>
	private void AddItemToListAndGrid(InventoryItem newItem)
	{
		if(InventoryIndex < inventoryItemSlotList.Count)
		{
			inventoryItemSlotList[InventoryIndex].gameObject.name = "ItemSlot" + InventoryIndex+ "-" + newItem._item_id;
			inventoryItemSlotList[InventoryIndex].Set_ItemSlot(newItem);
			CheckSphereCanEquip(inventoryItemSlotList[InventoryIndex]);
			inventoryItemSlotList[InventoryIndex++].transform.SetParent(inventoryGrid.transform);
		}
		else
		{			
			GameObject itemSlotObject = NGUITools.AddChild(inventoryGrid.gameObject,ITEMSLOT);
			StatusItemDetail itemSlot = itemSlotObject.GetComponent<StatusItemDetail>();
			// Until InitialItemInList has finished, each new slot looks up its own components
			// first; afterwards this step is skipped.
			if(!isFinishInitialList)
			{
				itemSlot.GetAllComponent();
			}
			if(newItem != null)
			{
				itemSlotObject.name = "ItemSlot" + InventoryIndex+ "-" + newItem._item_id;
				itemSlot.SetExtraComponent(inventoryEquipmentDetailPanel,inventoryMiscDetailPanel);
				itemSlot.Set_ItemSlot(newItem);
				CheckSphereCanEquip(itemSlot);
			}
			InventoryIndex++;
			inventoryItemSlotList.Add(itemSlot);
		}
	}

	private void CheckSphereCanEquip(StatusItemDetail itemSlot)
	{
		//In the sphere tab, check whether the sphere can be equipped to the selected item
		if(inventoryTab == All_Inventory_Controller.InventoryTab.sphere)
		{

			// With no equipment selected every sphere looks normal, as it does when the selected
			// item is "usable". Otherwise each sphere is greyed out unless canEquipSphere returns
			// "success" for that pair.
			if(allEquipmentController.selectEquipmentItem != null)
			{
				Item data = itemManager.Find_Item(allEquipmentController.selectEquipmentItem._item_id);
				if(data._type == "usable")
				{
					itemSlot.SetItemToNormalColor();
				}
				else
				{
					string desc = inventoryManager.canEquipSphere(allEquipmentController.selectEquipmentItem._slot_id,itemSlot.currentItem._slot_id);
				
					if(desc!= "success")
					{
						itemSlot.SetItemCannotEquip();
					}
					else
					{
						itemSlot.SetItemToNormalColor();
					}
				}
				
			}
			else
			{
				itemSlot.SetItemToNormalColor();
			}
		}
		else
		{
		 	itemSlot.SetItemToNormalColor();
		}
		
	}

	private void InitialItemInList()
	{
		// Pre-creates empty slots for half the list length, rounded down: 7 items give 3 slots.
		int initialLimit = characterManager.GetCurrentPlayerCharacter ()._inventoryItemList.Count / 2;
		for (int i = 0; i < initialLimit; i++) 
		{
			AddItemToListAndGrid(null);
		}
		isFinishInitialList = true;
	}

	private int GetCurrentInventoryAmount()
	{
		// Counts every entry with _equipStatus false, including any with an empty item id.
		int amount = characterManager.GetCurrentPlayerCharacter ()._inventoryItemList.FindAll (x => !x._equipStatus).Count;
		return amount;
	}

	private void callPopup(string description)
	{
		if (Popup_Setting == null) 
		{
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		}

		Popup_Setting.SettingPopup (string.Empty,Notification_Popup_Message.CheckMessage(description), false,false);
		Popup_Setting.PlayTweenScale (true);
	}

	/// <summary>
	/// Runs once, on the first rebuild: finds the services and managers by scene path, creates the
	/// empty slot pool and loads the prefab. GameObject.Find returns null for a missing path, and
	/// the GetComponent call on it then throws.
	/// </summary>
	private void GetAllComponent()
	{
		isGetComplete = true;
		inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
		shop_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ShopSystem_Service>();
		inventoryItemSlotList = new List<StatusItemDetail>();
		characterManager = GameObject.Find ("Game_System_Manager/CharacterManager").GetComponent<CharacterManager> ();
		inventoryManager =  GameObject.Find ("Game_System_Manager/InventoryManager").GetComponent<InventoryManager> ();
		itemManager = GameObject.Find ("Game_System_Manager/ItemManager").GetComponent<ItemManager>();
		ITEMSLOT =  (GameObject)Resources.Load ("Prefabs/Inventory/ItemSlot", typeof(GameObject));
	}
}
