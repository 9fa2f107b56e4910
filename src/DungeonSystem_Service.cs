/*
 * Connects the dungeon screens to the game server: each send method reads the selected character's
 * id from character_manager, remembers the UI object or context its reply will need, and sends one
 * request through the dungeon handler. initialize registers one callback per response type on the
 * dungeon listener. Each callback applies the server's result to the character and user managers,
 * updates scene objects found by name, and hides the loading overlay. Completion flags are cleared
 * before a request, set by its callback and read through the getters. initialize must run before
 * any send, and SetPlayerInDungeon must run before walk or item replies arrive.
 */
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.dungeonSystem;
using com.pelroFen.chaosSphere.common.networkObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NetworkDungeon = com.pelroFen.chaosSphere.common.networkObject.Dungeon;

public class DungeonSystem_Service : MonoBehaviour {

	// I/O from/to Server
	public DungeonSystemHandler dsh;
	/// <summary>
	/// Dispatches server responses to the callbacks registered in initialize; it is not used after
	/// registration.
	/// </summary>
	private DungeonSystemListener dsl;
	private NetworkManager nwMgr;
	public UserDataManager user_manager;
	public CharacterManager character_manager;
	public DungeonManager dungeon_manager;
    /// <summary>
    /// The objects from here to Popup_Setting are stored by a send method so that the matching
    /// callback can report to the same object; a later request of the same kind overwrites it.
    /// </summary>
    private Enter_Dungeon enterDungeon;
    private Player_Moving player;
    private Clock_Random walkButton;
    private Cross_Road_Control crossroadController;
    private Wing_boots_button bootsButton;
    private Select_Dungeon currentUnlockDungeon;
    private PopupPanel_Setting Popup_Setting;
    /// <summary>
    /// Null until onGetDungeonList or ResetCurrentDungeon assigns it; FindUnlockStageList appends
    /// to it, and CheckHardMode searches it.
    /// </summary>
    private List<NetworkDungeon> currentDungeonList;
    /// <summary>
    /// Latest walk outcome from a random, forced or chosen walk; public so the scene can read it
    /// once isMove turns true.
    /// </summary>
    public WalkResultData currentWalkResultData;
    public int currentRandomStep;
    /// <summary>
    /// Name of the scene that onReceiveLeaveStage loads after the server accepts the leave.
    /// </summary>
    private string leaveStageName;
    /// <summary>
    /// Set only by sendStartPlayMiniGame and read by both minigame callbacks, so the end reply is
    /// routed by the type given at start, not by the type passed to sendEndPlayMiniGame.
    /// </summary>
    private string currentMinigameType;
	/// <summary>
	/// Cleared by sendEnterStage; set only on a successful stage or guild boss entry.
	/// </summary>
	private bool isEnterStage;
    /// <summary>
    /// Cleared by sendRandomWalkStep and set only on a successful random walk reply; forced and
    /// chosen walks do not touch it.
    /// </summary>
    private bool isMove;
    private bool isFinishUseItem;
    /// <summary>
    /// Set by onGetDungeonList whether or not the request succeeded, so true means the reply
    /// arrived, not that the list is valid.
    /// </summary>
    private bool isFinishGetDungeonList;
    /// <summary>
    /// Dungeon id from sendUnlockDailyDungeon, read again by onUnlockDailyDungeonRs to add that
    /// dungeon locally.
    /// </summary>
    private int currentUnlockDailyDungeon;

    #region request
    // Use this for initialization
    void Start () {
		// Registration happens in Start, so callbacks are bound once the component starts;
		// initialize is public and can also be called directly.
		initialize ();
    }
	
