/*
 * Forwards inventory, storage, equipment, sphere, slot-purchase, item-drop, item-move and voucher
 * requests to system handlers obtained from NetworkManager, and applies the matching responses
 * through callbacks registered on the paired listeners. Each send method calls Loading(1) before
 * handing off, and each response callback calls Loading(0) at its end, whether the result
 * succeeded or failed. Successful responses update CharacterManager or UserDataManager first and
 * then tell the relevant UI controller. Failed responses log the description and show it in the
 * message popup. Flags recorded when a request is sent (isEquip, isBag, isInventory) decide which
 * controller method the later response reaches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.inventorySystem;
using com.pelroFen.chaosSphere.client.messageHandler.equipmentSystem;
using com.pelroFen.chaosSphere.client.messageHandler.voucherSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public class InventorySystem_Service : MonoBehaviour
{
    /// <summary>
    /// Each handler/listener pair is cast from NetworkManager's lookups in initialize. The send
    /// methods call the handlers, and the listeners receive the callbacks registered there.
    /// </summary>
    private InventorySystemHandler ish;
    private InventorySystemListener isl;

    private EquipmentSystemHandler esh;
    private EquipmentSystemListener esl;

    private VoucherSystemHandler vsh;
    private VoucherSystemListener vsl;

    private NetworkManager nwMgr;

    private UserDataManager user_manager;
    private CharacterManager character_manager;
    /// <summary>
    /// The inventory and equipment controllers are looked up by scene path the first time a
    /// callback needs them and are then kept. The storage controller is never looked up this way,
    /// so a caller must supply it before any storage response arrives.
    /// </summary>
    private All_Inventory_Controller all_inventory_controller;
    private All_Equipment_Controller all_equipment_controller;
    private All_Storage_Controller all_storage_controller;

    /// <summary>
    /// These are written by EquipItem and sendEquipSphere and read only in the equip callbacks. A
    /// second equip request sent before the first response arrives overwrites them, so the first
    /// response would be routed using the second request's flags.
    /// </summary>
    private bool isEquip;
    private bool isBag;
    private bool isInventory;

    /// <summary>
    /// Completion flags for callers that poll. Each is cleared when its request is sent. The equip
    /// flags are set true only on a successful response, so after a failure they stay false. The
    /// voucher flag is set true on every response.
    /// </summary>
    private bool finishSendEquipItem;
    private bool finishSendEquipSphere;
    private bool finishSendUseVoucher;
    /// <summary>
    /// Holds the code returned by the last successful voucher use. It is reset to empty when a
    /// voucher request is sent and again when the request fails.
    /// </summary>
    private string currentVoucherCode;

    /// <summary>
    /// initialize runs before the manager lookups, so listeners are registered even if a manager
    /// lookup fails. character_manager is only assigned here, so methods that use it need Start to
    /// have run first.
    /// </summary>
    void Start()
    {
        initialize();
        user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
    }

    /// <summary>
    /// initialize is public and can be called again. Each call fetches the handlers and listeners
    /// again and re-registers every callback.
    /// </summary>
    public void initialize() 
    {
        nwMgr = NetworkManager.getSingleton();

        ish = (InventorySystemHandler) nwMgr.getSystemHandler(SystemHandlerType.INVENTORY_SYSTEM_HANDLER);
        isl = (InventorySystemListener) nwMgr.getSystemListener(SystemListenerType.INVENTORY_SYSTEM_LISTENER);

        esh = (EquipmentSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.EQUIPMENT_SYSTEM_HANDLER);
        esl = (EquipmentSystemListener) nwMgr.getSystemListener(SystemListenerType.EQUIPMENT_SYSTEM_LISTENER);

        vsh = (VoucherSystemHandler) nwMgr.getSystemHandler(SystemHandlerType.VOUCHER_SYSTEM_HANDLER);
        vsl = (VoucherSystemListener) nwMgr.getSystemListener(SystemListenerType.VOUCHER_SYSTEM_LISTENER);

        // Registers every response callback. The delegates point at private methods of this
        // component, so the responses land here.
        isl.setOnGetInventoryItemListRs(new InventorySystemListener.OnGetInventoryItemListRs(onGetInventoryListRs));
        isl.setOnGetStorageItemListRs(new InventorySystemListener.OnGetStorageItemListRs(onGetStorageListRs));
        isl.setOnBuyInventorySlotRs(new InventorySystemListener.OnBuyInventorySlotRs(onBuyInventorySlotRs));
        isl.setOnDropItemRs(new InventorySystemListener.OnDropItemRs(onDropItemRs));

        esl.setOnEquipItemRs(new EquipmentSystemListener.OnEquipItemRs(onEquipItemRs));
        esl.setOnEquipSphereRs(new EquipmentSystemListener.OnEquipSphereRs(onEquipSphereRs));
        esl.setOnBuyBagSlotRs(new EquipmentSystemListener.OnBuyBagSlotRs(onBuyBagSlot));
        isl.setOnBuyStorageSlotRs(new InventorySystemListener.OnBuyStorageSlotRs(onBuyStorageSlotRs));
        isl.setOnMoveItemToStrRs(new InventorySystemListener.OnMoveItemToStrRs(onMoveItemToStrRs));
        isl.setOnMoveItemToInvRs(new InventorySystemListener.OnMoveItemToStrRs(onMoveItemToInvRs));

        vsl.setOnUseItemVoucherRs(new VoucherSystemListener.OnUseItemVoucherRs(onUseItemVoucherRs));
    }

    /// <summary>
    /// A value of 1 passes true to CallLoading and any other value passes false. In this class only
    /// 1 (before a send) and 0 (at the end of a callback) are used.
    /// </summary>
    void Loading(int value)
    {
        GameSceneUtility.CallLoading(value == 1, true);
    }

    public string Get_VoucherCode()
    {
        return (currentVoucherCode);
    }

    /// <summary>
    /// Callers poll these getters after sending and read the result only once the matching flag
    /// turns true.
    /// </summary>
    public bool Get_FinishUseVoucher()
    {
        return (finishSendUseVoucher);
    }

    public bool Get_FinishEquipSphere()
    {
        return (finishSendEquipSphere);
    }

    public bool Get_FinishEquipItem()
    {
        return (finishSendEquipItem);
    }

    /// <summary>
    /// These setters let callers reset a completion flag themselves, for example after they have
    /// consumed a successful result.
    /// </summary>
    public void Set_FinishEquipShere(bool newFinishSendEquipSphere)
    {
        finishSendEquipSphere = newFinishSendEquipSphere;
    }

    public void Set_FinishEquipItem(bool newFinishSendEquipItem)
    {
        finishSendEquipItem = newFinishSendEquipItem;
    }

    /// <summary>
    /// Stores the storage controller and then requests the list. onGetStorageListRs calls
    /// AddItemFromInventoryToGrid on whichever controller is stored when the response arrives.
    /// </summary>
    public void sendGetCurrentUserStorageList(All_Storage_Controller _allStorageController)
    {
        all_storage_controller = _allStorageController;
        sendGetStorageList();
    }

    public void Set_StorageController(All_Storage_Controller _allStorageController)
    {
        all_storage_controller = _allStorageController;
    }

    public void sendGetStorageList()
    {
        Loading(1);
        ish.sendGetStorageItemList();
    }

    /// <summary>
    /// Takes the character id from the selected entry of _playerList and parses it as an int.
    /// Parsing throws if _id is not numeric, and indexing throws if characterIndex is out of range.
    /// </summary>
    public void sendGetCurrentCharacterInventoryList()
    {
        sendGetInventoryList(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id));
    }

    public void sendGetInventoryList(int characterId)
    {
        Loading(1);
        ish.sendGetInventoryItemList(characterId);
    }

    public void sendBuyInventorySlot(int characterId)
    {
        Loading(1);
        ish.sendBuyInventorySlot(characterId);
    }

    public void sendBuyBagSlot(int characterId)
    {
        Loading(1);
        esh.sendBuyBagSlot(characterId);
    }

    public void sendBuyStorageSlot()
    {
        Loading(1);
        ish.sendBuyStorageSlot();
    }

    /// <summary>
    /// An equipSlotId of 0 marks the request as a removal, and any other value marks it as an
    /// equip. isBagItem chooses between the bag and equipment result methods. For example,
    /// EquipItem(c, 0, 55, true) leads to RemoveSelectBagItemResult when the response arrives.
    /// </summary>
    public void EquipItem(int characterId, long equipSlotId, long unEquipSlotId, bool isBagItem)
    {
        finishSendEquipItem = false;
        if (equipSlotId == 0) { isEquip = false; }
        else { isEquip = true; }

        isBag = isBagItem;

        sendEquipItem(characterId, equipSlotId, unEquipSlotId);
    }

    private void sendEquipItem(int characterId, long equipSlotId, long unEquipSlotId)
    {
        Loading(1);
        esh.sendEquipItem(characterId, equipSlotId, unEquipSlotId);
    }

    /// <summary>
    /// A sphere slot id of 0 marks a removal. When removeFromInventory is true, the response goes
    /// to the inventory controller's RemoveSphereFromEquipmentResult and isEquip is ignored.
    /// </summary>
    public void sendEquipSphere(int characterId, long equipSphereSlotId, long equipSlotId,
        long unEquipSphereSlotId, bool removeFromInventory)
    {
        finishSendEquipSphere = false;
        if (equipSphereSlotId == 0) { isEquip = false; }
        else { isEquip = true; }

        isInventory = removeFromInventory;

        Loading(1);
        esh.sendEquipSphere(characterId, equipSphereSlotId, equipSlotId, unEquipSphereSlotId);
    }

    /// <summary>
    /// slotId and amount arrive as text and are parsed after Loading(1) has already been called.
    /// </summary>
    public void sendDropItem(int characterId, string slotId, string amount)
    {
        Loading(1);
        List<InventoryAmount> inventoryAmountList = addDropItemAmountList(slotId, amount);
        ish.sendDropItem(characterId, inventoryAmountList);
    }

    /// <summary>
    /// Builds a one-entry list. For example, slotId "1024" and amount "3" give a single entry with
    /// inventory id 1024 and amount 3. Int64.Parse and Int32.Parse throw on text that is not
    /// numeric or is out of range.
    /// </summary>
    private List<InventoryAmount> addDropItemAmountList(string slotId, string amount)
    {
        List<InventoryAmount> inventoryAmountList = new List<InventoryAmount>();
        InventoryAmount inventoryAmount = new InventoryAmount();
        inventoryAmount.setInventoryId(Int64.Parse(slotId));
        inventoryAmount.setAmount(Int32.Parse(amount));

        inventoryAmountList.Add(inventoryAmount);

        return (inventoryAmountList);
    }

    /// <summary>
    /// Both move methods take the character id from GetCurrentPlayerCharacter, not from an
    /// argument. Their responses go to the storage controller, so that controller must already be
    /// set.
    /// </summary>
    public void sendMoveItemFromInvenotryToStorage(List<InventoryAmount> moveList)
    {
        Loading(1);
        int characterId = Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id);
        ish.sendMoveItemToStr(characterId, moveList);
    }

    public void sendMoveitemFromStorageToInventory(List<InventoryAmount> moveList)
    {
        Loading(1);
        int characterId = Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id); 
        ish.sendMoveItemToInv(characterId, moveList);
    }

    /// <summary>
    /// The code and the flag are cleared before sending, so a poller cannot read a stale result
    /// from an earlier voucher while this one is in flight.
    /// </summary>
    public void sendUseItemVoucher(int invSlot)
    {
        Loading(1);
        currentVoucherCode = String.Empty;
        finishSendUseVoucher = false;
        vsh.sendUseItemVoucher(invSlot);
    }

    /// <summary>
    /// On success, the full inventory list replaces the inventory, the equipment and the bag in
    /// turn, and then the base status and buff changes are applied to the current character.
    /// </summary>
    private void onGetInventoryListRs(bool result, String description, List<Inventory> inventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
    {
        if (result)
        {
            // The same ArrayList is passed to all three edit calls, so the edits all see one
            // shared collection.
            ArrayList allInventory = new ArrayList(inventoryList);
            character_manager.editPlayerCharacterInventoryWithCharacterInventoryList(allInventory, true);
            character_manager.editPlayerCharacterEquipmentWithCharacterInventoryList(allInventory, true, character_manager.GetCurrentPlayerCharacter());
            character_manager.editPlayerCharacterBagWithCharacterInventoryList(allInventory, true);
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
        }
        else 
        {
            // Failure path shared by every callback in this class: the path-based lookup of the
            // message popup, the text mapped by Notification_Popup_Message.CheckMessage, then the
            // scale tween.
            Debug.Log("GetInventoryItemList fail:" + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        // Runs on both paths, so the loading state started by the send is always ended here.
        Loading(0);
    }

    /// <summary>
    /// Replaces the current user's storage list as a whole and then asks the stored controller to
    /// rebuild its grid. No controller is notified on failure.
    /// </summary>
    private void onGetStorageListRs(bool result, String description, List<Storage> storageList)
    {
        if (result)
        {
            user_manager.GetCurrentUserData()._storageList = storageList;

            all_storage_controller.AddItemFromInventoryToGrid();
        }
        else
        {
            Debug.Log("GetStorageItemList fail:" + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    private void onBuyInventorySlotRs(bool result, String description, int currentGem, int maxInventorySlot)
    {
        if (result)
        {
            var user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            user_manager.editGemAmount(currentGem);
            character_manager.editPlayerCharacterMaxInventorySlot(maxInventorySlot);

            // Lazy lookup: the path is searched only while the cached reference is null.
            if (all_inventory_controller == null)
            {
                all_inventory_controller = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
            }
            all_inventory_controller.ShowInventorySlotAmount(true);
        }
        else
        {
            Debug.Log("BuyInventorySlotRs fail: " + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    /// <summary>
    /// The inventory controller is notified of both success and failure, so it can undo or confirm
    /// its pending removal either way.
    /// </summary>
    private void onDropItemRs(bool result, String description, List<Inventory> changedInventoryList)
    {
        if (result)
        {
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
        }
        else
        {
            Debug.Log("DropItemRs Fail:" + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        if (all_inventory_controller == null)
        {
            all_inventory_controller = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
        }
        all_inventory_controller.RemoveItemFromInventoryResult(result, description);

        Loading(0);
    }

    /// <summary>
    /// finishSendEquipItem is set before the edits run. Inventory, base status, buffs and power are
    /// then updated in that order from the server lists.
    /// </summary>
    private void onEquipItemRs(bool result, string description, List<Inventory> changedInventory, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList,int power)
    {
        if (result)
        {
            finishSendEquipItem = true;
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventory));
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList),character_manager.GetCurrentPlayerCharacter(),false);
            character_manager.editPlayerCharacterPower(power);
        }
        else
        {
            Debug.Log("EquipItemRs Fail:" + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        if (all_equipment_controller == null)
        {
            all_equipment_controller = GameObject.Find("UI Root/Camera/All_Inventory/Character_Equipment_Panel").GetComponent<All_Equipment_Controller>();
        }

        // Four-way routing by the flags stored at request time. isEquip true with isBag false
        // calls EquipSelectEquipmentResult, and isEquip false with isBag true calls
        // RemoveSelectBagItemResult. Each controller method receives both the result and the
        // description.
        if (isEquip)
        {
            if (isBag) 
            {
                all_equipment_controller.EquipSelectBagItemResult(result, description);
            } 
            else 
            {
                all_equipment_controller.EquipSelectEquipmentResult(result, description);
            }                   
        }
        else 
        {
            if (isBag)
            {
                all_equipment_controller.RemoveSelectBagItemResult(result, description);
            }
            else 
            {
                all_equipment_controller.RemoveSelectEquipResult(result, description);
            }
        }

        Loading(0);
    }

    private void onEquipSphereRs(bool result, String description, List<Inventory> changedInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int power)
    {
        if (result)
        {
            finishSendEquipSphere = true;
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList),character_manager.GetCurrentPlayerCharacter(),false);
            character_manager.editPlayerCharacterPower(power);
        }
        else
        {
            Debug.Log("equipSphereRs Fail:" + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        // isInventory takes priority over isEquip. Only when it is false does the equipment
        // controller receive the equip or remove sphere result.
        if (isInventory)
        {
            if (all_inventory_controller == null)
            {
                all_inventory_controller = GameObject.Find("UI Root/Camera/All_Inventory").GetComponent<All_Inventory_Controller>();
            }
            all_inventory_controller.RemoveSphereFromEquipmentResult(result, description);
        }
        else 
        {
            if (all_equipment_controller == null)
            {
                all_equipment_controller = GameObject.Find("UI Root/Camera/All_Inventory/Character_Equipment_Panel").GetComponent<All_Equipment_Controller>();
            }

            if (isEquip)
            {
                all_equipment_controller.EquipSelectSphereResult(result, description);
            }
            else 
            {
                all_equipment_controller.RemoveSelectSphereResult(result, description);
            }
        }

        Loading(0);
    }

    /// <summary>
    /// The parameters are in the order maxBagSlot then currentGem, which is the reverse of the
    /// inventory and storage slot callbacks. The delegate order must match.
    /// </summary>
    private void onBuyBagSlot(bool result, String description, int maxBagSlot, int currentGem)
    {
        if (result)
        {
            var user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            user_manager.editGemAmount(currentGem);
            character_manager.editPlayerCharacterMaxBagSlot(maxBagSlot);

            if (all_equipment_controller == null)
            {
                all_equipment_controller = GameObject.Find("UI Root/Camera/All_Inventory/Character_Equipment_Panel").GetComponent<All_Equipment_Controller>();
            }
            all_equipment_controller.SetAllBag(true);
        }
        else
        {
            Debug.Log("buyBagSlotRs Fail:" + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    private void onBuyStorageSlotRs(bool result, String description, int currentGem, int maxStorageSlot)
    {
        if (result)
        {
            var user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            user_manager.editGemAmount(currentGem);
            user_manager.editStorageMaxSlot(maxStorageSlot);

            // Uses the stored storage controller without a null check, so a storage slot should
            // only be bought after the controller has been supplied.
            all_storage_controller.ShowStorageSlot();
        }
        else
        {
            Debug.Log("BuyStorageSlotRs fail: " + description);

            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// On success, the inventory and storage changes are both applied before the controller is told
    /// the result. On failure the controller is not called.
    /// </summary>
    private void onMoveItemToStrRs(bool result, String description, List<Storage> changedStorageList, List<Inventory> changedInventoryList)
    {
        if (result)
        {
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            user_manager.editUserStorageWithChangedStorageList(changedStorageList);
            all_storage_controller.MoveItemFromInventoryToStorageResult(result, description);
        }
        else
        {
            Debug.Log("MoveItemToStrRs fail: " + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    private void onMoveItemToInvRs(bool result, String description, List<Storage> changedStorageList, List<Inventory> changedInventoryList)
    {
        if (result)
        {
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));
            user_manager.editUserStorageWithChangedStorageList(changedStorageList);
            all_storage_controller.MoveItemFromStorageToInventoryResult(result, description);
        }
        else
        {
            Debug.Log("MoveItemToInvRs fail: " + description);
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    /// <summary>
    /// A successful response carries a single changed inventory entry, which is wrapped in an
    /// ArrayList so it can reuse the list-based edit.
    /// </summary>
    private void onUseItemVoucherRs(bool result, string description, Inventory inventory, string voucherCode)
    {
        if (result)
        {
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList() { inventory });
            currentVoucherCode = voucherCode;
        }
        else
        {
            currentVoucherCode = String.Empty;
            PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        // Set on both paths, so a poller stops waiting either way. An empty code from
        // Get_VoucherCode then means the voucher use failed.
        finishSendUseVoucher = true;
        Loading(0);
    }

    /// <summary>
    /// Shows the same popup as the failure branches above, using the text from CheckMessage.
    /// </summary>
    private void ShowPopup(string desc)
    {
        PopupPanel_Setting Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
        Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(desc), false, false);
        Popup_Setting.PlayTweenScale(true);
    }
}
