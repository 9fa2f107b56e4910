/*
 * Sends crafting, alchemy, fusion and refining requests for the current player character and
 * applies the server's replies to its inventory, gold and gems, plus base stats and status effects
 * for refining. Each send shows the loading screen, clears a finish flag and remembers the
 * requesting controller, and craft and alchemy sends also store a type string. The reply uses
 * these to pick which cut scene to run or which busy flag to clear. Only one request is tracked at
 * a time, because a second send overwrites the stored controller and type. Refine broadcasts are
 * turned into announcement lines.
 */
using UnityEngine;
using System.Collections;
using com.pelroFen.chaosSphere.client.messageHandler.craftItemSystem;
using com.pelroFen.chaosSphere.client;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler;

public class CraftSystem_Service : MonoBehaviour {

    private NetworkManager nwMgr;

    private CraftItemSystemHandler cih;
    private CraftItemSystemListener cil;

    public Game_Notification_Manager gameNotiManager;

    public CharacterManager character_manager;
    public ItemManager item_manager;

    private Craft_Controller craft_controller;
    private Alchemy_Controller alchemy_controller;

    private PopupPanel_Setting Popup_Setting;

    /// <summary>
    /// Set by the craft and alchemy sends and read by onCraftItemRs to choose the cut scene;
    /// sendRefineItem leaves it untouched.
    /// </summary>
    private string craftType;
    /// <summary>
    /// Each flag is cleared by its send and set true only by a successful reply, so a failed reply
    /// leaves it false; the public setters let callers change it directly.
    /// </summary>
    private bool finishSendCraftItem = false;
    private bool finishSendRefineItem = false;


    void Start(){
        initialize();
    }
	
    public void initialize(){
        nwMgr = NetworkManager.getSingleton();

        cih = (CraftItemSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.CRAFT_ITEM_SYSTEM_HANDLER);
        cil = (CraftItemSystemListener)nwMgr.getSystemListener(SystemListenerType.CRAFT_ITEM_SYSTEM_LISTENER);

        cil.setOnCraftItemRs(new CraftItemSystemListener.OnCraftItemRs(onCraftItemRs));
        cil.setOnRefineItemRs(new CraftItemSystemListener.OnRefineItemRs(onRefineItemRs));
        cil.setOnRefineItemBc(new CraftItemSystemListener.OnRefineItemBc(onRefineItemBc));
    }

	/// <summary>
	/// 1 shows the loading screen and 0 hides it; other values are ignored.
	/// </summary>
	private void Loading(int value)
	{
		if(value == 1)
		{
			GameSceneUtility.CallLoading(true, true);
		}
		else if(value == 0)
		{
			GameSceneUtility.CallLoading(false, true);
		}
	}

	public void Set_FinishRefineItem(bool newFinishSendRefineItem)
    {
        finishSendRefineItem = newFinishSendRefineItem;
    }

    public bool Get_FinishRefineItem()
    {
        return finishSendRefineItem;
    }
   
    public void Set_FinishCraftItem(bool newFinishSendCraftItem)
    {
        finishSendCraftItem = newFinishSendCraftItem;
    }

    public bool Get_FinishCraftItem()
    {
        return finishSendCraftItem;
    }

