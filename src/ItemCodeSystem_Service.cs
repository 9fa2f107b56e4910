/*
 * Sends item-code claims and item-code system status requests through the item code handler and
 * handles the two responses registered on its listener. Each send calls Loading(1), and each
 * response ends with Loading(0). A successful claim updates the user's gifts and passes the gift
 * list to the controller set through SetItemCodeController, which must be set before that response
 * arrives. The status response stores either the status or, on failure, the description, and
 * callers read it through GetItemCodeStatus.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.itemCodeSystem;
using com.pelroFen.chaosSphere.common.networkObject;

public class ItemCodeSystem_Service : MonoBehaviour {
    private NetworkManager nwMgr;
    private ItemCodeSystemHandler ish;
    private ItemCodeSystemListener isl;

    private UserDataManager user_manager;
    private PopupPanel_Setting Popup_Setting;

    private ItemCodeUIController itemCodeController;
    private string itemCodeStatus;

    void Start()
    {
        initialize();
        user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
    }

    void Update()
    {

    }

    public void initialize()
    {
        nwMgr = NetworkManager.getSingleton();

        ish = (ItemCodeSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.ITEM_CODE_SYSTEM_HANDLER);
        isl = (ItemCodeSystemListener)nwMgr.getSystemListener(SystemListenerType.ITEM_CODE_SYSTEM_LISTENER);

        isl.setOnClaimItemCodeRs(new ItemCodeSystemListener.OnClaimItemCodeRs(onClaimItemCodeRs));
        isl.setOnGetItemCodeSysStatusRs(new ItemCodeSystemListener.OnGetItemCodeSysStatusRs(setOnGetItemCodeStatusRs));
    }

    void Loading(int value)
    {
        GameSceneUtility.CallLoading(value == 1, true);
    }

    /// <summary>
    /// The value is empty from the moment sendGetItemCodeStatus runs until the response arrives, so
    /// an empty string means it is still pending.
    /// </summary>
    public string GetItemCodeStatus()
    {
        return (itemCodeStatus);
    }

    public void SetItemCodeController(ItemCodeUIController _itemCodeController)
    {
        itemCodeController = _itemCodeController;
    }

    public void sendClaimItemCode(string itemCode)
    {
        Loading(1);
        ish.sendClaimItemCode(itemCode);
    }

    public void sendGetItemCodeStatus()
    {
        Loading(1);
        itemCodeStatus = string.Empty;
        ish.sendGetItemCodeSysStatus();
    }

    /// <summary>
    /// On failure, only the popup is shown and the controller is not called.
    /// </summary>
    private void onClaimItemCodeRs(bool result, string description, List<Gift> changedGiftList)
    {
        if (result)
        {
            user_manager.editUserGiftWithChangedGiftList(changedGiftList);
            itemCodeController.ClaimRewardResult(changedGiftList);
        }
        else
        {
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup("", Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// On failure the description is stored in place of the status, so a caller cannot tell failure
    /// from success by the value alone.
    /// </summary>
    private void setOnGetItemCodeStatusRs(bool result, string description, string status)
    {
        if (result)
        {
            itemCodeStatus = status;
        }
        else 
        {
            itemCodeStatus = description;
        }
        Loading(0);
    }

    public void addLog(String log)
    {
        Debug.Log(log);
    }
}
