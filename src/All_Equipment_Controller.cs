/*
 * Drives the equipment screen: it fills four equipment slots (weapon, armor, accessory, costume)
 * and six bag slots from the current character, and handles equipping and removing equipment,
 * spheres and bag items. Every equip or remove action first asks InventoryManager whether it is
 * allowed, which returns "success" or a message. In CLIENT mode, or when GAME_MODE is empty, the
 * change is applied locally and the matching ...Result method runs at once. In any other mode a
 * request goes to InventorySystem_Service and the ...Result method is not called here. State
 * shared between a request and its result (selectIndex, selectItem, selectInvItem, isEquiping,
 * selectRemoveSphereIndex) lives in fields, so one action's request and result must not interleave
 * with another's.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class All_Equipment_Controller : MonoBehaviour {
    /// <summary>
    /// Bag slots in display order. GetAllComponent replaces this array with six slots built from
    /// the "BagSlotN/BagSlot" children.
    /// </summary>
    public EquipmentSlot[] bagSlotList;
    /// <summary>
    /// Indexed by Get_IndexByType: 0 weapon, 1 armor, 2 accessory, 3 costume. GetAllComponent
    /// rebuilds it with exactly four entries.
    /// </summary>
    public EquipmentSlot[] equipmentSlotList;
    /// <summary>
    /// The item whose detail panel was last opened by SelectEquipment or SelectBagItem.
    /// RemoveSelectBagItem reads its _slot_id, so a bag item must be selected before that call.
    /// </summary>
    public InventoryItem selectEquipmentItem;
    /// <summary>
    /// Set by GetAllComponent. It guards the lazy setup in the methods that check it.
    /// </summary>
    public bool isGetComplete;
    public Atlas_ItemIcon_Controller atlas_controller;
    public ItemDetail_Setting equipmentDetailPanel;
    public ItemDetail_Setting bagDetailPanel;
    public ItemDetail_Setting equipSpherePanel;
    public LoadCharacterStatusMenu StatusController;
    public All_Inventory_Controller all_inventory_controller;
    public ShowMoneyAndDiamond diamondAmount;
    private CharacterManager characterManager;
    private InventoryManager inventoryManager;
    private InventorySystem_Service inventory_service;
    private PopupPanel_Setting Popup_Setting;
    private Item selectItem;
    private InventoryItem selectInvItem;
    /// <summary>
    /// Equipment slot index of the item being equipped or removed. It is stored so the ...Result
    /// methods can update the right slot after a server round trip.
    /// </summary>
    private int selectIndex;
    /// <summary>
    /// Zero-based index into the selected equipment's _extension_SlotList. It is set by
    /// PreRemoveSelectSphere and read by RemoveSelectSphere, so the first must run before the
    /// second.
    /// </summary>
    private int selectRemoveSphereIndex;
    /// <summary>
    /// True from the start of EquipSelectEquipment until EquipSelectEquipmentResult ends.
    /// EquipBestEquipment waits on it between items.
    /// </summary>
    private bool isEquiping = false;
    /// <summary>
    /// Must match the six bag slots GetAllComponent creates, because SetAllBag indexes bagSlotList
    /// up to this value.
    /// </summary>
    private int MAXBAGSLOT = 6;
    /// <summary>
    /// Keeps AutoEquip from starting a second coroutine while one is still running.
    /// </summary>
    private bool isAutoEquip = false;

    /// <summary>
    /// A struct, so every write goes through the array element (itemSlot[slot].field). Copying an
    /// element into a local and editing that would change only the copy.
    /// </summary>
    public struct EquipmentSlot {
        public InventoryItem itemData;
        public GameObject mainEquipmentSlot;
        public UISprite itemIcon;
        public UISprite itemRank;
        /// <summary>
        /// Only bag slots fill this and itemName (isExtra in GetEquipmentSlotComponent). They stay
        /// null for equipment slots.
        /// </summary>
        public UISprite itemLock;
        public UISprite itemTypeIcon;
        public UILabel itemRefine;
        public UILabel itemLevel;
        public UILabel itemName;
        public UILabel itemAmount;
        public UISprite[] abilitySphereIconList;
        public UISprite[] abilitySphereFrameList;
        public SetRenderQueue[] itemFrameEffectList;
        public UIButton itemButton;
    }

    public void ShowPopupBuyBagSlot(string slotName) {
        // Reads only the last character of the object name as one digit. For example, "BagSlot5"
        // gives 5.
        int slotID = int.Parse(slotName.Substring(slotName.Length - 1, 1));
        int availableSlot = int.Parse(characterManager.GetCurrentPlayerCharacter()._max_bag_slot);

        // A popup is shown only for a slot beyond the character's unlocked count. With
        // _max_bag_slot "4", slots 5 and 6 prompt a purchase and slots 1 to 4 do nothing.
        if(slotID > availableSlot) {
            if(Popup_Setting == null) {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            }
            string show_word = string.Empty + Localization.Get("label_usediamond_unlockbag");

            callPopup(show_word, false, true);
            // The OK button is wired after the popup is set up, so confirming calls BuyBagSlot.
            Popup_Setting.SettingOKButton_OnClickEvent(delegate () {
                BuyBagSlot();
            });
        }
    }

    public void AutoEquip() {
        if(!isAutoEquip) {
            isAutoEquip = true;
            StartCoroutine(EquipBestEquipment());
        }
    }

    IEnumerator EquipBestEquipment() {
        // Does nothing unless the inventory is on the item tab. Even then, isAutoEquip is still
        // reset at the end.
        if(all_inventory_controller.inventoryTab == Tab_InventorySetting.tab_Item) {
            if(!isGetComplete) {
                GetAllComponent();
            }

            InventoryItem bestWeapon = characterManager.Get_BestEquipmentofCurrentCharacter("weapon");
            if(bestWeapon != null) {
                EquipSelectEquipment(bestWeapon, null);
                // In local mode the result runs inside EquipSelectEquipment, so this wait ends at
                // once. In server mode it holds until EquipSelectEquipmentResult clears
                // isEquiping. A refused equip also clears it straight away.
                yield return new WaitUntil(() => isEquiping == false);
            }

            InventoryItem bestArmor = characterManager.Get_BestEquipmentofCurrentCharacter("armor");
            if(bestArmor != null) {
                EquipSelectEquipment(bestArmor, null);
                yield return new WaitUntil(() => isEquiping == false);
            }

            // Only weapon, armor and accessory are auto-equipped. Costume is not requested here.
            InventoryItem bestAcc = characterManager.Get_BestEquipmentofCurrentCharacter("accessory");
            if(bestAcc != null) {
                EquipSelectEquipment(bestAcc, null);
                yield return new WaitUntil(() => isEquiping == false);
            }
        }

        isAutoEquip = false;
    }

    public void BuyBagSlot() {
        string gameMode = PlayerPrefs.GetString("GAME_MODE");
        // A purchase request is sent only in SERVER mode. In every other mode nothing happens.
        if(gameMode == "SERVER") {
            inventory_service.sendBuyBagSlot(int.Parse(characterManager.GetCurrentPlayerCharacter()._id));
        }
    }

    public void SetAllEquipment() {
        if(!isGetComplete) {
            GetAllComponent();
        }

        // Clears any earlier selection, because the slots are about to be redrawn from the
        // character data.
        selectEquipmentItem = null;

        // Hides all four slots first, so a slot with nothing equipped stays hidden.
        for(int i = 0; i < this.equipmentSlotList.Length; i++) {
            this.equipmentSlotList[i].mainEquipmentSlot.SetActive(false);
        }

        for(int i = 0; i < characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Count; i++) {
            // Entries with an empty item id are skipped.
            if(characterManager.GetCurrentPlayerCharacter()._equipmentItemList[i]._item_id != string.Empty) {
                Item tempItem = atlas_controller.Get_ItemWithItemId(characterManager.GetCurrentPlayerCharacter()._equipmentItemList[i]._item_id);
                int index = -1;
                index = Get_IndexByType(tempItem);

                // Items whose type has no equipment slot (Get_IndexByType returns -1) are skipped.
                // This covers spheres, which live in the same _equipmentItemList, as
                // PreRemoveSelectSphere shows.
                if(index >= 0) {
                    Set_EquipmentSlot(index, this.equipmentSlotList, tempItem, characterManager.GetCurrentPlayerCharacter()._equipmentItemList[i]);
                }
            }
        }

        SetAllBag(false);
    }

    public void SetAllBag(bool isUpdateDiamond = false) {
        for(int i = 0; i < MAXBAGSLOT; i++) {
            // _max_bag_slot is parsed on every pass. With a value of 4, slots 0 to 3 get a hidden
            // lock and an empty name, and slots 4 and 5 show the lock and the "bt_unlock" label.
            if(i < int.Parse(characterManager.GetCurrentPlayerCharacter()._max_bag_slot)) {
                bagSlotList[i].itemLock.alpha = 0f;
                bagSlotList[i].itemName.text = string.Empty;
            } else {
                bagSlotList[i].itemLock.alpha = 1f;
                bagSlotList[i].itemName.text = string.Empty + Localization.Get("bt_unlock");
            }
            // Every slot is hidden and emptied before refilling, so items removed from the bag
            // don't linger in the UI.
            bagSlotList[i].mainEquipmentSlot.SetActive(false);
            bagSlotList[i].itemData = null;
        }

        // Bag list position i maps straight to bagSlotList[i]. The list must therefore have no
        // more entries than there are bag slots.
        for(int i = 0; i < characterManager.GetCurrentPlayerCharacter()._bagItemList.Count; i++) {
            if(characterManager.GetCurrentPlayerCharacter()._bagItemList[i]._item_id != string.Empty) {
                Item tempItem = atlas_controller.Get_ItemWithItemId(characterManager.GetCurrentPlayerCharacter()._bagItemList[i]._item_id);
                bagSlotList[i].itemData = characterManager.GetCurrentPlayerCharacter()._bagItemList[i];
                Set_EquipmentSlot(i, bagSlotList, tempItem, characterManager.GetCurrentPlayerCharacter()._bagItemList[i]);
            }
        }

        if(isUpdateDiamond) {
            diamondAmount.SetValue();
        }
    }

    public void PreRemoveSelectSphere(string obj_name) {
        // The object name ends with a one-based digit. For example, "Sphere2" gives index 1.
        selectRemoveSphereIndex = int.Parse(obj_name.Substring(obj_name.Length - 1, 1)) - 1;

        // Indexes beyond the equipment's sphere slot list are ignored. A slot id is looked up in
        // the equipment list, and the sphere panel opens only if an item with that slot id exists
        // there.
        if(selectRemoveSphereIndex < equipmentDetailPanel.selectedItem._extension_SlotList.Count) {
            string selectSphereSlotId = equipmentDetailPanel.selectedItem._extension_SlotList[selectRemoveSphereIndex];
            InventoryItem slotSphereItem = characterManager.GetCurrentPlayerCharacter()._equipmentItemList.Find(x => x._slot_id.Equals(selectSphereSlotId));
            if(slotSphereItem != null) {
                equipSpherePanel.Set_ItemDetailWithInventoryItem(slotSphereItem);
                equipSpherePanel.transform.localPosition = new Vector3(-175f, -30f, 0f);
            }
        }
    }

    public void RemoveSelectSphere() {
        // Uses the index stored by PreRemoveSelectSphere and the equipment still shown in
        // equipmentDetailPanel.
        string slotIdSphere = equipmentDetailPanel.selectedItem._extension_SlotList[selectRemoveSphereIndex];

        if(slotIdSphere != string.Empty) {
            // The check is made with empty ids, meaning no new sphere and no target.
            string result = inventoryManager.canEquipSphere(string.Empty, string.Empty);
            if(result == "success") {
                string gameMode = PlayerPrefs.GetString("GAME_MODE");
                if(gameMode == "CLIENT" || gameMode == string.Empty) {
                    // Locally, the arguments are the equipment slot, no new sphere, and the sphere
                    // being removed. The server call below encodes the same thing with 0 as the
                    // new sphere and false as the last flag.
                    inventoryManager.equipSphere(equipmentDetailPanel.selectedItem._slot_id, string.Empty, slotIdSphere);
                    RemoveSelectSphereResult(true, string.Empty);
                } else {
                    all_inventory_controller.SetOldYWithCurrentValue();
                    inventory_service.sendEquipSphere(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),
                                                 (long)0, long.Parse(equipmentDetailPanel.selectedItem._slot_id), long.Parse(slotIdSphere), false);
                }
            } else {
                RemoveSelectSphereResult(false, result);
            }
        }
    }

    public void RemoveSelectSphereResult(bool result, string desc) {
        if(result) {
            // Refreshes the detail panel, the inventory grid and the equipment slot from the same
            // selectedItem, so all three show the sphere gone.
            equipmentDetailPanel.Set_ItemDetailWithInventoryItem(equipmentDetailPanel.selectedItem);
            all_inventory_controller.AddItemFromInventoryToGrid();

            Item tempItemDetail = atlas_controller.Get_ItemWithItemId(equipmentDetailPanel.selectedItem._item_id);

            int index = Get_IndexByType(tempItemDetail);

            Set_EquipmentSlot(index, equipmentSlotList, tempItemDetail, equipmentDetailPanel.selectedItem);
            StatusController.UpdateStatus();
            equipSpherePanel.ClosePanel();
        } else {
            callPopup(desc, true, false);
        }
    }

    public void RemoveSelectEquip() {
        InventoryItem invItem = equipmentDetailPanel.selectedItem;
        Item tempItemDetail = atlas_controller.Get_ItemWithItemId(invItem._item_id);
        // The slot index is stored before the request so RemoveSelectEquipResult can clear the
        // right slot later.
        selectIndex = Get_IndexByType(tempItemDetail);

        string result = inventoryManager.canEquipItem(string.Empty);

        if(result == "success") {
            string gameMode = PlayerPrefs.GetString("GAME_MODE");
            if(gameMode == "CLIENT" || gameMode == string.Empty) {
                // An empty first argument means nothing new goes in, so the item at
                // invItem._slot_id is taken off the equipment list.
                inventoryManager.equipItem(string.Empty, invItem._slot_id, characterManager.GetCurrentPlayerCharacter()._equipmentItemList);
                RemoveSelectEquipResult(true, string.Empty);
            } else {
                all_inventory_controller.SetOldYWithCurrentValue();
                // 0 stands for no new item. The last flag is false for equipment and true in the
                // bag methods.
                inventory_service.EquipItem(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),
                                        (long)0, long.Parse(invItem._slot_id), false);
            }
        } else {
            RemoveSelectEquipResult(false, result);
        }
    }

    public void RemoveSelectEquipResult(bool result, string desc) {
        if(result) {
            // A null item makes Set_EquipmentSlot hide the slot.
            Set_EquipmentSlot(selectIndex, this.equipmentSlotList, null, null);
            equipmentDetailPanel.ClosePanel();

            // Slot 0 (weapon) refreshes the weapon display. Slot 3 (costume) reloads the character
            // model as a coroutine on this object.
            if(selectIndex == 0) {
                StatusController.UpdateWeapon();
            } else if(selectIndex == 3) {
                StartCoroutine(StatusController.UpdateModel(false));
            }
            StatusController.UpdateStatus();
            selectEquipmentItem = null;

            all_inventory_controller.AddItemFromInventoryToGrid();
        } else {
            callPopup(desc, true, false);
        }
    }

    public void RemoveSelectBagItem() {
        string result = inventoryManager.canEquipBagItem(string.Empty);

        if(result == "success") {
            string gameMode = PlayerPrefs.GetString("GAME_MODE");
            if(gameMode == "CLIENT" || gameMode == string.Empty) {
                // Removes the bag item picked last through SelectBagItem.
                inventoryManager.equipItem(string.Empty, selectEquipmentItem._slot_id, characterManager.GetCurrentPlayerCharacter()._bagItemList);
                RemoveSelectBagItemResult(true, string.Empty);
            } else {
                all_inventory_controller.SetOldYWithCurrentValue();
                inventory_service.EquipItem(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),
                                        (long)0, long.Parse(selectEquipmentItem._slot_id), true);
            }
        } else {
            RemoveSelectBagItemResult(false, result);
        }
    }

    public void RemoveSelectBagItemResult(bool result, string desc) {
        if(result) {
            // Rebuilds every bag slot from the character list instead of clearing one, because
            // positions in the list map directly to slots.
            SetAllBag(false);
            bagDetailPanel.ClosePanel();
            selectEquipmentItem = null;

            all_inventory_controller.AddItemFromInventoryToGrid();
        } else {
            callPopup(desc, true, false);
        }
    }

    public void SelectEquip(InventoryItem selectedItem, ItemDetail_Setting selectedPanel) {
        Item selectedItemDetail = atlas_controller.Get_ItemWithItemId(selectedItem._item_id);
        // The type is compared in lower case. Four equipment types, then "sphere", are handled,
        // and any other type is treated as a bag item.
        if(selectedItemDetail._type.ToLower() == "weapon" ||
        selectedItemDetail._type.ToLower() == "armor" ||
        selectedItemDetail._type.ToLower() == "accessory" ||
        selectedItemDetail._type.ToLower() == "costume") {
            EquipSelectEquipment(selectedItem, selectedPanel);
        } else if(selectedItemDetail._type.ToLower() == "sphere") {
            EquipSelectSphere(selectedItem, selectedPanel);
        } else {
            EquipSelectBagItem(selectedItem, selectedPanel);
        }
        // Runs straight after the dispatch. In server mode that is before any result arrives.
        StatusController.UpdateStatus();
    }

    public void EquipSelectSphere(InventoryItem selectedItem, ItemDetail_Setting selectedPanel) {
        // A sphere can only go into equipment already open in equipmentDetailPanel. Without it,
        // the "label_selectequipmentsphere" message is shown as a notification key.
        if(equipmentDetailPanel.selectedItem != null) {
            string result = inventoryManager.canEquipSphere(equipmentDetailPanel.selectedItem._slot_id, selectedItem._slot_id);
            if(result == "success") {
                string gameMode = PlayerPrefs.GetString("GAME_MODE");
                if(gameMode == "CLIENT" || gameMode == string.Empty) {
                    inventoryManager.equipSphere(equipmentDetailPanel.selectedItem._slot_id, selectedItem._slot_id, string.Empty);
                    EquipSelectSphereResult(true, string.Empty);
                } else {
                    all_inventory_controller.SetOldYWithCurrentValue();
                    // Server argument order: character id, sphere slot, equipment slot, then 0 for
                    // no sphere being removed.
                    inventory_service.sendEquipSphere(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),
                                                 long.Parse(selectedItem._slot_id), long.Parse(equipmentDetailPanel.selectedItem._slot_id), (long)0, false);
                }
                // Closes the panel the sphere was picked from once the request is made, in either
                // mode.
                selectedPanel.ClosePanel();
            } else {
                EquipSelectSphereResult(false, result);
            }
        } else {
            EquipSelectSphereResult(false, string.Empty + Localization.Get("label_selectequipmentsphere"));
        }
    }

    public void EquipSelectSphereResult(bool result, string desc) {
        if(result) {
            // Looks up the item definition again and redraws both the equipment slot and its
            // detail panel, so sphere icons and stats reflect the change.
            Item tempItemDetail = atlas_controller.Get_ItemWithItemId(equipmentDetailPanel.selectedItem._item_id);

            int index = Get_IndexByType(tempItemDetail);
        
            Set_EquipmentSlot(index, equipmentSlotList, tempItemDetail, equipmentDetailPanel.selectedItem);
            equipmentDetailPanel.Set_ItemDetailWithInventoryItem(equipmentDetailPanel.selectedItem);
            StatusController.UpdateStatus();
            all_inventory_controller.AddItemFromInventoryToGrid();
        } else {
            callPopup(desc, true, false);
        }
    }

    public void EquipSelectEquipment(InventoryItem selectedItem, ItemDetail_Setting selectedPanel) {
        // Set first so EquipBestEquipment's wait covers this call. Every path ends up in
        // EquipSelectEquipmentResult, locally or from the server, which clears it.
        isEquiping = true;
        selectInvItem = selectedItem;
        selectItem = atlas_controller.Get_ItemWithItemId(selectedItem._item_id);
        // Finds the item already equipped of the same type, so it can be swapped out. A null
        // result means the slot is empty.
        InventoryItem currentInvItem = characterManager.Get_EquipmentInvItemofCurrentCharacter(selectItem._type.ToLower());
        selectIndex = Get_IndexByType(selectItem);

        string result = inventoryManager.canEquipItem(selectedItem._item_id);

        if(result == "success") {
            string gameMode = PlayerPrefs.GetString("GAME_MODE");
            if(gameMode == "CLIENT" || gameMode == string.Empty) {
                string equipmentId = string.Empty;
                // With nothing equipped, an empty id (locally) or 0 (server) marks that no old
                // item is removed.
                if(currentInvItem != null) {
                    equipmentId = currentInvItem._slot_id;
                }

                inventoryManager.equipItem(selectedItem._slot_id, equipmentId, characterManager.GetCurrentPlayerCharacter()._equipmentItemList);
                EquipSelectEquipmentResult(true, string.Empty);
            } else {
                all_inventory_controller.SetOldYWithCurrentValue();
                long oldSlotId = (long)0;
                if(currentInvItem != null) {
                    oldSlotId = long.Parse(currentInvItem._slot_id);
                }
                inventory_service.EquipItem(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),
                    long.Parse(selectedItem._slot_id), oldSlotId, false);
            }
            // Both panels are closed after a successful check, in either mode. selectedPanel is
            // null when called from EquipBestEquipment.
            if(equipmentDetailPanel != null) {
                equipmentDetailPanel.ClosePanel();
            }
            if(selectedPanel != null) {
                selectedPanel.ClosePanel();
            }
        } else {
            EquipSelectEquipmentResult(false, result);
        }
    }

    public void EquipSelectEquipmentResult(bool result, string desc) {
        if(result) {
            // Uses selectItem, selectInvItem and selectIndex from the latest EquipSelectEquipment
            // call. A second equip sent before this runs would overwrite them.
            Set_EquipmentSlot(selectIndex, equipmentSlotList, selectItem, selectInvItem);
            if(selectIndex == 0) {
                StatusController.UpdateWeapon();
            } else if(selectIndex == 3) {
                StartCoroutine(StatusController.UpdateModel(false));
            }
            StatusController.UpdateStatus();
            selectEquipmentItem = null;

            all_inventory_controller.AddItemFromInventoryToGrid();
        } else {
            callPopup(desc, true, false);
        }
        // Cleared on success and on failure alike, so an auto-equip pass never waits forever on a
        // refused item.
        isEquiping = false;
    }

    public void EquipSelectBagItem(InventoryItem selectedItem, ItemDetail_Setting selectedPanel) {
        string result = inventoryManager.canEquipBagItem(selectedItem._item_id);
        if(result == "success") {
            string gameMode = PlayerPrefs.GetString("GAME_MODE");
            if(gameMode == "CLIENT" || gameMode == string.Empty) {
                // An empty second argument means nothing is taken out, so the item is added to the
                // bag list.
                inventoryManager.equipItem(selectedItem._slot_id, string.Empty, characterManager.GetCurrentPlayerCharacter()._bagItemList);
                EquipSelectBagItemResult(true, string.Empty);
            } else {
                all_inventory_controller.SetOldYWithCurrentValue();
                inventory_service.EquipItem(int.Parse(characterManager.GetCurrentPlayerCharacter()._id),
                    long.Parse(selectedItem._slot_id), (long)0, true);
            }
            // Both bagDetailPanel and selectedPanel are closed with no null check, so a bag item
            // must have been selected before.
            bagDetailPanel.ClosePanel();
            selectedPanel.ClosePanel();
        } else {
            EquipSelectBagItemResult(false, result);
        }
    }

    public void EquipSelectBagItemResult(bool result, string desc) {
        if(result) {
            SetAllBag(false);
            all_inventory_controller.AddItemFromInventoryToGrid();
        } else {
            callPopup(desc, true, false);
        }
    }

    public void SelectEquipment(string obj_name, ItemDetail_Setting itemPanel) {
        // Takes the text before the first underscore as the equipment type. For example,
        // "Weapon_Slot0" gives "Weapon", which is passed to the character manager as written.
        string equipmentType = obj_name.Substring(0, obj_name.IndexOf('_'));
        equipmentDetailPanel = itemPanel;
        
        selectEquipmentItem = characterManager.Get_EquipmentInvItemofCurrentCharacter(equipmentType);
        itemPanel.Set_ItemDetailWithInventoryItem(selectEquipmentItem);

        // With an empty slot the panel is filled with null and no further setup is done.
        if(selectEquipmentItem != null) {
            equipmentDetailPanel.transform.localPosition = new Vector3(-175f, -30f, 0f);
            all_inventory_controller.CheckAllSphereCanEquipWhenSelectSphereTab();
        }
    }

    public void SelectBagItem(string obj_name, ItemDetail_Setting itemPanel) {
        // Takes the last digit, one-based. For example, "BagSlot3" reads bagSlotList[2], which
        // SetAllBag filled.
        int slotIndex = int.Parse(obj_name.Substring(obj_name.Length - 1, 1)) - 1;
        bagDetailPanel = itemPanel;

        selectEquipmentItem = bagSlotList[slotIndex].itemData;
        itemPanel.Set_ItemDetailWithInventoryItem(selectEquipmentItem);

        if(selectEquipmentItem != null) {
            bagDetailPanel.transform.localPosition = new Vector3(-175f, -30f, 0f);
            
            all_inventory_controller.CheckAllSphereCanEquipWhenSelectSphereTab();
        }
    }

    public void Set_EquipmentSlot(int slot, EquipmentSlot[] itemSlot, Item equipItemDetail, InventoryItem equipItem) {
        // Lazy setup, because this can run before SetAllEquipment, for example from a result call.
        if(!isGetComplete) {
            GetAllComponent();
        }

        // A null item hides the slot. Otherwise equipItemDetail must be non-null, since every
        // branch below reads it.
        if(equipItem == null) {
            itemSlot[slot].mainEquipmentSlot.SetActive(false);
        } else {
            itemSlot[slot].mainEquipmentSlot.SetActive(true);
            itemSlot[slot].itemRank.spriteName = atlas_controller.Get_ItemSlotSpriteName(equipItemDetail);
            // The icon atlas comes from an asset bundle through a coroutine, so it may be assigned
            // after this method returns. The sprite name is set at once. The callback writes into
            // the array element captured by itemSlot and slot.
            StartCoroutine(atlas_controller.SelectItemIconAtlasFromAssetBundle(equipItemDetail, delegate (UIAtlas getUIAtlas) {
                itemSlot[slot].itemIcon.atlas = getUIAtlas;
            }));
            itemSlot[slot].itemIcon.spriteName = atlas_controller.SelectItemIconSpriteName(equipItemDetail);
            // The button's normal sprite matches the rarity frame, so the frame looks the same
            // when the button returns to its normal state.
            itemSlot[slot].itemButton.normalSprite = itemSlot[slot].itemRank.spriteName;

            if((equipItemDetail._type.ToLower() == "weapon" ||
            equipItemDetail._type.ToLower() == "armor")) {
                // Weapon and armor show "+lv" only when the level is above "0". For example, _lv
                // "3" gives "+3". Spheres always show "Lv." plus the level.
                if(equipItemDetail._lv != "0") {
                    itemSlot[slot].itemRefine.text = "+" + equipItemDetail._lv;
                    atlas_controller.SetGradientLabelByRank(itemSlot[slot].itemRefine, equipItemDetail._rarity);
                } else {
                    itemSlot[slot].itemRefine.text = string.Empty;
                }
            } else if(equipItemDetail._type.ToLower() == "sphere") {
                itemSlot[slot].itemRefine.text = "Lv." + equipItemDetail._lv;
                atlas_controller.SetGradientLabelByRank(itemSlot[slot].itemRefine, equipItemDetail._rarity);
            } else {
                itemSlot[slot].itemRefine.text = string.Empty;
            }

            if((equipItemDetail._type.ToLower() == "weapon" ||
                equipItemDetail._type.ToLower() == "armor" ||
                equipItemDetail._type.ToLower() == "accessory" ||
                equipItemDetail._type.ToLower() == "costume" ||
                equipItemDetail._type.ToLower() == "sphere")) {
                itemSlot[slot].itemTypeIcon.spriteName = atlas_controller.Get_ItemTypeIconSpriteName(equipItemDetail);
                itemSlot[slot].itemTypeIcon.gameObject.SetActive(true);
            } else {
                itemSlot[slot].itemTypeIcon.gameObject.SetActive(false);
            }


            // Weapon, armor, accessory and sphere show "Req." plus the required level from
            // _conditionList. Other types show "x" plus the stack amount, such as "x5", colored by
            // rarity.
            if((equipItemDetail._type.ToLower() == "weapon" ||
                equipItemDetail._type.ToLower() == "armor" ||
                equipItemDetail._type.ToLower() == "accessory" ||
            equipItemDetail._type.ToLower() == "sphere")) {
                itemSlot[slot].itemAmount.text = string.Empty;
                itemSlot[slot].itemLevel.text = "Req." + atlas_controller.Get_RequireLevel(equipItemDetail._conditionList);
            } else if(equipItemDetail._type.ToLower() == "sphere") {
                itemSlot[slot].itemLevel.text = string.Empty;
                itemSlot[slot].itemAmount.text = "x" + equipItem._amount;
            } else {
                itemSlot[slot].itemLevel.text = string.Empty;
                itemSlot[slot].itemAmount.text = "x" + equipItem._amount;
                atlas_controller.SetGradientLabelByRank(itemSlot[slot].itemAmount, equipItemDetail._rarity);
            }

            // The three sphere frames are always hidden here. This method never turns them on.
            for(int i = 0; i < 3; i++) {
                itemSlot[slot].abilitySphereFrameList[i].gameObject.SetActive(false);
            }

            string itemRank = equipItemDetail._rarity.ToLower();
            // The shared parent of the effects is turned off first. It is turned back on only when
            // the rarity matches one of the three effects.
            itemSlot[slot].itemFrameEffectList[0].transform.parent.gameObject.SetActive(false);
            // Rarity picks one effect: "rare" is index 0, "special" is index 1 and "legendary" is
            // index 2. Every other effect is hidden. The effect's render queue is set one above
            // the frame's draw call, so it draws over the frame.
            for(int i = 0; i < 3; i++) {
                if(i == 0 && itemRank == "rare"){
                    itemSlot[slot].itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
                    itemSlot[slot].itemFrameEffectList[i].SetRenderQueueWithAllChild(itemSlot[slot].itemRank.drawCall.renderQueue + 1);
                    itemSlot[slot].itemFrameEffectList[i].gameObject.SetActive(true);
                } else if(i == 1 && itemRank == "special"){
                    itemSlot[slot].itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
                    itemSlot[slot].itemFrameEffectList[i].SetRenderQueueWithAllChild(itemSlot[slot].itemRank.drawCall.renderQueue + 1);
                    itemSlot[slot].itemFrameEffectList[i].gameObject.SetActive(true);
                } else if(i == 2 && itemRank == "legendary"){
                    itemSlot[slot].itemFrameEffectList[i].transform.parent.gameObject.SetActive(true);
                    itemSlot[slot].itemFrameEffectList[i].SetRenderQueueWithAllChild(itemSlot[slot].itemRank.drawCall.renderQueue + 1);
                    itemSlot[slot].itemFrameEffectList[i].gameObject.SetActive(true);
                } else {
                    itemSlot[slot].itemFrameEffectList[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void GetAllComponent() {
        // Set before the lookups, so nested calls to Set_EquipmentSlot during setup don't repeat
        // this work.
        isGetComplete = true;

        this.equipmentSlotList = new EquipmentSlot[4];

        // The order of these child paths fixes the slot indexes used by Get_IndexByType.
        GameObject weapon_ui_slot = transform.Find("Weapon_Slot0/EquipmentSlot").gameObject;
        GameObject armor_ui_slot = transform.Find("Armor_Slot1/EquipmentSlot").gameObject;
        GameObject accessory_ui_slot = transform.Find("Accessory_Slot2/EquipmentSlot").gameObject;
        GameObject costume_ui_slot = transform.Find("Costume_Slot3/EquipmentSlot").gameObject;

        GetEquipmentSlotComponent(weapon_ui_slot, 0, this.equipmentSlotList, false);
        GetEquipmentSlotComponent(armor_ui_slot, 1, this.equipmentSlotList, false);
        GetEquipmentSlotComponent(accessory_ui_slot, 2, this.equipmentSlotList, false);
        GetEquipmentSlotComponent(costume_ui_slot, 3, this.equipmentSlotList, false);

        this.bagSlotList = new EquipmentSlot[6];
        for(int i = 0; i < 6; i++) {
            // Bag slots use the "BagSlot1/BagSlot" to "BagSlot6/BagSlot" children, and isExtra
            // adds the lock and name parts.
            GetEquipmentSlotComponent(transform.Find("BagSlot" + (i + 1) + "/BagSlot").gameObject, i, this.bagSlotList, true);
        }

        // The managers are found here only. SetAllEquipment, EquipBestEquipment and
        // Set_EquipmentSlot call this first, while the other public methods read these fields
        // directly.
        this.inventory_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<InventorySystem_Service>();
        this.characterManager = GameObject.Find("Game_System_Manager/CharacterManager").GetComponent<CharacterManager>();
        this.inventoryManager = GameObject.Find("Game_System_Manager/InventoryManager").GetComponent<InventoryManager>();
    }

    private void GetEquipmentSlotComponent(GameObject obj, int index, EquipmentSlot[] itemSlot, bool isExtra) {
        itemSlot[index].mainEquipmentSlot = obj;
        itemSlot[index].itemIcon = obj.transform.Find("ItemSprite").GetComponent<UISprite>();
        itemSlot[index].itemRank = obj.transform.Find("ItemFrame").GetComponent<UISprite>();
        itemSlot[index].itemTypeIcon = obj.transform.Find("ItemTypeIcon").GetComponent<UISprite>();
        itemSlot[index].itemRefine = obj.transform.Find("ItemRefineLevel").GetComponent<UILabel>();
        itemSlot[index].itemLevel = obj.transform.Find("ItemLevel").GetComponent<UILabel>();
        itemSlot[index].itemAmount = obj.transform.Find("ItemAmount").GetComponent<UILabel>();
        itemSlot[index].itemButton = obj.GetComponent<UIButton>();

        itemSlot[index].abilitySphereIconList = new UISprite[3];
        itemSlot[index].abilitySphereFrameList = new UISprite[3];

        for(int i = 0; i < 3; i++) {
            // Each sphere frame must have a "Sphere" child, which holds the sphere icon.
            itemSlot[index].abilitySphereFrameList[i] = obj.transform.Find("SphereSlot" + (i + 1)).GetComponent<UISprite>();
            itemSlot[index].abilitySphereIconList[i] = itemSlot[index].abilitySphereFrameList[i].transform.Find("Sphere").GetComponent<UISprite>();
        }

        itemSlot[index].itemFrameEffectList = new SetRenderQueue[3];
        for(int j = 0; j < 3; j++) {
            itemSlot[index].itemFrameEffectList[j] = obj.transform.Find("FrameEffectList/FrameEffect" + (j + 1)).GetComponent<SetRenderQueue>();
        }

        if(isExtra) {
            // The lock and name sit beside the slot under its parent, not inside it.
            itemSlot[index].itemLock = obj.transform.parent.Find("Lock").GetComponent<UISprite>();
            itemSlot[index].itemName = obj.transform.parent.Find("ItemName").GetComponent<UILabel>();
        }
    }

    private int Get_IndexByType(Item checkItem) {
        // Compared in lower case. Any type other than these four, including "sphere", returns -1.
        int index = -1;
        if(checkItem._type.ToLower() == "weapon") {
            index = 0;
        } else if(checkItem._type.ToLower() == "armor") {
            index = 1;
        } else if(checkItem._type.ToLower() == "accessory") {
            index = 2;
        } else if(checkItem._type.ToLower() == "costume") {
            index = 3;
        }
        return index;
    }

    private void callPopup(string word, bool isNotiWord, bool withActionButton) {
        if(Popup_Setting == null) {
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        }

        // With isNotiWord true, the text is first passed through
        // Notification_Popup_Message.CheckMessage. Otherwise it is shown as given.
        if(isNotiWord) {
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(word), withActionButton, false);
        } else {
            Popup_Setting.SettingPopup(string.Empty, word, withActionButton, false);
        }
        Popup_Setting.PlayTweenScale(true);
    }
}
