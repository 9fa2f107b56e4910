/*
 * Lays out the rows that list a pack's contents, one ItemInPackDetail_Setting per entry, in a
 * single column. Set_ItemInPackList takes parallel id and amount lists and redraws. Rows are
 * pooled: existing slots are renamed, moved and shown, new slots are created from a prefab only
 * when the pool runs out, and leftover slots are hidden. Clicking a row's info button opens the
 * shared item detail panel for that id. Start must run before Set_ItemInPackList, because it
 * creates the lists and loads the prefab.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Item in pack controller.
/// </summary>
public class ItemInPack_Controller : MonoBehaviour {
	
	GameObject ITEMINPACKSLOT;
	
	ItemManager item_manager;
	
	List<string> itemIdList;
	List<string> itemAmountList;

	List<ItemInPackDetail_Setting> itemListInGrid;
	int itemListInGridIndex;
	
	int maxIconInRow;
	int maxRow;
	
	float startPosX;
	float startPosY;
	float gapX;
	float gapY;
	
	public ItemDetail_Setting equipDetailSetting;
	
	void Start () {
		ITEMINPACKSLOT = (GameObject)Resources.Load("Prefabs/UI/ItemInPackSlot",typeof(GameObject));
		item_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<ItemManager>();

		itemListInGrid = new List<ItemInPackDetail_Setting>();
		
		itemIdList = new List<string>();
		itemAmountList = new List<string>();
		
		// One icon per row and six rows: only the first six slots get a computed position.
		maxIconInRow = 1;
		maxRow = 6;
		
		startPosX = -260;
		startPosY = 110;
		
		gapX = 0;
		gapY = 60;
	}
	
	/// <summary>
	/// Sets the item in pack list.
	/// </summary>
	public void Set_ItemInPackList(List<string> newitemIdList, List<string> newitemAmountList) {
		itemIdList = newitemIdList;
		itemAmountList = newitemAmountList;
		
		// The amount list must have at least as many entries as the id list, because both are read
		// at the same index.
		UpdateItemInList();
	}
	
	/// <summary>
	/// Updates the item in list.
	/// </summary>
	void UpdateItemInList() {
		
		// Restarting at zero makes the loop reuse pooled slots from the front.
		itemListInGridIndex = 0;
		
		for (int i=0; i<itemIdList.Count; i++) {
			
			ItemInPackDetail_Setting newItemInPack = AddItemToListAndGrid(itemIdList[i]);
			// A copy made per pass, so each callback opens its own item rather than reading the
			// shared loop counter after the loop ends.
			string currentItemId = itemIdList[i];
			
			newItemInPack.Set_ItemInPack(itemIdList[i], itemAmountList[i],delegate {
				ShowItemDetail(currentItemId);	
			});
			
		}
		
		// Slots past the new count stay in the pool, hidden, for later use.
		for (int j=itemListInGridIndex; j<itemListInGrid.Count; j++) {
			itemListInGrid[j].gameObject.SetActive(false);
		}
		
	}
	
	/// <summary>
	/// Adds the item to list and grid.
	/// </summary>
	/// <returns>The item to list and grid.</returns>
	/// <param name="itemId">Item identifier.</param>
	ItemInPackDetail_Setting AddItemToListAndGrid(string itemId) {
		
		if(itemListInGridIndex<itemListInGrid.Count) {
			itemListInGrid[itemListInGridIndex].gameObject.name = "ItemInPackSlot"+itemListInGridIndex+"-"+itemId;

			SetItemIconPosition(itemListInGrid[itemListInGridIndex].gameObject,itemListInGridIndex);
			itemListInGrid[itemListInGridIndex].gameObject.SetActive(true);
			
			// Post-increment returns the current slot and moves the index on for the next call.
			return itemListInGrid[itemListInGridIndex++];
		}
		else {
			GameObject newItemIcon = NGUITools.AddChild(gameObject,ITEMINPACKSLOT);
			// Only newly created slots get this scale; reused slots keep the scale they already
			// have.
			newItemIcon.transform.localScale = new Vector3(0.7f,0.7f,1);
			SetItemIconPosition(newItemIcon.gameObject,itemListInGridIndex);
			newItemIcon.name = "ItemInPackSlot"+itemListInGridIndex++ + "-"+itemId;
			
			ItemInPackDetail_Setting newItemIconSetting = newItemIcon.GetComponent<ItemInPackDetail_Setting>();
			itemListInGrid.Add(newItemIconSetting);
			return newItemIconSetting;
		}
		
	}
	
	/// <summary>
	/// Sets the position of the item icon.
	/// </summary>
	/// <param name="currentIcon">Current icon.</param>
	/// <param name="index">Index.</param>
	void SetItemIconPosition(GameObject currentIcon, int index) {
		
		// A slot at index six or more keeps whatever position it already had. Example: index 2
		// gives x = -260 + (2 % 1) * 0 = -260 and y = 110 - 60 * 2 = -10.
		if(index < maxIconInRow*maxRow) {
			currentIcon.transform.localPosition = new Vector3(startPosX + index% maxIconInRow *gapX, startPosY - gapY* Mathf.FloorToInt((float)index/maxIconInRow),0);
		}
		
	}
	
	/// <summary>
	/// Shows the item detail.
	/// </summary>
	public void ShowItemDetail(string itemId){
		Item _item = item_manager.Find_Item(itemId);
		// Ids that ItemManager cannot find leave the detail panel unchanged.
		if(_item != null) {
			equipDetailSetting.Set_ItemDetailWithItemId(itemId);
			equipDetailSetting.transform.localPosition = new Vector3(0,50,0);
		}

	}
}