	public void initialize(){
		// The casts expect the network manager to return exactly these handler and listener types
		// for the given enum values; any other type throws InvalidCastException.
		nwMgr = NetworkManager.getSingleton ();
		dsh = (DungeonSystemHandler) nwMgr.getSystemHandler (SystemHandlerType.DUNGEON_SYSTEM_HANDLER);
		dsl = (DungeonSystemListener)nwMgr.getSystemListener (SystemListenerType.DUNGEON_SYSTEM_LISTENER);
        // Each response type is bound to one callback in the Call Back region; the listener
        // invokes them when the matching reply arrives.
        dsl.setOnGetDungeonListRs(new DungeonSystemListener.OnGetDungeonListRs(onGetDungeonList));
        dsl.setOnEnterStageRs(new DungeonSystemListener.OnEnterStageRs(onEnterStage));
        dsl.setOnRandomWalkStepRs(new DungeonSystemListener.OnRandomWalkStepRs(onReceiveRandomWalkStepRs));
        dsl.setOnForceEalkStepRs(new DungeonSystemListener.OnForceWalkStepRs(onReceiveForceWalkStepRs));
        dsl.setOnChooseWalkDirectionRs(new DungeonSystemListener.OnChooseWalkDirectionRs(onReceiveChooseWalkStep));
        dsl.setOnUseItemRs(new DungeonSystemListener.OnUseItemRs(onReceiveUseItemRs));
        dsl.setOnStartPlayMiniGameRs(new DungeonSystemListener.OnStartPlayMiniGameRs (onReceiveStartPlayMiniGame));
        dsl.setOnEndPlayMiniGameRs(new DungeonSystemListener.OnEndPlayMiniGameRs(onReceiveEndPlayMiniGame));
        dsl.setOnLeaveStageRs(new DungeonSystemListener.OnLeaveStageRs(onReceiveLeaveStage));
        dsl.setOnResetEnterDailyDungeonQuotaRs(new DungeonSystemListener.OnResetEnterDailyDungeonQuotaRs(onResetEnterDailyDungeonQuota));
        dsl.setOnEnterGuildBossRs(new DungeonSystemListener.OnEnterGuildBossRs(onEnterGuildBoss));
        dsl.setOnUnlockDailyDungeonRs(new DungeonSystemListener.OnUnlockDailyDungeonRs(onUnlockDailyDungeonRs));
    }

    private void Loading(int value) {
        // 1 shows the overlay and any other value hides it, e.g. Loading(1) calls
        // CallLoading(true, true) and Loading(0) calls CallLoading(false, true).
        GameSceneUtility.CallLoading(value == 1 ? true : false, true);
    }

    #endregion

    #region Methods
    /// <summary>
    /// Marks the player as hit by a good or bad shrine. Only the first changed effect is examined:
    /// its id is looked up in the StatusEffectManager under Game_System_Manager, and it counts as
    /// bad when its type is "silence" or its _atr_value is negative, e.g. "-5" gives bad and "3"
    /// gives good. A null or empty list changes nothing. The result and the effect id are stored on
    /// player, so SetPlayerInDungeon must have been called.
    /// </summary>
    private void Active_ShrineEvent(ArrayList changedStatusEffectList) {
        if (changedStatusEffectList != null && changedStatusEffectList.Count > 0) {
            ActiveStatusEffect tmpChangeStatusEffect = (ActiveStatusEffect)changedStatusEffectList[0];
            bool isBadShrine = false;

            // The manager's list is keyed by string ids, so the numeric id is converted before the
            // search.
            string tmpId = tmpChangeStatusEffect.getStatusEffectId().ToString();
            StatusEffectManager status_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<StatusEffectManager>(); // root game manager

            StatusEffect tmpStatusEffect = status_manager._list.Find(x => x._id == tmpId.ToString());
            if (tmpStatusEffect._type == "silence") {
                isBadShrine = true;
            }else {
                // For non-silence effects, _atr_value must be integer text for int.Parse to
                // succeed.
                if (int.Parse(tmpStatusEffect._atr_value) < 0)
                    isBadShrine = true;
            }

            player.isGetBadStatusEffect = isBadShrine;
            player.shrineStatusEffectId = tmpChangeStatusEffect.getStatusEffectId();
        }
    }
    #endregion

