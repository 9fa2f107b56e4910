/*
 * Bridges the friend screens and the network layer. initialize takes the shared friend-system
 * handler and listener from the NetworkManager singleton and binds one private reply method per
 * request kind. After that, the public send methods pass the current player's numeric id and,
 * where needed, a target id to the handler. Replies return through the private on...Rs methods,
 * which update CharacterManager data first and then notify whichever controllers were injected
 * through the Set...Controller methods. Send methods record the target friend id and, for an ended
 * battle, the win flag in fields that the matching reply reads later, so a reply always uses the
 * value stored by the latest send. Failures are logged and shown in the shared message popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler.characterSystem;
using com.pelroFen.chaosSphere.client.messageHandler.friendSystem;

/// <summary>
/// Unity component that sends friend-system requests and routes each server reply to whichever UI
/// controllers are registered. Every send shows the loading overlay. The matching reply hides it.
/// </summary>
public class FriendSystem_Service : MonoBehaviour
{
    /// <summary>
    /// Network singleton plus the friend-system handler and listener taken from it in initialize;
    /// sends and reply bindings both need these set first.
    /// </summary>
    private NetworkManager nwMgr;
    FriendSystemHandler fsh;
    FriendSystemListener fsl;


    /// <summary>
    /// Looked up in Start; most send methods read the player id from it and the reply handlers
    /// update it, so it must be set before those are used.
    /// </summary>
    private CharacterManager character_manager;
    /// <summary>
    /// Reassigned from a scene lookup each time a popup is shown rather than kept from one reply to
    /// the next.
    /// </summary>
    private PopupPanel_Setting Popup_Setting;
    /// <summary>
    /// UI controllers injected by the Set...Controller methods; any of them may be null, and each
    /// reply handler picks which of them to notify.
    /// </summary>
    private FriendUIController friend_controller;
    private VisitCharacterController visit_controller;
    private TowerOfChampion_UI_Controller tower_controller;
    private PVP_UI_Controller pvp_controller;
    private PVP_Result_Controller pvpResult_controller;
    private Guild_Controller guild_controller;
    private Chat_Controller chat_controller;

    /// <summary>
    /// Target id of the latest add, delete, accept, visit or battle send; if a second such request
    /// is sent before the first reply arrives, both replies see the second id.
    /// </summary>
    private int currentFriendId;
    /// <summary>
    /// Win flag captured when the battle end is sent and passed into the result flow when the
    /// server confirms.
    /// </summary>
    private bool pvpResult;

    //-----------------------------------------------------------
    private bool isFinishGetInComingFriendList;
    //-----------------------------------------------------------
    List<FriendCharacter> incomingfriendList;

    // Use this for initialization
    void Start()
    {
        // initialize runs before the CharacterManager lookup; the listener bindings do not need
        // the manager, but most sends and the reply handlers do.
        initialize();
        // GameObject.Find returns only active objects, so Game_System_Manager must be active when
        // Start runs.
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
    }

    //=============================FriendSystem Handler & Listener===========================================
    public void initialize()
    {
        //獲取唯一實例
        nwMgr = NetworkManager.getSingleton();

        // Handler
        fsh = (FriendSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.FRIEND_SYSTEM_HANDLER);

        //============================================================================
        //註冊Listener
        fsl = (FriendSystemListener)nwMgr.getSystemListener(SystemListenerType.FRIEND_SYSTEM_LISTENER);
        // Each binding wraps a private reply method in the listener's delegate type; the listener
        // later calls it with the server's result flag, a description and any payload.
        fsl.setOnGetFriendListRs(new FriendSystemListener.OnGetFriendListRs(onGetFriendListRs));
        fsl.setOnGetRandomCharacterListRs(new FriendSystemListener.OnGetRandomCharacterListRs(onGetRandomCharacterListRs));
        fsl.setOnSearchPlayerRs(new FriendSystemListener.OnSearchPlayerRs(onSearchPlayerRs));
        fsl.setOnGetOutGoingFriendRequestListRs(new FriendSystemListener.OnGetOutGoingFriendRequestListRs(onGetOutGoingFriendRequestListRs));
        fsl.setOnGetInCommingFriendRequestListRs(new FriendSystemListener.OnGetInCommingFriendRequestListRs(onGetInCommingFriendRequestListRs));
        fsl.setOnAddFriendRs(new FriendSystemListener.OnAddFriendRs(onAddFriendRs));
        fsl.setOnDeleteFriendRs(new FriendSystemListener.OnDeleteFriendRs(onDeleteFriendRs));
        fsl.setOnAcceptFriendRs(new FriendSystemListener.OnAcceptFriendRs(onAcceptFriendRs));
        fsl.setOnGetFriendCharacterDataRs(new FriendSystemListener.OnGetFriendCharacterDataRs(onGetFriendCharacterDataRs));
        fsl.setOnStartBattlePvpFriend(new FriendSystemListener.OnStartBattlePvpFriend(onStartBattlePvpFriendRs));
        fsl.setOnEndBattlePvpFriend(new FriendSystemListener.OnEndBattlePvpFriend(onEndBattlePvpFriendRs));

        // Starts empty so GetIncomingFriendListAmount returns 0 before any incoming-request reply
        // has arrived.
        incomingfriendList = new List<FriendCharacter>();
    }

    /// <summary>
    /// Shows the overlay when value is 1 and hides it for any other value: Loading(1) calls
    /// CallLoading(true, true), Loading(0) calls CallLoading(false, true).
    /// </summary>
    private void Loading(int value)
    {
        GameSceneUtility.CallLoading((value == 1) ? true : false, true);
    }

    //Get Function
    public bool GetFinishGetInComingFriendList()
    {
        // False from each incoming-request send until its reply arrives, then true on success and
        // failure alike, so it tells callers that a reply came, not that it succeeded.
        return isFinishGetInComingFriendList;
    }

    public int GetIncomingFriendListAmount()
    {
        // Count of the last successfully received incoming list; a failed reply leaves the
        // previous list in place.
        return incomingfriendList.Count;
    }

    public int GetCurrentFriendId()
    {
        return currentFriendId;
    }

    //Set controller
    public void SetChatController(Chat_Controller newController)
    {
        // Each setter overwrites one slot, so only the latest controller of each type receives
        // replies; passing null detaches it.
        chat_controller = newController;
    }
    public void SetGuildController(Guild_Controller newController)
    {
        guild_controller = newController;
    }
    /// <summary>
    /// Two overloads share this name; the argument's static type decides whether the PVP result
    /// controller or the PVP UI controller is replaced.
    /// </summary>
    public void SetPvpController(PVP_Result_Controller newController)
    {
        pvpResult_controller = newController;
    }
    public void SetPvpController(PVP_UI_Controller newController)
    {
        pvp_controller = newController;
    }
    public void SetTowerController(TowerOfChampion_UI_Controller newController)
    {
        tower_controller = newController;
    }
    public void SetVisitController(VisitCharacterController newController)
    {
        visit_controller = newController;
    }
    public void SetFriendController(FriendUIController newController)
    {
        friend_controller = newController;
    }

    //=============================================================================================================================================
    //send function
    public void sendGetFriendList()
    {
        Loading(1);
        // int.Parse turns the player's string id into the numeric id the handler expects; a
        // non-numeric id throws FormatException before anything is sent.
        fsh.sendGetFriendList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendGetRandomCharacterList()
    {
        Loading(1);
        fsh.sendGetRandomCharacterList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendSearchPlayer(string wording)
    {
        Loading(1);
        // The search text is sent as given; the reply fills the search view with the single
        // character found.
        fsh.sendSearchPlayer(wording);
    }

    public void sendGetOutGoingFriendRequestList()
    {
        Loading(1);
        fsh.sendGetOutGoingFriendRequestList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendGetInCommingFriendRequestList()
    {
        Loading(1);
        // Cleared before sending so the flag reads false until onGetInCommingFriendRequestListRs
        // sets it again.
        isFinishGetInComingFriendList = false;
        fsh.sendGetInComingFriendRequestList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendAddFriend(int friendId)
    {
        Loading(1);
        // Stored before sending so onAddFriendRs can tell the controller which player was added;
        // the delete, accept, visit and battle sends follow the same pattern.
        currentFriendId = friendId;
        fsh.sendAddFriend(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), friendId);
    }

    public void sendDeleteFriend(int friendId)
    {
        Loading(1);
        currentFriendId = friendId;
        fsh.sendDeleteFriend(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), friendId);
    }

    public void sendAcceptFriend(int friendId)
    {
        Loading(1);
        currentFriendId = friendId;
        fsh.sendAcceptFriend(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), friendId);
    }

    public void sendGetFriendCharacterData(int friendId)
    {
        Loading(1);
        // onGetFriendCharacterDataRs does not read this id, but it stays available through
        // GetCurrentFriendId.
        currentFriendId = friendId;
        fsh.sendGetFriendCharacterData(friendId);
    }

    public void sendStartBattlePvpFriend(int friendId)
    {
        Loading(1);
        currentFriendId = friendId;

        fsh.sendStartPvpBattleWithFriend(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), friendId);
    }

    public void sendEndBattlePvpFriend(string result)
    {
        Loading(1);
        // Only the exact, case-sensitive text "win" counts as a win; "Win", "lose" or null all
        // store false, while the raw string is still sent to the server unchanged.
        pvpResult = (result == "win") ? true : false;
        fsh.sendEndPvpBattleWithFriend(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), result);
    }

    //===========================================================RESPONSE==============================================================
    //get friend list
    private void onGetFriendListRs(bool result, String description, List<FriendCharacter> friendList)
    {
        if (result == true)
        {
            // The player's stored friend list is replaced before the UI is told, so any controller
            // reading CharacterManager during Set_FriendList or SetAllButton sees the new list.
            character_manager.GetCurrentPlayerCharacter()._currentFriendList = friendList;
            if (friend_controller != null)
            {
                friend_controller.Set_FriendList(friendList);
            }
            if (visit_controller != null)
            {
                visit_controller.SetAllButton();
            }
        }
        else
        {
            addLog("getFriendListRs result: fail ,description=" + description);
            // On failure the server description is mapped through
            // Notification_Popup_Message.CheckMessage and shown in the popup panel, found by path
            // at reply time so the panel in the current scene is used; the same block recurs in
            // the other handlers.
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        // Hides the overlay whichever branch ran, pairing with the Loading(1) of the send.
        Loading(0);
    }

    //get random character list
    private void onGetRandomCharacterListRs(bool result, String description, List<FriendCharacter> friendListCharacterList)
    {
        if (result == true)
        {
            friend_controller.Set_RandomCharacterList(friendListCharacterList);
        }
        else
        {
            addLog("getRandomCharacterListRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //search player 
    private void onSearchPlayerRs(bool result, String description, FriendCharacter foundCharacter)
    {
        if (result == true)
        {
            // The one found character is wrapped in a one-element list because the controller's
            // search view takes a list.
            friend_controller.Set_SearchCharacterList(new List<FriendCharacter>() { foundCharacter });
        }
        else
        {
            addLog("getRandomCharacterListRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //get outGoing friend request list
    private void onGetOutGoingFriendRequestListRs(bool result, String description, List<FriendCharacter> friendListCharacterList)
    {
        // A successful outgoing-request reply is ignored.
        if (result == true)
        {

        }
        else
        {
            // A failed outgoing-request reply is only logged, with no popup.
            addLog("getOutGoingFriendRequestListRs result: fail ,description=" + description);
        }

        Loading(0);
    }

    //get InComing friend request list
    private void onGetInCommingFriendRequestListRs(bool result, String description, List<FriendCharacter> friendListCharacterList)
    {
        // Set before the result is checked, so a failed reply also ends the wait.
        isFinishGetInComingFriendList = true;
        if (result == true)
        {
            // Kept here as well as passed to the controller so the count stays readable when no
            // friend controller is registered.
            incomingfriendList = friendListCharacterList;
            if (friend_controller != null)
            {
                friend_controller.Set_IncomingFriendList(friendListCharacterList);
            }
        }
        else
        {
            addLog("getInCommingFriendRequestListRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //add friend
    private void onAddFriendRs(bool result, String description)
    {
        if (result == true)
        {
            if (friend_controller != null)
            {
                friend_controller.AddFriendResult(currentFriendId);
            }
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            // Success messages come from localization keys, while failures show the server
            // description.
            Popup_Setting.SettingPopup(string.Empty,
                Localization.Get("label_addfriend_success"),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        else
        {
            addLog("AddFriendRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //delete friend
    private void onDeleteFriendRs(bool result, String description)
    {
        if (result == true)
        {
            // The player's cached friend list is edited first with the id stored by
            // sendDeleteFriend, then the friend UI and visit buttons are refreshed.
            character_manager.editPlayerCharacterFriendListWithFriendId(currentFriendId);
            if (friend_controller != null)
            {
                friend_controller.DeleteFriendResult(currentFriendId);
            }
            if (visit_controller != null)
            {
                visit_controller.SetAllButton();
            }
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Localization.Get("label_delfriend_success"),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        else
        {
            addLog("DeleteFriendRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //accept friend
    public void onAcceptFriendRs(bool result, String description)
    {
        if (result == true)
        {
            friend_controller.AcceptFriendResult(currentFriendId);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Localization.Get("label_acceptlfriend_success"),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        else
        {
            addLog("AcceptFriendRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //get friend character data
    private void onGetFriendCharacterDataRs(bool result, String description, CharacterData friendCharacterData)
    {
        Debug.Log("Get frind reuslt " + result);
        if (result == true)
        {
            // The visited character is registered with CharacterManager before any controller is
            // notified.
            character_manager.createAndAddFriendToListWithCharacterData(new List<CharacterData>() { friendCharacterData });

            // Only the first non-null controller is notified, in the order friend, tower, PVP UI,
            // PVP result, guild, chat: with both friend and tower controllers set, only the friend
            // controller gets VisitFriendResult.
            if (friend_controller != null)
            {
                friend_controller.VisitFriendResult();
            }
            else if (tower_controller != null)
            {
                tower_controller.VisitCharacterResult();
            }
            else if (pvp_controller != null)
            {
                pvp_controller.VisitCharacterResult();
            }
            else if (pvpResult_controller != null)
            {
                // The PVP result screen also receives the player's isRankPvp flag.
                pvpResult_controller.VisitCharacterResult(character_manager.GetCurrentPlayerCharacter().isRankPvp);
            }
            else if (guild_controller != null)
            {
                guild_controller.VisitMemberResult();
            }
            else if (chat_controller != null)
            {
                chat_controller.VisitCharacterResult();
            }
        }
        else
        {
            addLog("getFriendCharacterDataRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //start battle pvp with friend
    private void onStartBattlePvpFriendRs(bool result, String description, CharacterData character)
    {
        if (result == true)
        {
            // The opponent data is wrapped in a PvpCharacter and added as the enemy before the
            // player's PVP data is updated with the friend id stored by sendStartBattlePvpFriend.
            PvpCharacter newCharacter = new PvpCharacter();
            newCharacter.setCharacterData(character);
            character_manager.createAndAddPvPEnemyToListWithCharacter(new List<PvpCharacter>() { newCharacter });

            character_manager.editPlayerCharacterPvpData(false, currentFriendId);
            // Unlike the visit chain, both the friend and visit controllers are notified when both
            // are set.
            if (friend_controller != null)
            {
                friend_controller.BattleWithFriendResult();
            }
            if (visit_controller != null)
            {
                visit_controller.BattleWithFriendResult();
            }
        }
        else
        {
            addLog("startBattlePvpFriendRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        Loading(0);
    }

    //end battle pvp with friend
    private void onEndBattlePvpFriendRs(bool result, String description)
    {
        if (result == true)
        {
            // Runs the result coroutine on this component with the win flag captured at send time,
            // so disabling or destroying this object stops the flow.
            StartCoroutine(pvpResult_controller.Result_Flow(0, 0, pvpResult, false));
        }
        else
        {
            addLog("endPvpBattleWithFriendRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,
                Notification_Popup_Message.CheckMessage(description),
                false, false);
            Popup_Setting.PlayTweenScale(true);
        }

        // The overlay is hidden as soon as the coroutine has started, not when it finishes.
        Loading(0);
    }

    //===========================================================LOG==============================================================
    public void addLog(String log)
    {
        // All failure logs go through this method to the Unity console.
        Debug.Log(log);
    }
}
