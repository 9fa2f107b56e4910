/*
 * Shows the current character's collected items as a grid of slots in the loot bag, along with a
 * two-digit item count and the stage gold. updateCollectedItem is the entry point: it reuses slots
 * from earlier calls, instantiates the LootItem prefab for extra items, hides leftover slots and
 * refreshes the count and gold. Each slot gets handlers that pop up a name-and-amount label over
 * it on press and hide it on click, drag or release. Start must run first, since it caches the UI
 * references and creates the slot list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

public class Loots_UI_Controller : MonoBehaviour {
	/// <summary>
	/// The struct holds only references, so its copies still point at the same slot objects and
	/// components.
	/// </summary>
	private struct LootDetail{
		public GameObject itemObj;
		public UISprite itemFrame;
		public UISprite itemSprite;
		public UILabel itemAmount;
		public UILabel itemName;
	}

	//List of loot slots shown in the bag.
	private List<LootDetail> lootList;
	
	// Link to atlas controller.
	private Atlas_ItemIcon_Controller atlas_controller;
	private CharacterManager characterManager;

	// UI Panel.
	private UISprite Loot_Amount_Digit_01;
	private UISprite Loot_Amount_Digit_02;
	private UILabel Loot_Amount_Label;
	private UILabel Gold_Amount;
	private UIGrid lootGrid;
	private GameObject COLLECTITEM;

	// Item in level.
	int Loot_Amount;

	void Start () {
		characterManager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>();
		Loot_Amount_Digit_01 = transform.parent.Find("LeftSide_UI_Panel/Sack_Button/Outer_Frame/Digit_1").GetComponent<UISprite>();
		Loot_Amount_Digit_02 = transform.parent.Find("LeftSide_UI_Panel/Sack_Button/Outer_Frame/Digit_2").GetComponent<UISprite>();
		Loot_Amount_Label = transform.Find("Amount_Label").GetComponent<UILabel>();
		Gold_Amount = transform.Find("Gold_Amount").GetComponent<UILabel>();
		lootGrid = transform.Find("Scroll View").GetComponent<UIGrid>();

		lootList = new List<LootDetail>();
		COLLECTITEM = Resources.Load("Prefabs/UI/LootItem") as GameObject;
	}

	private void update_amount(){
		// Splits the count into two digit sprites, e.g. 7 gives "x 07" with num_0 and num_7, and
		// 23 gives num_2 and num_3.
		if(Loot_Amount<10){
			Loot_Amount_Label.text = "x 0"+Loot_Amount;
			Loot_Amount_Digit_01.spriteName = "num_"+(0);
			Loot_Amount_Digit_02.spriteName = "num_"+(Loot_Amount);
		}
		else{
			Loot_Amount_Label.text = "x "+Loot_Amount;
			Loot_Amount_Digit_01.spriteName = "num_"+(Loot_Amount/10);
			Loot_Amount_Digit_02.spriteName = "num_"+(Loot_Amount%10);
		}
	}

	private void update_gold(){
		Gold_Amount.text = characterManager.GetCurrentPlayerCharacter()._currentGoldInStage.ToString();
	}

	public void updateCollectedItem(){
		int Item_Count = 0;
		// A null collected list is replaced by an empty one, so the count reads 0 and every slot
		// gets hidden.
		if(characterManager._playerList[characterManager.characterIndex]._collectedItem == null){
			characterManager._playerList[characterManager.characterIndex]._collectedItem = new List<ItemAmount>();
		}
		Loot_Amount = characterManager._playerList[characterManager.characterIndex]._collectedItem.Count;

		for (int i = 0; i < Loot_Amount; i++) {
			// Item_Count rises with i on each pass, so slot i is reused while it exists and a new
			// slot is made once the pooled ones run out.
			if(Item_Count < lootList.Count){
				UpdateLootDetail(lootList[Item_Count], 
				                 characterManager._playerList[characterManager.characterIndex]._collectedItem[i].getItemId().ToString(), 
				                 characterManager._playerList[characterManager.characterIndex]._collectedItem[i].getAmount(), 
				                 Item_Count);
				lootList[Item_Count++].itemObj.SetActive(true);
			}
			else{
				GameObject LootObj = NGUITools.AddChild(lootGrid.gameObject, COLLECTITEM);
				LootObj.transform.localPosition = new Vector3 (0, 0, 0);

				LootDetail LootDetail;
				LootDetail = new LootDetail();
				LootDetail = GetComponentLootDetail(LootDetail, LootObj);

				lootList.Add(LootDetail);
				LootDetail.itemObj = LootObj;
				UpdateLootDetail(LootDetail, 
				                 characterManager._playerList[characterManager.characterIndex]._collectedItem[i].getItemId().ToString(), 
				                 characterManager._playerList[characterManager.characterIndex]._collectedItem[i].getAmount(), 
				                 Item_Count);
				Item_Count++;
			}
		}
		// Slots left from a longer earlier list are hidden rather than destroyed, so later calls
		// can reuse them.
		for (int i = Item_Count; i < lootList.Count; i++) {
			lootList[i].itemObj.gameObject.SetActive(false);
		}
		lootGrid.enabled = true;
		update_amount();
		update_gold();
	}

	private LootDetail GetComponentLootDetail(LootDetail newLootDetail, GameObject lootObj){
		newLootDetail.itemObj = lootObj;
		newLootDetail.itemFrame = lootObj.GetComponent<UISprite>();
		newLootDetail.itemSprite = lootObj.transform.Find("Sprite").GetComponent<UISprite>();
		newLootDetail.itemAmount = lootObj.transform.Find("amount").GetComponent<UILabel>();
		return newLootDetail;
	}

	private void UpdateLootDetail(LootDetail lootDetail, string itemId, int itemAmount, int index){
		Item item = atlas_controller.Get_ItemWithItemId(itemId);
		
		// SetItemDetail later searches Scroll View for this Loot{index}-{item name} name to place
		// the popup.
		lootDetail.itemObj.gameObject.name = "Loot"+index+"-"+item._name;
		lootDetail.itemFrame.spriteName = atlas_controller.Get_ItemSlotSpriteName(item);
		// The atlas arrives later through the asset-bundle coroutine callback, while the sprite
		// name is set at once.
		StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(item, (x) => lootDetail.itemSprite.atlas = x));
		lootDetail.itemSprite.spriteName = atlas_controller.SelectItemIconSpriteName(item);
		lootDetail.itemAmount.text = "x "+itemAmount;

		SetEventToButton (lootDetail.itemObj.gameObject, GameWordingUtility.Get_ItemLocalize(item._name, item._lv), itemAmount, lootDetail.itemObj.gameObject.name);
	}

	private void SetEventToButton(GameObject newItemDetail, string itemName, int itemAmount, string objName){
		UIEventTrigger buttonEvent = newItemDetail.GetComponent<UIEventTrigger>();
		// Each list is cleared before adding, so a reused slot drops the handlers bound to its
		// previous item.
		if (buttonEvent.onPress.Count != 0) {
			buttonEvent.onPress.Clear ();		
		}
		EventDelegate.Add (buttonEvent.onPress, () => {
			SetItemDetail(itemName, itemAmount, objName);
		});
		
		if (buttonEvent.onClick.Count != 0) {
			buttonEvent.onClick.Clear ();		
		}
		EventDelegate.Add (buttonEvent.onClick, () => {
			HideItemDetail();
		});
		
		if (buttonEvent.onDrag.Count != 0) {
			buttonEvent.onDrag.Clear ();		
		}
		EventDelegate.Add (buttonEvent.onDrag, () => {
			HideItemDetail ();
		});
		
		if (buttonEvent.onRelease.Count != 0) {
			buttonEvent.onRelease.Clear ();		
		}
		EventDelegate.Add (buttonEvent.onRelease, () => {
			HideItemDetail ();
		});
	}

	public UILabel detailItemLabel;
	public void SetItemDetail(string itemName, int itemAmount, string objName){
		Vector3 itemPosition = transform.Find ("Scroll View/"+objName).transform.position;
		// Lifts the popup 0.1666 world units above the slot and opens it by tweening y scale to 1
		// over 0.05 s, and HideItemDetail flattens y back to 0.
		detailItemLabel.transform.parent.position = new Vector3 (itemPosition.x, itemPosition.y + 0.16666669f, itemPosition.z);
		detailItemLabel.text = itemName + "(" + itemAmount+")";
		TweenScale.Begin(detailItemLabel.transform.parent.gameObject,0.05f, new Vector3(1f, 1f, 1f));
	}
	public void HideItemDetail(){
		TweenScale.Begin(detailItemLabel.transform.parent.gameObject,0.05f, new Vector3(1f, 0f, 1f));
	}
}
