/*
 * Sends gift-list and take-gift requests through the network singleton's gift-system handler and
 * applies the replies to UserDataManager, CharacterManager and the gift box or cash shop screens.
 * initialize binds the two reply callbacks; Start then finds the two managers, which the take-gift
 * send and both replies need. Each send shows the loading overlay and clears a finish flag that
 * only a successful reply sets back to true, so callers can poll Get_FinishGetGift and
 * Get_FinishTakeGift. The item type passed to sendTakeGift is kept until the reply and decides how
 * the reply is applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.shopSystem;
using com.pelroFen.chaosSphere.client.messageHandler.giftSystem;
using Facebook.Unity;
using UnityEngine.Purchasing;

public class GiftSystem_Service : MonoBehaviour
{
    private NetworkManager nwMgr;
    GiftSystemHandler gsh;
    GiftSystemListener gsl;


    private CharacterManager character_manager;
    private UserDataManager user_manager;
    private PopupPanel_Setting Popup_Setting;


    private GiftboxUIController giftbox_controller;
    private CashShop_Controller cashShop_controller;

    /// <summary>
    /// Type text from the latest sendTakeGift; onTakeGiftRs checks it for "offering", "godoffering"
    /// and "diamond".
    /// </summary>
    private string collectItemType;

    /// <summary>
    /// Cleared by sendTakeGift and set true only by a successful take reply; Set_FinishTakeGift
    /// lets callers reset it themselves.
    /// </summary>
    public bool finishSendTakeGift;

    /// <summary>
    /// Cleared by sendGetGiftList and set true only by a successful list reply, so after a failure
    /// it stays false.
    /// </summary>
    public bool finishSendGetGift;

    // Use this for initialization
    void Start()
    {
        initialize();
        user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
    }

    //=============================giftSystem Handler & Listener===========================================
    public void initialize()
    {
        //獲取唯一實例
        nwMgr = NetworkManager.getSingleton();

        // Handler
        gsh = (GiftSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.GIFT_SYSTEM_HANDLER);

        //============================================================================
        //註冊Listener
        gsl = (GiftSystemListener)nwMgr.getSystemListener(SystemListenerType.GIFT_SYSTEM_LISTENER);
        gsl.setOnGetGiftListRs(new GiftSystemListener.OnGetGiftListRs(onGetGiftList));
        gsl.setOnTakeGiftRs(new GiftSystemListener.OnTakeGiftRs(onTakeGiftRs));
    }

    private void Loading(int value)
    {
        GameSceneUtility.CallLoading((value == 1) ? true : false, true);
    }

    //set
    public void Set_FinishTakeGift(bool newFinishSendTakeGift)
    {
        finishSendTakeGift = newFinishSendTakeGift;
    }

    public bool Get_FinishGetGift()
    {
        return finishSendGetGift;
    }

    public bool Get_FinishTakeGift()
    {
        return finishSendTakeGift;
    }

    public void Set_GiftController(GiftboxUIController controller)
    {
        giftbox_controller = controller;
    }

    public void Set_CashShopController(CashShop_Controller controller)
    {
        cashShop_controller = controller;
    }

    //send 
    public void sendGetGiftList()
    {
        Loading(1);
        finishSendGetGift = false;
        gsh.sendGetGiftList();
    }

    public void sendTakeGift(long giftId, string newType)
    {
        Loading(1);
        finishSendTakeGift = false;
        collectItemType = newType;

        gsh.sendTakeGift(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), giftId);
    }

    //============RESPONSE
    private void onGetGiftList(bool result, String description, List<Gift> giftList)
    {
        if (result == true)
        {
            finishSendGetGift = true;
            user_manager.GetCurrentUserData()._giftList = giftList;

            // The stored list is sorted before the gift box is refreshed.
            user_manager.SortGiftbox();

            // resetGiftbox works as a one-shot request: it is cleared here so the controller
            // receives the list once per request.
            if (user_manager.GetCurrentUserData().resetGiftbox)
            {
                user_manager.GetCurrentUserData().resetGiftbox = false;
                giftbox_controller.Set_GiftItemList(giftList);
            }
        }
        else
        {
            addLog("GetGiftListRs fail: " + description);

            // A stillProcessing reply resends the list request instead of showing a popup; any
            // other description is shown to the player.
            if (description == "stillProcessing")
            {
                sendGetGiftList();
            }
            else
            {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                Popup_Setting.SettingPopup(string.Empty,
                    Notification_Popup_Message.CheckMessage(description),
                    false, false);
                Popup_Setting.PlayTweenScale(true);
            }
        }

        Loading(0);
    }

    //==================================================
    private void onTakeGiftRs(bool result, String description, int currentGold, int currentGem, int currentMedal, int currentEnergy, string lastUpdateEnergy,
        List<Gift> changeGiftList, List<Inventory> changedInventoryList)
    {
        if (result == true)
        {
            finishSendTakeGift = true;
            // Gold and medal counts are stored as strings on the character, energy goes through
            // the manager with its last-update time, and gems through the user manager.
            character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
            character_manager.GetCurrentPlayerCharacter()._pvpMedal = currentMedal.ToString();
            character_manager.editPlayerCharacterEnergy(currentEnergy, lastUpdateEnergy);

            user_manager.editGemAmount(currentGem);

            user_manager.removeUserGiftWithChangedGiftList(changeGiftList);



            // Any type containing "offering", including "godoffering", takes this branch; only
            // "godoffering" passes true to the controller.
            if (collectItemType.Contains("offering"))
            {
                List<string> _itemList = new List<string>();

                foreach (Inventory newItem in changedInventoryList)
                {
                    // Only items whose id's decimal text starts with the digit 7 are listed for
                    // CollectGiftResult.
                    if (newItem.getItemId().ToString()[0] == '7')
                    {
                        InventoryItem oldItem = character_manager.GetCurrentPlayerCharacter()._inventoryItemList.Find(x => x._item_id.Equals(newItem.getItemId().ToString()));
                        if (oldItem != null)
                        {
                            // Lists one entry per unit gained, measured against the inventory
                            // before the changed list is applied below: old amount 2 and new
                            // amount 5 add three ids, and if the new amount is not larger the loop
                            // adds nothing.
                            int collectItemCount = newItem.getAmount() - int.Parse(oldItem._amount);
                            for (int i = 0; i < collectItemCount; i++)
                            {
                                _itemList.Add(newItem.getItemId().ToString());
                            }
                        }
                        else
                        {
                            // An item the player did not hold before contributes its full new
                            // amount.
                            for (int i = 0; i < newItem.getAmount(); i++)
                            {
                                _itemList.Add(newItem.getItemId().ToString());
                            }
                        }
                    }
                }

                // Applied only after the gained counts above have been taken.
                character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));

                giftbox_controller.CollectGiftResult(_itemList, (collectItemType == "godoffering")? true: false);
            }
            else if (collectItemType == "diamond")
            {
                // Diamond gifts leave the character inventory untouched and only notify the cash
                // shop, if one is set.
                if (cashShop_controller != null)
                {
                    cashShop_controller.GetGiftResult();
                }
            }
            else
            {
                // For every other type the inventory is applied and the gift box receives the
                // changed gift list instead of item ids.
                character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(changedInventoryList));

                if (giftbox_controller != null)
                {
                    giftbox_controller.CollectGiftResult(changeGiftList);
                }
            }
        }
        else
        {
            addLog("TakeGiftRs fail:" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //============LOG
    public void addLog(String log)
    {
        // Failure logs go to the Unity console.
        Debug.Log(log);
    }
}
