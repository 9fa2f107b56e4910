/*
 * Shows the user's storage in a pooled grid of item slots and moves items between storage and the
 * current character's inventory. Each move checks InventoryManager first. It then applies the move
 * at once in "CLIENT" or unset GAME_MODE, or sends a request otherwise. A successful result
 * rebuilds both the storage grid and the linked inventory grid. Managers and the slot prefab are
 * looked up on first use by SetStorageList or AddItemFromInventoryToGrid, which must run before
 * the other methods.
 */
using UnityEngine;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class All_Storage_Controller : MonoBehaviour {

	/// <summary>
	/// Slot prefab, the same resource the inventory grid uses.
	/// </summary>
	private GameObject ITEMSLOT;

	private UserDataManager userManager;

	/// <summary>
	/// Slot pool: the first storageIndex entries are in the grid, the rest are parked under
	/// backupList.
	/// </summary>
	private List<StatusItemDetail> storageItemSlotList;

	/// <summary>
	/// Found only when GAME_MODE is "SERVER" at first setup; the server branches below use it.
	/// </summary>
	private InventorySystem_Service inventory_service;
	private InventoryManager inventoryManager;

	private PopupPanel_Setting Popup_Setting;

	private int storageIndex = 0;
	public All_Inventory_Controller all_inventory_controller;
	private Storage selectEquipmentItem;
	private Storage selectSphereItem;

	public ItemDetail_Setting storageDetailPanel;
	public ItemDetail_Setting storageSphereDetailPanel;
	public ItemDetail_Setting storageMiscDetailPanel;
	
	public ShowMoneyAndDiamond diamondAmount;
	
	public UIPanel storagePanel;
	public UIGrid storageGrid;
	public UILabel storageMaxSlot;
	public Transform backupList;

	private bool isGetComplete  = false;

	void Start ()
	{
	
	}

	public void ShowPopupBuyStorageSlot()
	{
		if (Popup_Setting == null) 
		{
			Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		}

		string description = string.Empty + Localization.Get ("label_msg_increaseStrSlot");
		
		Popup_Setting.SettingPopup (string.Empty, description, true,false);
		Popup_Setting.PlayTweenScale (true);
		Popup_Setting.SettingOKButton_OnClickEvent (delegate 
		{
			BuyStorageSlot ();
		});
	}

	/// <summary>
	/// Only "SERVER" mode sends a request, and the service is looked up on each call rather than
	/// taken from the cached field.
	/// </summary>
	public void BuyStorageSlot()
	{
		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			InventorySystem_Service inventoryService =
				GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
			inventoryService.sendBuyStorageSlot();
		}
	}

	public void ShowStorageSlot()
	{
		// The label reads "stored count/max storage slots", and the diamond display is refreshed
		// with it.
		storageMaxSlot.text = userManager.GetNumberItemInStorage() + "/" + userManager.GetCurrentUserData()._maxStorageSlot;
		diamondAmount.SetValue();
	}

	/// <summary>
	/// On success the detail panel closes whether the move was applied locally or only sent; on
	/// failure the reason from CanMoveItemFromStorageToInventory is shown as a popup.
	/// </summary>
	public void MoveItemFromStorageToInventory(Storage selectedItem,ItemDetail_Setting selectedPanel)
	{
		string desc = inventoryManager.CanMoveItemFromStorageToInventory();
		
		if(desc == "success")
		{		
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
			{
				inventoryManager.MoveItemFromStorageToInventory(selectedItem);
				MoveItemFromStorageToInventoryResult(true,string.Empty);
			}
			else
			{
				Debug.Log(selectedItem.getStorageId());
				List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount> inventoryAmountList = new List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount>();
				// The whole stack moves: the request carries the storage id and the entry's full
				// amount.
				inventoryAmountList.Add(new com.pelroFen.chaosSphere.common.networkObject.InventoryAmount(selectedItem.getStorageId(), selectedItem.getAmount()));
				inventory_service.sendMoveitemFromStorageToInventory(inventoryAmountList);		
			}
			selectedPanel.ClosePanel();
		}
		else
		{
			MoveItemFromStorageToInventoryResult(false,desc);
		}
	}
	
	/// <summary>
	/// Rebuilds this grid and then the inventory grid, because a move changes both lists.
	/// </summary>
	public void MoveItemFromStorageToInventoryResult(bool result, string desc)
	{
		if(result)
		{
			AddItemFromInventoryToGrid();
			all_inventory_controller.AddItemFromInventoryToGrid();
		}
		else
		{
			callPopup(desc);
		}
	}

	/// <summary>
	/// Same flow as the opposite move; the server request parses the inventory slot id and amount
	/// from strings, so non-numeric values throw.
	/// </summary>
	public void MoveItemFromInventoryToStorage(InventoryItem selectedItem, ItemDetail_Setting selectedPanel)
	{
		string	desc =	inventoryManager.CanMoveItemFromInventoryToStorage(selectedItem);
		
		if(desc == "success")
		{		
			if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
			{
				inventoryManager.MoveItemFromInventoryToStorage(selectedItem);
				// The local path calls the storage-to-inventory result handler; both handlers
				// refresh the same two grids on success.
				MoveItemFromStorageToInventoryResult(true,string.Empty);
			}
			else
			{
				List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount> inventoryAmountList = new List<com.pelroFen.chaosSphere.common.networkObject.InventoryAmount>();
				inventoryAmountList.Add(new com.pelroFen.chaosSphere.common.networkObject.InventoryAmount(long.Parse(selectedItem._slot_id), int.Parse(selectedItem._amount)));
				inventory_service.sendMoveItemFromInvenotryToStorage(inventoryAmountList);
			}	
			selectedPanel.ClosePanel();
		}
		else
		{
			MoveItemFromInventoryToStorageResult(false,desc);
		}
	}

	public void MoveItemFromInventoryToStorageResult(bool result, string desc)
	{
		if(result)
		{
			AddItemFromInventoryToGrid();
			all_inventory_controller.AddItemFromInventoryToGrid();
		}
		else
		{
			callPopup(desc);
		}
	}

	/// <summary>
	/// The last character of obj_name, one-based, picks an equipped sphere of the storage item
	/// shown in itemPanel: "Sphere1" gives index 0. Indexes past the list are ignored.
	/// </summary>
	public void SelectSphere(string obj_name,ItemDetail_Setting itemPanel)
	{
		storageDetailPanel = itemPanel;
		int index = int.Parse(obj_name.Substring(obj_name.Length-1,1)) -1;
		if(index< storageDetailPanel.storageItem.getEquippedSphereList().Count)
		{
			selectSphereItem = userManager.Get_EquipsphereStorageItemofCurrentUser(storageDetailPanel.storageItem.getEquippedSphereList()[index].ToString());
			storageSphereDetailPanel.Set_ItemDetailWithStorageData(selectSphereItem,true);
			storageSphereDetailPanel.transform.localPosition = new Vector3(-175,-30,0);
		}

	}

	/// <summary>
	/// Local mode replaces the storage list with GameTempDataUtility data and draws it. Server mode
	/// requests the list when it is null or empty, passing this controller along. Otherwise it
	/// draws the cached list.
	/// </summary>
	public void SetStorageList()
	{
		if(!isGetComplete)
		{
			GetAllComponent();
		}

		if(PlayerPrefs.GetString("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString("GAME_MODE") == string.Empty)
		{
			userManager.GetCurrentUserData()._storageList = GameTempDataUtility.SetStorageData();
			AddItemFromInventoryToGrid();
		}
		else
		{
			if(userManager.GetCurrentUserData()._storageList == null || userManager.GetCurrentUserData()._storageList.Count == 0)
			{
				InventorySystem_Service inventoryService = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
				inventoryService.sendGetCurrentUserStorageList(this);
			}
			else
			{
				inventory_service.Set_StorageController(this);
				AddItemFromInventoryToGrid();
			}
		}
	}

	/// <summary>
	/// Shows each stored entry with a nonzero item id whose storage id is not held inside another
	/// stored item. Leftover slots are then parked, and the label and scroll position are reset.
	/// </summary>
	public void AddItemFromInventoryToGrid()
	{
		if(!isGetComplete)
		{
			GetAllComponent();
		}

		storageIndex = 0;
		
		List<string>equipItemInOtherItem = inventoryManager.Get_EquipItemInOtherStorageItem();
		for(int i=0; i< userManager.GetCurrentUserData()._storageList.Count; i++)
		{
			Storage item =  userManager.GetCurrentUserData()._storageList[i];
			
			if(item.getItemId() != 0)
			{
				if( !inventoryManager.CheckSlotIdWithEquipItemInOtherItemList(equipItemInOtherItem,item.getStorageId().ToString()))
				{
					AddItemToListAndGrid(item);
				}
			}
		}
		
		for(int i= storageIndex; i< storageItemSlotList.Count; i++)
		{
			storageItemSlotList[i].transform.SetParent(backupList);
			storageItemSlotList[i].transform.localPosition = Vector3.zero;
		}

		ShowStorageSlot();
		storageGrid.enabled = true;
		// No saved scroll position is restored here; the panel always returns to y 160 with a
		// matching -160 clip offset.
		storagePanel.transform.localPosition = new Vector3(114,160,0);	
		storagePanel.clipOffset = new Vector2(0,-160);
	}

	/// <summary>
	/// Reuses the next pooled slot or instantiates a new one. Only new slots get isInventory false
	/// and the storage detail panels, and reused slots keep these from creation.
	/// </summary>
	private void AddItemToListAndGrid(Storage newItem)
	{
		if(storageIndex < storageItemSlotList.Count)
		{
			storageItemSlotList[storageIndex].gameObject.name = "ItemSlot" + storageIndex+ "-" + newItem.getItemId();
			storageItemSlotList[storageIndex].Set_ItemSlotWithStorageItem(newItem);
			storageItemSlotList[storageIndex++].transform.SetParent(storageGrid.transform);
		}
		else
		{		
			GameObject itemSlotObject = NGUITools.AddChild(storageGrid.gameObject,ITEMSLOT);
			StatusItemDetail itemSlot = itemSlotObject.GetComponent<StatusItemDetail>();
			if( newItem != null)
			{
				itemSlotObject.name = "ItemSlot" + storageIndex+ "-" + newItem.getItemId();
				itemSlot.isInventory = false;
				itemSlot.SetExtraComponent(storageDetailPanel,storageMiscDetailPanel);
				itemSlot.Set_ItemSlotWithStorageItem(newItem);		
			}
			storageIndex++;
			storageItemSlotList.Add(itemSlot);
		}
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
	/// Sets up once: managers by scene path, a fresh slot pool and the prefab.
	/// </summary>
	private void GetAllComponent()
	{
		isGetComplete = true;
		userManager = GameObject.Find ("Game_System_Manager/UserDataManager").GetComponent<UserDataManager>();
		inventoryManager =  GameObject.Find ("Game_System_Manager/InventoryManager").GetComponent<InventoryManager> ();
		storageItemSlotList = new List<StatusItemDetail>();
		ITEMSLOT =  (GameObject)Resources.Load ("Prefabs/Inventory/ItemSlot", typeof(GameObject));

		if(PlayerPrefs.GetString("GAME_MODE") == "SERVER")
		{
			inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
		}
	}


}
