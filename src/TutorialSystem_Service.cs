/*
 * Sends tutorial progress updates for the current character and applies the server's response.
 * initialize gets the tutorial handler and listener from the NetworkManager singleton and
 * registers the response callback; Start also finds the CharacterManager, which both send methods
 * and the callback need. Each send shows loading, clears isUpdateTutorial and keeps the requested
 * ID. On success the callback writes exp, energy, gold, inventory and that ID to the character and
 * sets the flag; on failure it shows a popup if the panel exists. Loading is hidden on both
 * outcomes, and callers check the flag through Get_UpdateTutorial.
 */
using com.pelroFen.chaosSphere.client.messageHandler.tutorialSystem;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using UnityEngine;

public class TutorialSystem_Service : MonoBehaviour {

    private NetworkManager nwMgr;
    private TutorialSystemHandler tsh;
    private TutorialSystemListener tsl;

    private CharacterManager character_manager;


    private PopupPanel_Setting Popup_Setting;

    //check update success
    private bool isUpdateTutorial = false;
    /// <summary>
    /// Kept until the response arrives, because the callback receives no tutorial ID and writes
    /// this one to the character.
    /// </summary>
    private string newTutorialId;

    // Use this for initialization
    void Start() {

        initialize();
        character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
    }

    public void initialize() {
        nwMgr = NetworkManager.getSingleton();
        tsh = nwMgr.getSystemHandler(SystemHandlerType.TUTORIAL_SYSTEM_HANDLER) as TutorialSystemHandler;
        tsl = nwMgr.getSystemListener(SystemListenerType.TUTORIAL_SYSTEM_LISTENER) as TutorialSystemListener;
        tsl.setOnUpdateTutorialProgressRs(new TutorialSystemListener.OnUpdateTutorialProgressRs(onUpdateTutorialProgressRs));
    }


    private void Loading(int value)
    {
        // 1 shows the loading indicator and any other value hides it.
        GameSceneUtility.CallLoading(value == 1 ? true : false, true);
    }


    //-------------------TUTORIAL----------------//
    public bool Get_UpdateTutorial()
    {
        // False from each send until a successful response, and it stays false after a failed one.
        return isUpdateTutorial;
    }
    public void sendUpdateTutorialProgress(string mainId)
    {
        Loading(1);
        isUpdateTutorial = false;
        newTutorialId = mainId;
        // The character's _id is a string parsed to int; the last argument is false for an update
        // and true in the skip variant.
        tsh.sendUpdateTutorialProgress(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), mainId, false);
    }

    public void sendSkipTutorialProgress(string mainId)
    {
        Loading(1);
        isUpdateTutorial = false;
        newTutorialId = mainId;
        tsh.sendUpdateTutorialProgress(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), mainId,true);
    }

    void onUpdateTutorialProgressRs(bool result, string description, int currentGold, int currentEnergy, string lastUpdateEnergy, int currentExp, int currentJobExp, List<Inventory> changedInventoryList) {
        if (result)
        {
            addLog("updateTutorialProgressRs success.");
            character_manager.editPlayerCharacterExp(currentExp, currentJobExp);
            character_manager.editPlayerCharacterEnergy(currentEnergy, lastUpdateEnergy);
            character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
            // The changed inventory is wrapped in an ArrayList to pass to the manager method.
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new System.Collections.ArrayList(changedInventoryList));

            character_manager.GetCurrentPlayerCharacter()._tutorialProgress = newTutorialId;
            isUpdateTutorial = true;
        }
        else
        {
            addLog("updateTutorialProgressRs fail: " + description);
            // The failure popup is shown only if the message panel exists in the scene.
            if (GameObject.Find("Camera/Message_Popup_Panel") != null)
            {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                // The server description is passed through CheckMessage to get the text that is
                // shown.
                Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
                Popup_Setting.PlayTweenScale(true);
            }
        }
        // Runs after both the success and the failure branch, so loading never stays on after a
        // response.
        Loading(0);
    }

    public void addLog(string log) {
        UnityEngine.Debug.Log(log);
    }
}