    #region setterGetter
    /// <summary>
    /// The getters let scene scripts poll for a reply instead of receiving a callback.
    /// </summary>
    public bool Get_FinishGetDungeonList()
    {
        return isFinishGetDungeonList;
    }

    public bool Get_FinishUseItem()
	{
		return isFinishUseItem;
	}
    public bool Get_Moving()
    {
        return isMove;
    }
    public bool Get_EnterStage()
    {
        return isEnterStage;
    }

    public List<NetworkDungeon> GetCurrentDungeon()
    {
        return currentDungeonList;
    }

    /// <summary>
    /// Gives an empty list, so CheckHardMode and AddCurrentDungeon can run before any server list
    /// has arrived.
    /// </summary>
    public void ResetCurrentDungeon()
    {
        currentDungeonList = new List<NetworkDungeon>();
    }

    /// <summary>
    /// Appends without checking for an existing entry with the same dungeon id.
    /// </summary>
    private void AddCurrentDungeon(NetworkDungeon newDungeon)
    {
        currentDungeonList.Add(newDungeon);
    }

    /// <summary>
    /// Walk, item and shrine handling call into this player, so it must be set before those replies
    /// arrive.
    /// </summary>
    public void SetPlayerInDungeon(Player_Moving newPlayer)
    {
        player = newPlayer;
    }

    #endregion

    #region send api
    /// <summary>
    /// Every send resolves the character id the same way: it takes the selected entry of
    /// _playerList and parses its _id, which must be integer text. The overlay is shown here and
    /// hidden by onGetDungeonList.
    /// </summary>
    public void sendGetdungeonList ()
	{
        Loading(1);
        isFinishGetDungeonList = false;

        dsh.sendGetDungeonList (Int32.Parse (character_manager._playerList[character_manager.characterIndex]._id));
	}

