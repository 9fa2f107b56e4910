/*
 * Connects the event, tournament and PvP screens to the server through handlers and listeners
 * taken from the NetworkManager singleton. initialize registers a private reply method with each
 * listener. Most public send methods show the loading overlay and send a request; the matching
 * reply method then updates the character or user data managers, drives a registered UI controller
 * and hides the overlay. Some state spans a request and its reply: towerStep and pvpResult are
 * recorded when a battle ends and read when its reply arrives, and the two finish flags let
 * callers poll for the event list and the activity gift. Failed replies are logged, and most also
 * show the shared message popup.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.eventSystem;
using com.pelroFen.chaosSphere.client.messageHandler.tournamentSystem;
using com.pelroFen.chaosSphere.client.messageHandler.pvpSystem;
using com.pelroFen.chaosSphere.client;
using UnityEngine;
using UnityEngine.UI;

public class EventSystem_Service : MonoBehaviour
{
	/// <summary>
	/// Filled in initialize together with the handler and listener fields below; every send method
	/// and every reply depends on them.
	/// </summary>
	NetworkManager nwMgr;
	EventSystemHandler esh;
	EventSystemListener esl;
    TournamentSystemHandler tsh;
    TournamentSystemListener tsl;
    PvpSystemHandler psh;
    PvpSystemListener psl;
    /// <summary>
    /// Public, so they are set from outside this class; nothing here assigns them, and the reply
    /// methods use them without null checks.
    /// </summary>
    public UserDataManager user_manager;
    public CharacterManager character_manager;
    public EventDataManager event_manager;
    PopupPanel_Setting Popup_Setting;

    /// <summary>
    /// Reply methods reach the screens through these. They are set by sendGetEventList and the
    /// SetPvpController and SetTowerController overloads, and must be in place before the matching
    /// reply arrives, since success paths call them without null checks.
    /// </summary>
    Event_Controller event_controller;
    TowerOfChampion_UI_Controller towerUI_controller;
    TowerOfChampion_Controller tower_controller;
    PVP_UI_Controller pvpUI_controller;
    PVP_Result_Controller pvp_controller;

    /// <summary>
    /// Assigned only by a successful event-list reply and null until then, so
    /// GetCurrentEventListByType and GetTournamentEvent need that reply first.
    /// </summary>
    List<GameEvent> currentEventList;

    /// <summary>
    /// Written by sendEndBattleTournament and read by onEndBattleTournamentRs. "endWave" selects
    /// the wave-result path and any other value selects the end-of-tower path.
    /// </summary>
    string towerStep;

    /// <summary>
    /// Character id of the opponent from the last successful PvP start reply; it is 0 before any
    /// such reply.
    /// </summary>
    int currentEnemyId;

    /// <summary>
    /// True only when the last sendEndPvPBattle result was exactly "win", so "Win" gives false; it
    /// is handed to the result flow when the end reply arrives.
    /// </summary>
    bool pvpResult;

    /// <summary>
    /// Polling flags: each send method clears its flag and the reply sets it. finishGetEvent is set
    /// only on success, while finishGetActivityGift is set on success or failure.
    /// </summary>
    bool finishGetEvent;
    bool finishGetActivityGift;

    // Use this for initialization
    void Start()
    {
		// Runs the wiring when the component starts; code that sends earlier must call initialize
		// itself.
		initialize();
	}

	/// <summary>
	/// Casts each handler and listener to its concrete type, which throws InvalidCastException on a
	/// mismatch, then hands each private reply method to its listener. It must run before any send
	/// method below.
	/// </summary>
	public void initialize(){
		nwMgr = NetworkManager.getSingleton();
		esh = (EventSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.EVENT_SYSTEM_HANDLER);
		esl = (EventSystemListener)nwMgr.getSystemListener(SystemListenerType.EVENT_SYSTEM_LISTENER);
        tsh = (TournamentSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.TOURNAMENT_SYSTEM_HANDLER);
		tsl = (TournamentSystemListener)nwMgr.getSystemListener (SystemListenerType.TOURNAMENT_SYSTEM_LISTENER);
        psh = (PvpSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.PVP_SYSTEM_HANDLER);
        psl = (PvpSystemListener)nwMgr.getSystemListener(SystemListenerType.PVP_SYSTEM_LISTENER);

        esl.setOnGetCurrentEventListRs(onGetCurrentEventListRs);
        esl.setOnActivityRewardRs(onGetActivityRewardRs);

        tsl.setOnStartTournamentRs(onStartTournamentBattleRs);
        tsl.setOnEndBattleTournamentRs(onEndBattleTournamentRs);
        tsl.setOnGetMyTournamentRankRs(onGetMyTournamentRankRs);
        tsl.setOnGetTopTournamentRankRs(onGetTopTournamentRankRs);
        tsl.setOnGetUpdateTournamentEnergyRs(onGetUpdateTournamentEnergy);
        tsl.setOnRefillTournamentEnergyRs(receiveRefillTournamentEnergyResult);
        tsl.setOnForceEndTournamentBattleRs(onForceEndTournamentRs);
        tsl.setOnGetTournamentHeroesRs(onGetTournamentHeroesRs);

        psl.setOnGetMyPvPRankRs(onGetMyPvPRankRs);
        psl.setOnGetTopPvPRankRs(onGetTopPvPRankRs);
        psl.setOnGetFriendPvPRankRs(onGetFriendPvPRankRs);
        psl.setOnStartPvPBattleRs(onStartPvPBattleRs);
        psl.setOnEndPvPBattleRs(onEndPvPBattleRs);
        psl.setOnGetUpdatePvPEnergy(receiveUpdatePvPEnergy);
        psl.setOnRefillEnergyRs(receiveRefillPvPEnergyResult);

    }

    /// <summary>
    /// 1 shows the loading overlay and any other value hides it. Each send that passes 1 has a
    /// reply method that passes 0 on at least some path.
    /// </summary>
    public void Loading(int value)
    {
        GameSceneUtility.CallLoading(value == 1, true);
    }

    #region Use Method

	public List<GameEvent> GetAllCurrentEvent(){
		return currentEventList;
	}

	/// <summary>
	/// Keeps only the current events whose id, compared as a string, appears in event_manager with
	/// the given type, in server order. For example, with events 3 and 7 and a catalogue entry
	/// ("7", "tournament"), asking for "tournament" returns only event 7.
	/// </summary>
	public List<GameEvent> GetCurrentEventListByType(string type){
		List<GameEvent> findEventList = new List<GameEvent>();
		foreach (GameEvent findEvent in currentEventList) {
            if (event_manager._list.Find(x => x._id == findEvent.getEventId().ToString() && x._type == type) != null)
            {
                findEventList.Add(findEvent);
            }
		}
		return findEventList;
	}

    public GameEvent GetTournamentEvent()
    {
        // If several tournament events are current, the first in server order wins; if there are
        // none, the result is null.
        List<GameEvent> _tournamentEventList = GetCurrentEventListByType("tournament");

        if(_tournamentEventList != null && _tournamentEventList.Count > 0)
        {
            return _tournamentEventList[0];
        }

        return null;
    }

    public bool Get_FinishGetActivityGift()
    {
        return finishGetActivityGift;
    }

    public bool Get_FinishGetEvent()
    {
        return finishGetEvent;
    }

    public int GetPvpEnemyId()
    {
        return currentEnemyId;
    }

    public int GetCurrentPVPRank()
    {
        int currentRank = 0;
        // TryParse leaves 0 when the text is not a number, so "12" gives 12 while "abc" or an
        // empty rank gives 0.
        if (!String.IsNullOrEmpty(character_manager.GetCurrentPlayerCharacter()._pvpRank))
        {
            Int32.TryParse(character_manager.GetCurrentPlayerCharacter()._pvpRank, out currentRank);
        }
        return currentRank;
    }

    #endregion

    /// <summary>
    /// The overloads differ only in parameter type, so the same name stores either the result
    /// controller or the UI controller.
    /// </summary>
    public void SetPvpController(PVP_Result_Controller newController)
    {
        pvp_controller = newController;
    }

    public void SetPvpController(PVP_UI_Controller newController)
    {
        pvpUI_controller = newController;
    }

    public void SetTowerController(TowerOfChampion_UI_Controller newController)
    {
        towerUI_controller = newController;
    }

    public void SetTowerController(TowerOfChampion_Controller newController)
    {
        tower_controller = newController;
    }

	public void sendGetActivityReward()
    {
        Loading(1);
        // Cleared before sending so a poller waits until onGetActivityRewardRs sets it again.
        finishGetActivityGift = false;
        esh.sendActivityReward();
	}

	public void sendGetEventList(Event_Controller newController)
    {
        Loading(1);
        // The controller is stored before the request goes out because the reply hands the list
        // straight to it.
        finishGetEvent = false;
        event_controller = newController;
        esh.sendGetCurrentEventList ();
    }

	public void sendGetMyTournamentRank ()
	{
        Loading(1);
        // The player id must be a numeric string, because Int32.Parse throws on anything else; the
        // same applies to every send below that passes it.
        tsh.sendGetMyTournamentRank (Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}

	/// <summary>
	/// Unlike the other rank requests, this one shows no overlay; its reply hides the overlay only
	/// on failure.
	/// </summary>
	public void sendGetTopTournamentRank(string job)
	{
        tsh.sendGetTopTournamentRank (job);
	}

    public void sendGetTournamentHeroes()
    {
        Loading(1);
        tsh.sendGetTournamentHeroes();
    }

    public void sendStartTournamentBattle()
	{
        Loading(1);
        tsh.sendStartTournament (Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}

	public void sendEndBattleTournament (int hp ,int mp ,string result ,int score ,int wave, string newTowerStep)
	{
        Loading(1);
        // Saved before sending so onEndBattleTournamentRs can choose between the wave and
        // end-of-tower paths.
        towerStep = newTowerStep;
        tsh.sendEndBattleTournament (Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id), hp, mp, result,score, null, wave) ;
	}

	/// <summary>
	/// Background refresh: no overlay is shown, and the reply only updates energy on success.
	/// </summary>
	public void sendGetUpdateTournamentEnergy()
	{
        tsh.sendGetUpdateTournamentEnergy (Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}

	public void sendRefillTournamentEnergy()
	{
        Loading(1);
        tsh.sendRefillTournamentEnergy (Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}

    public void sendGetMyPvPRank()
    {
        Loading(1);
        psh.sendGetMyPvpRank(Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendGetTopPvPRank()
    {
        Loading(1);
        psh.sendGetTopPvpRank();
    }

    public void sendGetFriendPvPRank()
    {
        Loading(1);
        psh.sendGetFriendPvpRank(Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendStartPvPBattle(string pvpLevel)
    {
        Loading(1);
        psh.sendStartPvPBattle(Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id), pvpLevel);
    }

    public void sendEndPvPBattle(string result)
    {
        Loading(1);
        // Recorded now because the end reply carries only rank and score, not whether the battle
        // was won.
        pvpResult = result == "win";
        psh.sendEndPvPBattle(Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id), result);
    }

    public void sendGetUpdatePvpEnergy()
    {
        // Like the tournament refresh: no overlay, and failures are ignored by
        // receiveUpdatePvPEnergy.
        psh.sendGetUpdatePvpEnergy(Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    public void sendRefillPvPEnergy()
    {
        Loading(1);
        psh.sendRefillPvPEnergy(Int32.Parse(character_manager.GetCurrentPlayerCharacter()._id));
    }

    private void onGetActivityRewardRs(bool result, string description, ISFSArray changedGiftList){
		if (result) {
			if (changedGiftList != null) {
                List<Gift> changedList = new List<Gift>();
				// The foreach variable is typed Gift, so each array element is cast to Gift.
				foreach (Gift newGift in changedGiftList) {
					changedList.Add(newGift);
				}
                user_manager.editUserGiftWithChangedGiftList (changedList);
			}
		} else {
			addLog ("getActivityRewardRs Fail:" + description);
		}
        // Set after both branches so a poller stops waiting even when the reward request failed.
        finishGetActivityGift = true;
        Loading(0);
	}

	private void onGetCurrentEventListRs(bool result, string description, List<GameEvent> eventList)
    {
		if (result) {
            // The list is stored before the flag is raised, so a poller that sees the flag can
            // read it. A failure leaves both the old list and a false flag.
            currentEventList = eventList;
            finishGetEvent = true;
            event_controller.Set_EventList(eventList);
        } else {
			addLog ("getCurrentEventListRs Fail:" + description);
            // The popup panel is looked up by scene path on each failure. Its message comes from
            // Notification_Popup_Message.CheckMessage(description) with an empty title, and the
            // same pattern repeats in the other failure branches.
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
	}

    private void onGetMyTournamentRankRs(bool result, string description, List<CharacterScore> characterScoreList)
    {
        // A successful reply leaves the overlay as it is; only the failure branch hides it.
        if(result){
            towerUI_controller.Set_RankingList(characterScoreList);
        }
        else{
            addLog("getMyTournamentRankRs result: fail ,description=" + description );
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
            Loading(0);
        }
    }

    private void onGetTopTournamentRankRs(bool result, string description, List<CharacterScore> characterScoreList)
    {
        // Shares the ranking list with the my-rank reply, so whichever reply arrives last is what
        // is shown.
        if(result){
            towerUI_controller.Set_RankingList(characterScoreList);
        }
        else{
            addLog("getTopTournamentRankRs result: fail ,description=" + description );
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
            Loading(0);
        }
    }

    private void onGetTournamentHeroesRs(bool result, string description, List<DisplayCharacterScore> displayCharacterScoreList)
    {
        if(result){
            Debug.Log("Heroes");
            // Fills the champion ranking rather than the rank list, and hides the overlay on both
            // paths.
            towerUI_controller.SetChampionRanking(displayCharacterScoreList);
        }else{
            addLog("getTournamentHeroesRs result: fail ,description=" + description );
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

	private void onStartTournamentBattleRs( bool result ,string description ,int currentTournamentEnergy ,string lastUpdateTournamentEnergy ,
										  List<Monster> monsterList )
    {
		if (result) {
            // Energy and the monster group are stored on the character before the tower screen is
            // told to enter.
            character_manager.editPlayerCharacterTowerEnergy(currentTournamentEnergy, lastUpdateTournamentEnergy);
            character_manager.GetCurrentPlayerCharacter()._currentMonsterGroup = monsterList;
            towerUI_controller.EnterTowerResult();
        } else {
			addLog ("StartTournamentBattleRs result: fail ,description= " + description);
			// Lack of energy is handled as a refill prompt instead of an error popup; this is the
			// only branch that checks the controller for null.
			if (description == "notEnoughTournamentEnergy") {
				if(towerUI_controller != null){
                    towerUI_controller.ShowRefilEnergy();
                }
			} else {
                Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
                Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
                Popup_Setting.PlayTweenScale(true);
            }
		}
        Loading(0);
	}

	private void onEndBattleTournamentRs(bool result ,string description ,List<ChangedPair> changedBaseStatusList ,
								  List<ActiveStatusEffect> changedStatusEffectList ,List<Monster> monsterList,List<int> randomStatusEffecrList,int randomStatusEffectId)
    {
		if (result) {
            // The changed lists are copied into ArrayLists because the character manager's edit
            // methods take that type.
            character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
            character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
            character_manager.GetCurrentPlayerCharacter()._currentMonsterGroup = monsterList;
            
            // The character data is updated first, so the tower controller then works from the new
            // status and monsters.
            if (towerStep == "endWave")
            {
                tower_controller.SetRouletteEffect(randomStatusEffecrList, randomStatusEffectId);
                tower_controller.ReCalculatePlayerStatus();
                StartCoroutine(tower_controller.ShowWaveResult());
            }
            else
            {
                tower_controller.EndTowerResult();
            }

        } else {
			addLog ("EndBattleTournamentRs fail, description= " + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
	}

	void receiveRefillTournamentEnergyResult (bool result ,string description ,int currentGem ,int currentTournamentEnergy ,string lastUpdateTournamentEnergy)
	{
        if (result)
        {
            character_manager.editPlayerCharacterTowerEnergy(currentTournamentEnergy, lastUpdateTournamentEnergy);
            // The gem total comes from the reply, and the manager is found under
            // Game_System_Manager rather than through user_manager.
            UserDataManager user_mgr = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            user_mgr.editGemAmount(currentGem);
            // GameObject.Find returns null for a missing or inactive object, so each tab is
            // refreshed only when it is present in the scene.
            if (GameObject.Find("Energy_Tab") != null)
            {
                GameObject.Find("Energy_Tab").GetComponent<ShowMoneyAndDiamond>().SetValue();
            }
            if (GameObject.Find("Diamond_Tab") != null)
            {
                GameObject.Find("Diamond_Tab").GetComponent<ShowMoneyAndDiamond>().SetValue();
            }

        }
        else{
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
			Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
			Popup_Setting.PlayTweenScale(true);
		}
        Loading(0);
	}

	/// <summary>
	/// No overlay is involved, and a failure is dropped silently.
	/// </summary>
	private void onGetUpdateTournamentEnergy (bool result ,string description ,int currentEnergy ,string lastUpdateEnergy)
    {
		if (result) {
            character_manager.editPlayerCharacterTowerEnergy (currentEnergy, lastUpdateEnergy);
		}
	}

	private void onForceEndTournamentRs(bool result ,string description)
    {
		// Only logs; no request in this class sends a force end.
		if (result) {
			addLog ("ForceEndTournamentRs result: success");
		} else {
			addLog("ForceEndTournamentRs result: fail ,description=" + description);
		}
	}

    /// <summary>
    /// The three PvP ranking handlers fill the same list view, so the reply that arrives last is
    /// what is shown. On success the next ranking request keeps the overlay up; the friend-rank
    /// reply hides it, and a failed reply hides it at once.
    /// </summary>
    private void onGetMyPvPRankRs(bool result, string description, List<CharacterScore> characterScoreList)
    {
        if (result)
        {
            pvpUI_controller.Set_RankingList(characterScoreList);
        }
        else
        {
            addLog("getMyPvPRankRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
            Loading(0);
        }
    }

    private void onGetTopPvPRankRs(bool result, string description, List<CharacterScore> characterScoreList)
    {
        if (result)
        {
            pvpUI_controller.Set_RankingList(characterScoreList);
        }
        else
        {
            addLog("getTopPvPRankRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
            Loading(0);
        }
    }

    private void onGetFriendPvPRankRs(bool result, string description, List<CharacterScore> characterScoreList)
    {
        if (result)
        {
            pvpUI_controller.Set_RankingList(characterScoreList);
        }
        else
        {
            addLog("getFriendPvPRankRs result: fail ,description=" + description);
            // "notHaveFriend" is treated as a normal outcome: the reply's list goes to the view
            // and no popup is shown.
            if (description == "notHaveFriend")
            {
                pvpUI_controller.Set_RankingList(characterScoreList);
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

    private void onStartPvPBattleRs(bool result, string description, int pvpEnergy, string lastUpdatePvpEnergy, PvpCharacter pvpCharacter)
    {
        if (result)
        {
            character_manager.editPlayerCharacterPvpEnergy(pvpEnergy, lastUpdatePvpEnergy);
            character_manager.createAndAddPvPEnemyToListWithCharacter(new List<PvpCharacter>() { pvpCharacter });
            // The opponent id is stored before the PvP data edit and the versus coroutine, so
            // GetPvpEnemyId returns it from then on.
            currentEnemyId = pvpCharacter.getCharacterData().getCharacterId();
            character_manager.editPlayerCharacterPvpData(true, currentEnemyId);
            StartCoroutine(pvpUI_controller.VS(currentEnemyId));
            
        }
        else
        {
            addLog("startPvPBattleRs result: fail ,description=" + description);
            // Mirrors the tournament start: missing energy opens the refill prompt, and any other
            // failure shows the popup.
            if(description == "notEnoughPvPEnergy")
            {
                if(pvpUI_controller != null)
                {
                    pvpUI_controller.ShowRefilEnergy();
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

    private void onEndPvPBattleRs(bool result, string description, int pvpRank, int pvpScore)
    {
        if (result)
        {
            // The old score is read before the edit call. For example, old 1200 and new 1230 give
            // getScore 30, while a loss from 1200 to 1185 gives -15. _pvpScore must be numeric or
            // Int32.Parse throws.
            int oldScore = Int32.Parse(character_manager.GetCurrentPlayerCharacter()._pvpScore);
            int getScore = pvpScore - oldScore;
            character_manager.editPlayerCharacterPvpRank(pvpRank, pvpScore);
            StartCoroutine(pvp_controller.Result_Flow(oldScore, getScore, pvpResult, true));

        }
        else
        {
            addLog("endPvpBattleRs result: fail ,description=" + description);
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }

    void receiveUpdatePvPEnergy(bool result, string description, int currentEnergy, string lastUpdateEnergy)
    {
        if (result)
        {
            // Updates energy only; there is no overlay change and no failure handling.
            character_manager.editPlayerCharacterPvpEnergy(currentEnergy, lastUpdateEnergy);
        }
    }

    void receiveRefillPvPEnergyResult(bool result, string description, int currentGem, int currentPvPEnergy, string lastUpdatePvPEnergy)
    {
        if (result)
        {
            // Same flow as the tournament refill, but it stores PvP energy instead.
            character_manager.editPlayerCharacterPvpEnergy(currentPvPEnergy, lastUpdatePvPEnergy);
            UserDataManager user_mgr = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
            user_mgr.editGemAmount(currentGem);
            if (GameObject.Find("Energy_Tab") != null)
            {
                GameObject.Find("Energy_Tab").GetComponent<ShowMoneyAndDiamond>().SetValue();
            }
            if (GameObject.Find("Diamond_Tab") != null)
            {
                GameObject.Find("Diamond_Tab").GetComponent<ShowMoneyAndDiamond>().SetValue();
            }
        }
        else
        {
            Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
            Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
            Popup_Setting.PlayTweenScale(true);
        }
        Loading(0);
    }
	/// <summary>
	/// Public logging helper used by every failure path; it writes to the Unity console.
	/// </summary>
	public void addLog(String log){Debug.Log(log);}
}