    /// <summary>
    /// The type is stored as given, and onCraftItemRs runs a cut scene for this path only when it
    /// is alchemy or fusion; no tool is used, so 0 is sent as the tool id.
    /// </summary>
    public void sendAlchemyItem(string craftId, Alchemy_Controller craft, string type)
    {
        Loading(1);
        finishSendCraftItem = false;
        this.craftType = type;
        this.alchemy_controller = craft;
        cih.sendCraftItem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), long.Parse(craftId), 0);
    }

    public void sendCraftItem(string craftId, string craftToolId, Craft_Controller craft)
    {
        Loading(1);
        finishSendCraftItem = false;
        this.craftType = "craft";
        this.craft_controller = craft;
        // A null or empty tool id is sent as 0, the same value the alchemy path uses; any other
        // text must parse as an int.
        int craftTool = 0;
        if (craftToolId != null && craftToolId != string.Empty)
        {
            craftTool = int.Parse(craftToolId);
        }
        cih.sendCraftItem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), long.Parse(craftId), craftTool);
    }
    
    public void sendRefineItem(string craftId, string craftToolId, string itemSlotId, Craft_Controller craft)
    {
        Loading(1);
        finishSendRefineItem = false;
        this.craft_controller = craft;
        int craftTool = 0;
        if (craftToolId != null && craftToolId != string.Empty)
        {
            craftTool = int.Parse(craftToolId);
        }
        Debug.Log("Refine");
        // The item slot id is parsed as a long, like the craft id.
        cih.sendRefineItem(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), long.Parse(craftId), craftTool, long.Parse(itemSlotId));
    }
    
    private void onCraftItemRs(bool result, string description, bool craftSuccess, int currentGold, int currentGem, List<Inventory> changedInventoryList)
    {
        if (result) {
            finishSendCraftItem = true;
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new System.Collections.ArrayList(changedInventoryList));
            character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
            UserDataManager manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            manager.editGemAmount(currentGem);

            // Which cut scene runs depends on the type stored by the most recent craft or alchemy
            // send.
            if (this.craftType == "craft")
            {
                // A craft counts as a success only if the server also sent an empty description,
                // so any other description plays the fail scene even when craftSuccess is true.
                if (description == string.Empty && craftSuccess){
                    StartCoroutine(craft_controller.Crafting_Cut_Scene(true)); // Start Crafting Cut Scene : Success
                }
                else{
                    StartCoroutine(craft_controller.Crafting_Cut_Scene(false)); // Start Crafting Cut Scene : fail NoneItem
                }
            }
            else if (this.craftType == "alchemy"){
                StartCoroutine(alchemy_controller.Alchemy_Cut_Scene(craftSuccess)); // Start Alchemy Cut Scene : Success or fail
            }
            else if (this.craftType == "fusion"){
                StartCoroutine(alchemy_controller.Fusion_Cut_Scene(craftSuccess)); // Start Fusion Cut Scene : Success or fail
            }
        }else{
            
            // On failure, the busy flag on the controller that sent the request is cleared instead
            // of playing a scene.
            if (this.craftType == "craft")
            {
                craft_controller.SetIsCrafting(false);
            }
            else if (this.craftType == "alchemy" | this.craftType == "fusion")
            {
                alchemy_controller.SetIsAlchemy(false);
            }

            // The popup panel is looked up again on each failure rather than cached.
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);

            addLog("CraftItemRs fail:"+description);
        }
		// The loading screen is hidden after either outcome.
		Loading (0);
    }

    private void onRefineItemRs(bool result, string description, bool refineSuccess, int currentGold, int currentGem, List<Inventory> changedInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
    {
        if (result)
        {
            finishSendRefineItem = true;
            // A refine reply changes base stats and status effects as well as inventory, gold and
            // gems, and each list is copied into an ArrayList for the CharacterManager edit
            // methods.
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new System.Collections.ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new System.Collections.ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new System.Collections.ArrayList(changedInventoryList));
            character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
            UserDataManager manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            manager.editGemAmount(currentGem);          
            // refineSuccess alone decides the scene here, unlike crafting where the description is
            // also checked, and the crafting controller's cut scene is reused.
            StartCoroutine(craft_controller.Crafting_Cut_Scene(refineSuccess));
        }
        else
        {
            craft_controller.SetIsCrafting(false);

            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);

            addLog("CraftItemRs fail:" + description);
        }
		Loading (0);
    }

    private void onRefineItemBc(string characterName, int itemId)
    {
        addLog("onRefineItemBc : characterName=" + characterName + ",itemId=" + itemId);

        // The broadcast item id is looked up through ItemManager as a string, and an item that is
        // not found produces no announcement.
        Item item = item_manager.Find_Item(itemId.ToString());
        string itemName = string.Empty;
        string itemLv = string.Empty;

        if (item != null)
        {
            itemName = item._name;
            itemLv = item._lv;

            // The line is the character name, the localized refine label, the item's localized
            // name and level inside a color tag that [-] closes, and the localized success label.
            string showItem = characterName + " " + Localization.Get("label_refine_s") + " [FFFF00]"+GameWordingUtility.Get_ItemLocalize(itemName, itemLv) + "[-] " + Localization.Get("label_success_s");            
            gameNotiManager.AddAnnounceToList(showItem);
        }
    }

    private void addLog(string log)
    {
        Debug.Log(log);
    }
}