    public void sendEnterStage(int stageGroupId, Enter_Dungeon newEnterDungeon)
    {
        Loading(1);
        isEnterStage = false;
        // onEnterStage calls Enter_Stage on this object on success; passing null enters the stage
        // without handing it on.
        enterDungeon = newEnterDungeon;
        dsh.sendEnterStage(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), stageGroupId);
    }

    /// <summary>
    /// No overlay is shown here; the clock receives the rolled step in onReceiveRandomWalkStepRs.
    /// </summary>
    public void sendRandomWalkStep(Clock_Random clock)
    {
        isMove = false;
        walkButton = clock;
        dsh.sendRandomWalkStep(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id));
    }

    /// <summary>
    /// Neither shows the overlay nor sets a flag; the reply updates inventory and tells moveButton
    /// the result.
    /// </summary>
    public void sendForceWalkStep(int moveTokenId, Wing_boots_button moveButton)
    {
        bootsButton = moveButton;
        dsh.sendForceWalkStep(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), moveTokenId);
    }

    public void sendChooseDirection(string direction, Cross_Road_Control controller)
    {
        // onReceiveChooseWalkStep starts this controller's move coroutine when the server accepts
        // the direction.
        crossroadController = controller;
        dsh.sendChooseWalkDirection(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), direction);
    }

    public void sendStartPlayMiniGame(string minigameType)
    {
        Loading(1);
        // Stored so that both the start and end replies can pick the minigame object to drive.
        currentMinigameType = minigameType;
        dsh.sendStartPlayMiniGame(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), minigameType);
    }

    public void sendEndPlayMiniGame(string minigameType, bool[] isRockBreakList)
    {
        Loading(1);
        // isRockBreakList is forwarded unchanged; the server's reply decides which items are
        // received.
        dsh.sendEndPlayMiniGame(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), minigameType, isRockBreakList);
    }

    public void sendUseItem(int invId)
    {
        Loading(1);
        // Cleared here and set by onReceiveUseItemRs whether the use succeeded or failed.
        isFinishUseItem = false;
        dsh.sendUseItem(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), invId);
    }

    public void sendLeaveStage(string stageName)
    {
        Loading(1);
        // Stored so the reply knows which scene to load.
        leaveStageName = stageName;
        dsh.sendLeaveStage(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id));
    }

    public void sendResetEnterDailyDungeonQuota()
    {
        Loading(1);
        dsh.sendResetEnterDailyDungeonQuota(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id));
    }

    public void sendEnterGuildBossStage()
    {
        Loading(1);
        // The stage group id is fixed; Enter_Stage builds the guild boss stage ids from the same
        // digits.
        dsh.sendEnterGuildBossStage(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), 211010);
    }

    public void sendUnlockDailyDungeon(int dungeonId, Select_Dungeon unlockDungeon)
    {
        Loading(1);
        // Both values are kept because onUnlockDailyDungeonRs needs the id to add the dungeon
        // locally and the button to report the result.
        currentUnlockDailyDungeon = dungeonId;
        currentUnlockDungeon = unlockDungeon;

        dsh.sendUnlockDailyDungeon(Int32.Parse(character_manager._playerList[character_manager.characterIndex]._id), currentUnlockDailyDungeon);
    }

    #endregion

    #region check hard mode
    /// <summary>
    /// Each dungeon's hard mode is opened by clearing the final boss stage of another dungeon, e.g.
    /// 101 looks for stage 104130 in dungeon 104's stage groups. Any other input leaves both ids at
    /// 0 and yields false. currentDungeonList must not be null.
    /// </summary>
    public bool CheckHardMode(int currentDungeon)
    {
        bool isHardModeOpened = false;
        int checkStageId = 0;
        int checkDungeonId = 0;
        // Check hardmode dungeon is opened or not
        if (currentDungeon == 101) {
            checkDungeonId = 104;
            checkStageId = 104130; // The boss final stage of Wind dungeon hard mode
        } else if (currentDungeon == 102) {
            checkDungeonId = 101;
            checkStageId = 101091; // The boss final stage of Forest dungeon hard mode
        } else if (currentDungeon == 103) {
            checkDungeonId = 102;
            checkStageId = 102131; // The boss final stage of Fire dungeon hard mode
        } else if (currentDungeon == 104) {
            checkDungeonId = 103;
            checkStageId = 103131; // The boss final stage of Dark dungeon hard mode
        }
        NetworkDungeon dungeon = currentDungeonList.Find(x => x.getDungeonId() == checkDungeonId);
        if (dungeon != null) {
            // The stage group entries must be boxed ints for Cast<int> to succeed.
            List<int> stageList = dungeon.getStageGroupList().Cast<int>().ToList();
            // List.Find returns 0 when nothing matches, so a nonzero boss stage id is found only
            // if the list contains it, e.g. dungeon 101 holding 101091 makes CheckHardMode(102)
            // true.
            if (stageList.Find(x => x == checkStageId) == 0) {
                isHardModeOpened = false;
            } else {
                isHardModeOpened = true;
            }
        } else {
            isHardModeOpened = false;
        }
        
        return isHardModeOpened;
    }
    #endregion

    #region Call Back
    /// <summary>
    /// On success the list is replaced and the current scene decides the follow-up: in Battle the
    /// continue button refreshes its elite mode result, and in the map, stage select and daily
    /// dungeon scenes the dungeon layout is rebuilt. On failure no popup is shown, but the flag is
    /// still set and the overlay hidden.
    /// </summary>
    void onGetDungeonList(bool result, String description, List<NetworkDungeon> dungeonList)
    {
        if (result)
        {
            currentDungeonList = dungeonList;
            if (GameSceneUtility.GetCurrentSceneName() == "Battle") // already in the Dungeon
                {
                Select_Dungeon continue_button = GameObject.Find("Completed_Chapter04(Clone)/Continue_Button").GetComponent<Select_Dungeon>();
                continue_button.InitEliteModeResult();
            }
            else if (GameSceneUtility.GetCurrentSceneName() == "Map" || GameSceneUtility.GetCurrentSceneName() == "Select_Stage" || GameSceneUtility.GetCurrentSceneName() == "Daily_Dungeon") {
                Setup_Dungeon setDungeon = GameObject.Find("Setup_Dungeon").GetComponent<Setup_Dungeon>();
                // The coroutine runs on this component, so its lifetime is tied to this object
                // rather than to Setup_Dungeon.
                StartCoroutine(setDungeon.CreateDungeon());
            }
		}
        isFinishGetDungeonList = true;
        Loading(0);
    }

    /// <summary>
    /// On success, energy, daily quota, inventory, base stats and buffs are updated before the
    /// stage is entered, so Enter_Stage sees the new values. On failure, "notEnoughEnergy" opens
    /// the energy tab popup at the path used by the current scene, and every other description, or
    /// an unlisted scene, shows the generic message popup.
    /// </summary>
    void onEnterStage(bool result, String description, int stageId, int currentEnergy, String lastUpdateEnergy, List<Inventory> newInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int enterDailyDungeonQuota)
    {
        
		if (result) 
        {
			isEnterStage = true;
			character_manager.editPlayerCharacterEnergy(currentEnergy, lastUpdateEnergy);
			character_manager.editPlayerCharacterDailyEnergy(enterDailyDungeonQuota);
			// The character manager takes ArrayList, so each typed list is copied into one.
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList (new ArrayList(newInventoryList));
			character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(changedBaseStatusList));
			character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
            if (enterDungeon!= null)
            {
                // The stage id reaches the Enter_Dungeon object as a string, e.g. 101091 becomes
                // "101091".
                enterDungeon.Enter_Stage(stageId.ToString());
            }
        }
		else 
        {
            if(description == "notEnoughEnergy")
            {
                // Each scene places the energy tab under a different hierarchy path, so the path
                // is chosen by scene name.
                if (GameSceneUtility.GetCurrentSceneName() == "Select_Stage" || GameSceneUtility.GetCurrentSceneName() == "Daily_Dungeon") // already in the Dungeon
                {
                    ShowMoneyAndDiamond energyNoti = GameObject.Find("UI Root (2D)/Camera/Anchor/UI_Panel(Left side)/Energy_Tab").GetComponent<ShowMoneyAndDiamond>();
                    energyNoti.ShowPopUp();
                }
                else if (GameSceneUtility.GetCurrentSceneName() == "Battle")
                {
                    ShowMoneyAndDiamond energyNoti = GameObject.Find("UI/Camera/Anchor/Stage_Info_Panel/Energy_Tab").GetComponent<ShowMoneyAndDiamond>();
                    energyNoti.ShowPopUp();
                }
                else if (GameSceneUtility.GetCurrentSceneName() == "Class_select")
                {
                    ShowMoneyAndDiamond energyNoti = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Left_Anchor/Top_Panel/Energy_Tab").GetComponent<ShowMoneyAndDiamond>();
                    energyNoti.ShowPopUp();
                }
                else
                {
                    Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                    // The popup text comes from mapping the server's description through
                    // Notification_Popup_Message.
                    Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
                    Popup_Setting.PlayTweenScale(true);
                }
            }
            else
            {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
                Popup_Setting.PlayTweenScale(true);
            }
		}
        Loading(0);
    }
    /// <summary>
    /// On success the step and result are stored and isMove is set. Stats, buffs, collected items
    /// and stage currency are then applied, shrine effects are evaluated, and only after that are
    /// the player and clock told, with the clock given the rolled step. A failure shows the message
    /// popup and leaves isMove false.
    /// </summary>
    void onReceiveRandomWalkStepRs(bool result, String description, int randomStep, WalkResultData walkResultData)
    {
        if (result) {
            isMove = true;
            currentRandomStep = randomStep;
            currentWalkResultData = walkResultData;
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(walkResultData.getChangedBaseStatusList()));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(walkResultData.getChangedStatusEffectList()), character_manager.GetCurrentPlayerCharacter(), false);
			character_manager.editPlayerCharacterCollectedItemWithItemList(walkResultData.getReceivedItemList(), false);
			character_manager.editPlayerCharacterCollectedCurrencyInStage(walkResultData.getGold(), walkResultData.getGem());
            // The shrine check runs only when the landed block's event is "shrine"; other events
            // only apply the changed data.
            if (walkResultData.getBlockEvent() == "shrine") {
                Active_ShrineEvent(walkResultData.getChangedStatusEffectList());
            }
            player.CheckBuffDataInDungeon();
            walkButton.Start_FixClock(currentRandomStep);
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// Same steps as a random walk, plus reducing the used move item to remainingItem. The boots
    /// button is notified instead of the clock. The overlay is not touched here because
    /// sendForceWalkStep never shows it.
    /// </summary>
    void onReceiveForceWalkStepRs(bool result, String description, int itemId, int remainingItem, WalkResultData walkResultData)
    {
        if (result) {
            currentWalkResultData = walkResultData;
            // The inventory is looked up by item id text, so the int is converted with + "".
            character_manager.editPlayerCharacterInventoryWithUseItemId(itemId + "", remainingItem);
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(walkResultData.getChangedBaseStatusList()));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(walkResultData.getChangedStatusEffectList()), character_manager.GetCurrentPlayerCharacter(), false);
			character_manager.editPlayerCharacterCollectedItemWithItemList(walkResultData.getReceivedItemList (), false);
			character_manager.editPlayerCharacterCollectedCurrencyInStage(walkResultData.getGold(), walkResultData.getGem());
            if (walkResultData.getBlockEvent() == "shrine") {
                Active_ShrineEvent(walkResultData.getChangedStatusEffectList());
            }
            player.CheckBuffDataInDungeon();
            bootsButton.UseBootResult();
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
    }

    /// <summary>
    /// Applies the walk result like a random walk but does not recheck the player's buffs; on
    /// success the crossroad controller's move coroutine starts on this component.
    /// </summary>
    void onReceiveChooseWalkStep(bool result, String description, WalkResultData walkResultData)
    {
        if (result) {
            currentWalkResultData = walkResultData;
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(walkResultData.getChangedBaseStatusList()));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(walkResultData.getChangedStatusEffectList()), character_manager.GetCurrentPlayerCharacter(), false);
			character_manager.editPlayerCharacterCollectedItemWithItemList(walkResultData.getReceivedItemList (), false);
			character_manager.editPlayerCharacterCollectedCurrencyInStage(walkResultData.getGold(), walkResultData.getGem());
            if (walkResultData.getBlockEvent() == "shrine") {
                Active_ShrineEvent(walkResultData.getChangedStatusEffectList());
            }
            StartCoroutine(crossroadController.SetPlayerMove());
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// On success the single returned inventory entry, stats and buffs are updated, then the
    /// player's item result coroutine starts and buffs are rechecked. StartCoroutine runs the
    /// coroutine up to its first yield before returning, so that part runs before
    /// CheckBuffDataInDungeon.
    /// </summary>
    void onReceiveUseItemRs(bool result, String description,  Inventory inventory, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
    {
        if (result) {
            // The one changed inventory entry is wrapped in a list so it can share the list-based
            // update.
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList (new ArrayList(){inventory});
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
            StartCoroutine(player.UseItemResult());

            player.CheckBuffDataInDungeon();
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        isFinishUseItem = true;
        Loading(0);
    }

    /// <summary>
    /// Chooses the minigame object by currentMinigameType rather than by the miniGame argument; a
    /// type other than mining or fishing only hides the overlay.
    /// </summary>
    void onReceiveStartPlayMiniGame(bool result, string description, string miniGame, List<ItemAmount> receivedItemList)
    {
        if (result) {
            if(currentMinigameType == "mining_game") {
                Minigame_Mining mining = GameObject.Find("MiniGame_Mining").GetComponent<Minigame_Mining>();
                StartCoroutine(mining.PreStartGame());
            }else if (currentMinigameType == "fishing_game") {
                Minigame_Fishing fishing = GameObject.Find("MiniGame_Fishing").GetComponent<Minigame_Fishing>();
                StartCoroutine(fishing.PreStartGame());
            }
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// On success the received items are added to the stage's collected items first, then shown by
    /// the matching minigame. Mining sets its sprites directly, while fishing does so in a
    /// coroutine.
    /// </summary>
    void onReceiveEndPlayMiniGame(bool result, string description, string miniGame, List<ItemAmount> receivedItemList)
    {
        if (result) {
            character_manager.editPlayerCharacterCollectedItemWithItemList(new ArrayList(receivedItemList), false);
            if(currentMinigameType == "mining_game") {
                Minigame_Mining mining = GameObject.Find("MiniGame_Mining").GetComponent<Minigame_Mining>();
                mining.SetSpriteAndAtlas(new ArrayList(receivedItemList));
            }else if (currentMinigameType == "fishing_game") {
                Minigame_Fishing fishing = GameObject.Find("MiniGame_Fishing").GetComponent<Minigame_Fishing>();
                StartCoroutine(fishing.SetSpriteAndAtlas(new ArrayList(receivedItemList)));
            }
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// On success the stat and buff changes are applied, the chat UI tagged "Chat" is returned to
    /// its parent if one exists, and the scene named in sendLeaveStage is loaded. LoadResourceType
    /// is written before the load starts, so the loading step can read it.
    /// </summary>
    void onReceiveLeaveStage(bool result, string description, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
    {
        if (result) {
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);

            GameObject chat = GameObject.FindWithTag("Chat");
            if (chat != null)
            {
                ChatUIController chatUIController = chat.GetComponent<ChatUIController>();
                chatUIController.ReturnChatToParent();
            }

            PlayerPrefs.SetString ("LoadResourceType", "clearCharacterBattleEffect");
            GameSceneUtility.LoadSceneWithLoading (leaveStageName);
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// Updates gems and the daily entry quota, then refreshes the diamond and energy tabs if they
    /// exist in the current scene.
    /// </summary>
    void onResetEnterDailyDungeonQuota(bool result, string description, int currentGem, int enterDailyDungeonQuota)
	{
        if (result)
        {
            user_manager.editGemAmount(currentGem);
            character_manager.editPlayerCharacterDailyEnergy(enterDailyDungeonQuota);

            GameObject diamond = GameObject.Find("Diamond_Tab");
            if(diamond != null) {
                diamond.GetComponent<ShowMoneyAndDiamond>().SetValue();
            }
            
			GameObject energy = GameObject.Find("Energy_Tab");
            if(energy != null) {
                energy.GetComponent<ShowMoneyAndDiamond>().SetValue();
            }
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
	}

    /// <summary>
    /// Works like onEnterStage without the energy and quota updates, and enters through the private
    /// Enter_Stage instead of an Enter_Dungeon object.
    /// </summary>
    void onEnterGuildBoss(bool result, String description, int stageId, List<Inventory> newInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int remainingEnterBossGuildAmount)
    {
        if (result) {
            isEnterStage = true;
            character_manager.editPlayerCharacterInventoryWithChangedInventoryList (new ArrayList(newInventoryList));
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList (new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList (new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
            Enter_Stage();
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    /// <summary>
    /// On success the gem total is updated, the unlocked dungeon is added to currentDungeonList
    /// from local data, and the stored Select_Dungeon is told. The diamond tab is refreshed only in
    /// the Daily_Dungeon scene.
    /// </summary>
    void onUnlockDailyDungeonRs(bool result, string description, int currentGem)
    {
        if (result) {
            user_manager.editGemAmount(currentGem);
            FindUnlockStageList (currentUnlockDailyDungeon);
            currentUnlockDungeon.UnlockDungeonWithDiamondsResult ();

            if (GameSceneUtility.GetCurrentSceneName() == "Daily_Dungeon") // already in the Dungeon
            {
                ShowMoneyAndDiamond diaNoti = GameObject.Find("UI Root (2D)/Camera/Anchor/UI_Panel(Left side)/Diamond_Tab").GetComponent<ShowMoneyAndDiamond>();
                diaNoti.SetValue();
            }
        } else {
            Popup_Setting = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty,  Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }
    #endregion

    #region Common
    /// <summary>
    /// Prepares and loads the guild boss stage. The chosen dungeon and stage are written to
    /// PlayerPrefs and to the current character, pre-battle data is set up, and collected items are
    /// cleared. The start tile and facing are set, menu music is destroyed, the entry is reported
    /// to analytics, and the Dungeon scene is loaded.
    /// </summary>
    private void Enter_Stage ()
	{
        Game_Time_Manager timeManager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();
        bool isDayTime = timeManager.IsDayTime();
        string dungeonId = "211";
        // The last digit follows the time of day, e.g. daytime gives "2110100" and night gives
        // "2110101".
        string stageId = "211010" + (isDayTime ? "0" : "1");

        PlayerPrefs.SetString ("CurrentDungeon", dungeonId);
        PlayerPrefs.SetString ("CurrentStage", stageId);
        
		character_manager.GetCurrentPlayerCharacter()._currentDungeon = dungeonId;
		character_manager.GetCurrentPlayerCharacter()._currentStage = stageId;
		// The sub stage appends "01", e.g. "2110100" becomes "211010001".
		character_manager.GetCurrentPlayerCharacter()._currentSubStage = stageId + "01";
        character_manager.GetCurrentPlayerCharacter()._currentPlayMode = "guildboss";
        character_manager.GetCurrentPlayerCharacter()._currentBattleType = string.Empty;

        character_manager.editPlayerCharacterBasicDataBeforeBattle(); 
		character_manager.ClearPlayerCharacterCollectedInStage();

        PlayerPrefs.SetString ("LoadResourceType", "loadCharacterBattleEffect");
		// A missing GAME_MODE key reads back as an empty string, so an unset mode clears buffs the
		// same way as "CLIENT".
		if (PlayerPrefs.GetString ("GAME_MODE") == "CLIENT" || PlayerPrefs.GetString ("GAME_MODE") == string.Empty) {
			character_manager.ClearBuffFromCurrentCharacter(true); 
		}

		//initial position when go to battle
		PlayerPrefs.SetString ("Current_Floor","Walkway(0,0)");
		PlayerPrefs.SetString ("Current_Direction","BR");

        GameObject.Destroy(GameObject.Find("MenuMusic"));
        GameObject.Destroy(GameObject.Find("MenuMusic(Clone)"));

        Game_Analytic_Manager analytic = GameObject.Find("Game_Analytics_Manager").GetComponent<Game_Analytic_Manager>();
        analytic.StageEvent("guildboss", Game_Analytic_Manager.Dungeon_Action.Enter, "1");
        GameSceneUtility.LoadSceneWithLoading ("Dungeon");
	}

    /// <summary>
    /// Adds a dungeon to currentDungeonList from local definitions. The dungeon is looked up by id
    /// text in dungeon_manager, each stage's _groupId is parsed as an int, and the ids are wrapped
    /// in a new network dungeon. An unknown id adds nothing, and a repeated call appends a
    /// duplicate entry.
    /// </summary>
    public void FindUnlockStageList(int newDungeonId)
    {
        string dungeonId = newDungeonId + "";
        // Dungeon here is the unaliased Dungeon type held by dungeon_manager, not the
        // NetworkDungeon alias used for server data.
        Dungeon dungeon = dungeon_manager._list.Find(x => x._id == dungeonId);
        if (dungeon)
        {
            ArrayList stageGroupList = new ArrayList();
            foreach (Stage stage in dungeon._stage_list)
            {
                stageGroupList.Add(Int32.Parse(stage._groupId));
            }
            NetworkDungeon daily = new NetworkDungeon(newDungeonId, stageGroupList);
            AddCurrentDungeon(daily);
        }
    }

    #endregion
}
