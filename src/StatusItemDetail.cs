/*
 * Fills one NGUI item slot from either an inventory item or a storage entry, and opens the
 * matching detail panel when the slot is clicked. Both public setters look up child widgets on
 * first use (GetAllComponent), work out which detail panel fits the item's type, and then pass the
 * item's id, amount and sphere list to one shared routine. That routine sets the frame, the icon,
 * the refine, level and amount labels, and the type icon from the item's type string. The icon
 * atlas loads asynchronously, so the icon's render queue is fixed only after loading ends.
 * SetExtraComponent supplies the two candidate panels.
 */
using UnityEngine;
using System.Collections;
using com.pelroFen.chaosSphere.common.networkObject;
using System.Collections.Generic;

public class StatusItemDetail : MonoBehaviour {
	public bool isInventory;
	public bool isGetComplete;
	string currentItemType;

	public Storage currentStorageItem;
	public InventoryItem currentItem;
	/// <summary>
	/// The panel that OnClick opens. GetExtraComponent points it at the equipment panel or the misc
	/// panel.
	/// </summary>
	ItemDetail_Setting itemDetailSetting;
	ItemDetail_Setting equipDetailSetting;
	ItemDetail_Setting miscDetailSetting;

	Atlas_ItemIcon_Controller atlas_controller;

	UIButton itemButton;
	UISprite itemIcon;
	UISprite itemRank;
	UISprite itemTypeIcon;
	UILabel itemRefine;
	UILabel itemLevel;
	UILabel itemAmount;

	UISprite[] abilitySphereIconList;
	UISprite[] abilitySphereFrameList;

	Collider itemCollider;
	
