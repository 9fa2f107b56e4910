/*
 * One component serves two roles in the dungeon bag UI. As an item slot it shows an inventory item
 * and, when clicked, fills the shared item popup and slides it in. As the popup's Use button it
 * hands the item to the player. A clicked slot copies its InventoryItem onto the Use button, so
 * Use acts on whichever slot opened the popup last. SettingBagItemDetail also calls
 * GetAllComponent, so a slot can be filled before its Start has run.
 */
using UnityEngine;

public class Dungeon_Bag_Item_Button : MonoBehaviour {
	public enum Button_Type {
		Item_Button,
		Use_Button
	}
	public Button_Type Type;
	public InventoryItem InventoryItemInSlot;
  	public string Iten_Name_Label;
  	public string Item_Desc_Label;
	private GameObject Item_Popup_Panel;
	private UISprite Item_Sprite;
	private UISprite Slot_Sprite;
	private UISprite Slot_Frame;
	private UILabel Item_Name;
	private UILabel Item_Desc;
	private UILabel Item_Amount;
	private UILabel Slot_Amount;
   private Atlas_ItemIcon_Controller atlas_controller;
	private Player_Moving player;
	private Dungeon_Bag_Item_Button useButton;
	/// <summary>
	/// Guards GetAllComponent so the scene lookups run only once per button.
	/// </summary>
	private bool isGetComponent = false;
	
	void Start () {
      GetAllComponent();
	}

   private void GetAllComponent () {
      if (!isGetComponent) {
         atlas_controller = GameObject.Find("DungeonSetting").GetComponent<Atlas_ItemIcon_Controller>();
         player = GameObject.Find("Player_Panel/Player").GetComponent<Player_Moving>();
         Item_Popup_Panel = GameObject.Find("UI_Panel/Item_Popup_Panel");
         useButton = Item_Popup_Panel.transform.Find("Use_Button").GetComponent<Dungeon_Bag_Item_Button>();
         Item_Sprite = GameObject.Find("UI_Panel/Item_Popup_Panel/Inner_Frame/Item_Frame/Sprite").GetComponent<UISprite>();
         Item_Name = GameObject.Find("UI_Panel/Item_Popup_Panel/Inner_Frame/Item_Name").GetComponent<UILabel>();
         Item_Desc = GameObject.Find("UI_Panel/Item_Popup_Panel/Inner_Frame/Item_Desc").GetComponent<UILabel>();
         Item_Amount = GameObject.Find("UI_Panel/Item_Popup_Panel/Inner_Frame/Item_Frame/Amount").GetComponent<UILabel>();
         // Only item slots own Sprite and Amount children; on the Use button the Slot_* fields
         // stay null.
         if (Type == Button_Type.Item_Button) {
            Slot_Frame = GetComponent<UISprite>();
            Slot_Sprite = transform.Find("Sprite").GetComponent<UISprite>();
            Slot_Amount = transform.Find("Amount").GetComponent<UILabel>();
         }
         isGetComponent = true;
      }
   }

	private void OnClick () {
		if (Type == Button_Type.Item_Button) {
			Item_Button_Event();
		} else if (Type == Button_Type.Use_Button) {
			Use_Button_Event();
		}
	}

	private void Item_Button_Event () {
		// _amount is a string parsed with int.Parse, which throws on non-numeric text. Empty slots
		// and zero amounts ignore the click.
		if (InventoryItemInSlot != null && int.Parse(InventoryItemInSlot._amount) > 0) {
			Item_Name.text = string.Empty + Iten_Name_Label;
			Item_Desc.text = string.Empty + Item_Desc_Label;
			Item_Amount.text = Slot_Amount.text;
			Item_Sprite.atlas = Slot_Sprite.atlas;
			Item_Sprite.spriteName = Slot_Sprite.spriteName;
			useButton.InventoryItemInSlot = InventoryItemInSlot;
			// The popup starts 100 units below centre and is made transparent instantly. It then
			// eases to centre over 0.3 s while fading in over 0.2 s.
			Item_Popup_Panel.transform.localPosition = new Vector3(0, -100, 0);
			TweenAlpha.Begin(Item_Popup_Panel, 0, 0);
			iTween.MoveTo(Item_Popup_Panel, iTween.Hash("position", new Vector3(0, 0, 0), "time", 0.3f, 
				"easetype", iTween.EaseType.easeOutBack, "islocal", true));
			TweenAlpha.Begin(Item_Popup_Panel, 0.2f, 1);
		}
	}
	
	public void Use_Button_Event () {
		// isEvent is raised before the item is used; while it is set, the clock's start methods
		// skip the spin.
		player.isEvent = true;
		player.Use_Item_Event(InventoryItemInSlot);
	}
	
	public void SettingBagItemDetail (InventoryItem bagItem) {
		GetAllComponent();
		InventoryItemInSlot = bagItem;
		if (bagItem != null) {
			if (int.Parse(bagItem._amount) > 0) {
				Item tempItem = atlas_controller.Get_ItemWithItemId(bagItem._item_id);
            Slot_Frame.spriteName = atlas_controller.Get_ItemSlotSpriteName(tempItem);
            // The atlas arrives through a callback from the asset bundle load, so the sprite name
            // below can be assigned before the atlas is set.
            StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(tempItem, delegate (UIAtlas t) {
            Slot_Sprite.atlas = t;
            }));
            Slot_Sprite.spriteName = atlas_controller.SelectItemIconSpriteName(tempItem);
				Slot_Amount.text = bagItem._amount.ToString();
				Iten_Name_Label = GameWordingUtility.Get_ItemLocalize(tempItem._name, tempItem._lv);
				Item_Desc_Label = GameWordingUtility.Get_NormalLocalize(tempItem._desc);
			} else {
         	// A zero amount clears the icon and count but leaves the frame and the last name and
         	// description labels.
         	Slot_Sprite.spriteName = string.Empty;
				Slot_Amount.text = string.Empty;
			}
		} else {
         Slot_Sprite.spriteName = string.Empty;
         // A null item resets the slot to the default empty frame.
         Slot_Frame.spriteName = "item_frame_00";
			Slot_Amount.text = string.Empty;
		}
	}
}