	/// <summary>
	/// The item type is compared lowercased, so "Weapon" and "weapon" take the same branch. A
	/// sphere shows "Lv." plus its level, with no level requirement and no type-specific amount
	/// hiding. Weapons and armor show "+lv" only when the level is not "0".
	/// </summary>
	void Set_ItemSlotDetail(string _itemId, string _itemAmount, List<string> _extensionSlotList) {
		Item item = atlas_controller.Get_ItemWithItemId(_itemId);
		
		itemRank.spriteName = atlas_controller.Get_ItemSlotSpriteName(item);
		
		StartCoroutine(SetItemSprite(item));
		
		itemIcon.spriteName = atlas_controller.SelectItemIconSpriteName(item);
		
		itemButton.normalSprite = itemRank.spriteName;
		
		if (item._type.ToLower() == "weapon" || item._type.ToLower() == "armor") {
			if (item._lv != "0") {
				itemRefine.text = "+" + item._lv;
				atlas_controller.SetGradientLabelByRank(itemRefine, item._rarity);
			} else {
				itemRefine.text = string.Empty;
			}
		} else if (item._type.ToLower() == "sphere") {
			itemRefine.text = "Lv." + item._lv;
			atlas_controller.SetGradientLabelByRank(itemRefine, item._rarity);
		} else {
			itemRefine.text = string.Empty;
		}
		
		if (item._type.ToLower() == "weapon" || item._type.ToLower() == "armor" || item._type.ToLower() == "accessory") {
			itemLevel.text = "Req." + atlas_controller.Get_RequireLevel(item._conditionList);
		} else {
			itemLevel.text = string.Empty;
		}
		
		if (item._type.ToLower() == "weapon" || 
		    item._type.ToLower() == "armor" || 
		    item._type.ToLower() == "accessory" || 
		    item._type.ToLower() == "costume" || 
		    item._type.ToLower() == "sphere" || 
		    item._type.ToLower() == "recipe") {
			
			itemTypeIcon.spriteName = atlas_controller.Get_ItemTypeIconSpriteName(item);
			itemTypeIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		} else {
			itemTypeIcon.transform.localScale = Vector3.zero;
		}
		
		if (item._type.ToLower() == "weapon" || item._type.ToLower() == "armor" || item._type.ToLower() == "accessory") {
			itemAmount.text = string.Empty;
		} else if (item._type.ToLower() == "sphere") {
			itemLevel.text = string.Empty;
			itemAmount.text = "x" + _itemAmount;
		} else {
			itemAmount.text = "x" + _itemAmount;
			atlas_controller.SetGradientLabelByRank(itemLevel, item._rarity);
		}
		
		// All three sphere slot frames are hidden by scaling them to zero.
		for (int i = 0; i < 3; i++) {
			abilitySphereFrameList[i].transform.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// Waits for the atlas coroutine to hand back the icon atlas, then sets the icon's render queue
	/// one above the frame's draw call so the icon draws over the frame. If the frame has no draw
	/// call yet, the queue is left unchanged.
	/// </summary>
	IEnumerator SetItemSprite(Item newItem) {
		yield return StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(newItem, delegate(UIAtlas x) { itemIcon.atlas = x; }));

		if (itemRank.drawCall != null) {
			UpdateRenderQueue(itemIcon.gameObject, itemRank.drawCall.renderQueue + 1);
		}
	}
	
	void UpdateRenderQueue(GameObject newObj, int newRenderQueue) {
		Renderer r = newObj.GetComponent<Renderer>();
		if (r != null) {
			// A new material copied from the shared one is assigned, so the queue change touches
			// only this renderer and not others sharing that material.
			Material m = new Material(r.sharedMaterial);
			m.renderQueue = newRenderQueue;
			r.material = m;
		}
	}

	/// <summary>
	/// The item must be stored before GetAllComponent runs, because that method reads currentItem
	/// to choose the detail panel. Once components are cached, the panel is re-chosen only for the
	/// first item or when the id changes to a non-empty one.
	/// </summary>
	public void Set_ItemSlot(InventoryItem newItem) {
		if (isGetComplete) {
			if (currentItem == null) {
				GetExtraComponent(newItem._item_id);
			} else if (currentItem._item_id != newItem._item_id && newItem._item_id != string.Empty) {
				GetExtraComponent(newItem._item_id);
			}

			currentItem = newItem;
		} else {
			currentItem = newItem;
			GetAllComponent();
		}
		Set_ItemSlotDetail(newItem._item_id, newItem._amount, newItem._extension_SlotList);
	}

	/// <summary>
	/// Same flow as Set_ItemSlot, keyed by the numeric storage id. An id of 0 does not re-choose
	/// the panel.
	/// </summary>
	public void Set_ItemSlotWithStorageItem(Storage newItem) {
		if (isGetComplete) {
			if (currentStorageItem == null) {
				GetExtraComponent(newItem.getItemId().ToString());
			} else if (currentStorageItem.getItemId() != newItem.getItemId() && newItem.getItemId() != 0) {
				GetExtraComponent(newItem.getItemId().ToString());
			}
			
			currentStorageItem = newItem;
		} else {
			currentStorageItem = newItem;
			GetAllComponent();
		}
		
		List<string> temporaryList = new List<string>();
		
		// Copies the equipped sphere ids into a long array and keeps only the non-zero ids as
		// strings. For example, [5, 0, 7] gives ["5", "7"].
		long[] getArray = (long[])newItem.getEquippedSphereList().ToArray(typeof(long));
		for (int i = 0; i < getArray.Length; i++) {
			if (getArray[i] != 0) {
				temporaryList.Add(getArray[i].ToString());
			}
		}
		Set_ItemSlotDetail(newItem.getItemId().ToString(), newItem.getAmount().ToString(), temporaryList);
	}
	
	public void SetItemToNormalColor() {
		SetAlpha(1);
	}
	
	public void SetItemCannotEquip() {
		SetAlpha(0.5f);
	}

	public void SetExtraComponent(ItemDetail_Setting _equipmentPanel, ItemDetail_Setting _miscPanel) {
		equipDetailSetting = _equipmentPanel;
		miscDetailSetting = _miscPanel;
	}
	
	/// <summary>
	/// Only an alpha of exactly 1 re-enables the collider. Any other value, such as the 0.5 from
	/// SetItemCannotEquip, makes the slot unclickable.
	/// </summary>
	void SetAlpha(float value) {
		itemIcon.color = SetColor(itemIcon.color, value);
		itemRank.color = SetColor(itemRank.color, value);
		itemTypeIcon.color = SetColor(itemTypeIcon.color, value);
		itemRefine.color = SetColor(itemRefine.color, value);
		itemLevel.color = SetColor(itemLevel.color, value);
		itemAmount.color = SetColor(itemAmount.color, value);
		
		for (int i = 0; i < abilitySphereIconList.Length; i++) {
			abilitySphereIconList[i].color = SetColor(abilitySphereIconList[i].color, value);
			abilitySphereFrameList[i].color = SetColor(abilitySphereFrameList[i].color, value);
		}
		
		if (value == 1) {
			itemCollider.enabled = true;
		} else {
			itemCollider.enabled = false;
		}
	}
	
	Color SetColor(Color colorValue, float alphaValue) {
		return new Color(colorValue.r, colorValue.g, colorValue.b, alphaValue);
	}

	/// <summary>
	/// Sets isGetComplete first, so later Set_ItemSlot calls skip this lookup. The child names and
	/// the three SphereSlot1..3 children must exist under this transform.
	/// </summary>
	public void GetAllComponent() {
		isGetComplete = true;

		itemIcon = transform.Find("ItemSprite").GetComponent<UISprite>();
		itemRank = transform.Find("ItemFrame").GetComponent<UISprite>();
		itemTypeIcon = transform.Find("ItemTypeIcon").GetComponent<UISprite>();
		itemRefine = transform.Find("ItemRefineLevel").GetComponent<UILabel>();
		itemLevel = transform.Find("ItemLevel").GetComponent<UILabel>();
		itemAmount = transform.Find("ItemAmount").GetComponent<UILabel>();
		
		itemButton = GetComponent<UIButton>();
		itemCollider = GetComponent<Collider>();
		abilitySphereIconList = new UISprite[3];
		abilitySphereFrameList = new UISprite[3];
		
		for (int x = 0; x < 3; x++) {
			abilitySphereFrameList[x] = transform.Find("SphereSlot" + (x + 1)).GetComponent<UISprite>();
			abilitySphereIconList[x] = abilitySphereFrameList[x].transform.Find("Sphere").GetComponent<UISprite>();
		}

		atlas_controller = GameObject.Find("UI Root/Camera").GetComponent<Atlas_ItemIcon_Controller>();

		if (currentItem != null) {
			GetExtraComponent(currentItem._item_id);
		}

		if (currentStorageItem != null) {
			GetExtraComponent(currentStorageItem.getItemId().ToString());
		}
	}

	/// <summary>
	/// The panel is re-chosen only when the type string changes. Panels given through
	/// SetExtraComponent take effect only after such a change, so that call should come before the
	/// first item is set. Recipe and other types go to the misc panel.
	/// </summary>
	void GetExtraComponent(string itemId) {
		Item findItem = atlas_controller.Get_ItemWithItemId(itemId);
		string newItemType = findItem._type.ToLower();
		
		if (currentItemType != newItemType) {
			if (newItemType == "weapon" || newItemType == "armor" || newItemType == "accessory" || newItemType == "costume" || newItemType == "sphere") {
				itemDetailSetting = equipDetailSetting;
			} else {
				itemDetailSetting = miscDetailSetting;
			}
			
			currentItemType = newItemType;
		}
	}

	/// <summary>
	/// The inventory panel opens at x=250 and the storage panel at x=-175. Each relies on
	/// currentItem or currentStorageItem having been set through the matching setter.
	/// </summary>
	void OnClick() {
		if (isInventory) {
			itemDetailSetting.transform.localPosition = new Vector3(250, -30, 0);
			itemDetailSetting.Set_ItemDetailWithInventoryItem(currentItem);
		} else {
			itemDetailSetting.transform.localPosition = new Vector3(-175, -30, 0);
			itemDetailSetting.Set_ItemDetailWithStorageData(currentStorageItem, false);
		}
	}
}
