/*
 * Connects the battle screens to the server's battle messages. It registers response callbacks on
 * the battle listener and sends start, revive, end, treasure-pick and guild boss requests through
 * the handler. Each response is applied to the character manager, user data, PlayerPrefs and scene
 * loading. Every send shows the loading overlay, and most responses hide it again. Most failed
 * responses resend the same request when the description is "stillProcessing", and otherwise show
 * an error popup whose cancel leads to the Menu scene. End-battle values are kept in fields so
 * Update can resend them after a reconnect, and a boss win waits for the end-stage response before
 * playing the win pose.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using UnityEngine;
using UnityEngine.UI;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.battleSystem;
using com.pelroFen.chaosSphere.common.networkObject;

public class BattleSystem_Service : MonoBehaviour {

	/// <summary>
	/// Outgoing request sender; each send method below passes it the current character's id, parsed
	/// from its string _id.
	/// </summary>
	private BattleSystemHandler bsh;
	/// <summary>
	/// Response dispatcher; initialize registers one delegate per response type on it, so responses
	/// reach this object only after initialize has run.
	/// </summary>
	private BattleSystemListener bsl;
	
	private NetworkManager nwMgr;
	
	public MainSystem_Service main_service;
	public LearnSkillSystem_Service skill_service;
	public CharacterManager character_manager;
	public ConditionManager condition_manager;
	public QuestManager quest_manager;
	
	/// <summary>
	/// Found by scene path on the first successful end-stage response and cached;
	/// onPickRewardResult relies on that lookup having happened.
	/// </summary>
	private Treasure_Continue_pick pickTreasure;
	
	private int				battleScore;
	/// <summary>
	/// HP and MP last passed to sendWinBattle, after clamping, kept so a reconnect or a
	/// stillProcessing retry resends the same values.
	/// </summary>
	private int				currentHP;
	private int				currentMP;
	
	/// <summary>
	/// Score of the last guild boss end request, kept only so a stillProcessing retry can resend
	/// it.
	/// </summary>
	private int				guildBossScore;

	/// <summary>
	/// Set by sendWinBattle; a boss win skips the immediate win pose in onWinBattleRs and plays it
	/// from onEndStageRs instead.
	/// </summary>
	private bool			isBoss;
	private bool			isWaitSendEndBattle		= false;
	/// <summary>
	/// Marks that a reconnect began while an end-battle request was pending; Update must see
	/// reconnecting go true and then false before it resends.
	/// </summary>
	private bool			isWaitReconnect			= false;
	/// <summary>
	/// Reset on each end-battle send and set by a successful level-up response, so
	/// CheckWinBattleData runs the skill check only when this battle produced a level-up.
	/// </summary>
	private bool			isLevelUp				= false;

	// Use this for initialization
	void Start () {
		initialize ();
	}
	
	// Update is called once per frame
	void Update () {
		// Polled each frame only while an end-battle response is outstanding, as a two-step watch:
		// first note that reconnecting started, then, once it is over and ReconnectProcess reads
		// 3, resend the stored win data.
		if (isWaitSendEndBattle) {
			if (main_service.CheckReconnecting() && !isWaitReconnect) {
				isWaitReconnect = true;
			} else if (!main_service.CheckReconnecting() && isWaitReconnect && PlayerPrefs.GetInt ("ReconnectProcess") == 3) {
				isWaitReconnect = false;
				isWaitSendEndBattle = false;
				// sendWinBattle resets ReconnectProcess to 0 and sets isWaitSendEndBattle again,
				// so the resent request is watched the same way.
				sendWinBattle(currentHP, currentMP, isBoss);
			}
		}
	}
	
	public void initialize()
	{
		// Handler and listener both come from the one shared network manager; the casts assume
		// these type keys return these classes.
		nwMgr = NetworkManager.getSingleton ();
		bsh = (BattleSystemHandler)nwMgr.getSystemHandler (SystemHandlerType.BATTLE_SYSTEM_HANDLER);
		bsl = (BattleSystemListener)nwMgr.getSystemListener (SystemListenerType.BATTLE_SYSTEM_LISTENER);

		bsl.setOnStartBattleRs(new BattleSystemListener.OnStartBattleRs (receiveStartBattleRs));
		bsl.setOnReviveRs (new BattleSystemListener.OnReviveRs (onReceiveReviveRs));
		bsl.setOnEndBattleRs (new BattleSystemListener.OnEndBattleRs (onWinBattleRs));
		bsl.setOnLevelUpRs (new BattleSystemListener.OnLevelUpRs (onLevelUpRs));
		bsl.setOnEndStageRs (new BattleSystemListener.OnEndStageRs (onEndStageRs));
		bsl.setOnPickRewardRs (new BattleSystemListener.OnPickRewardRs (onPickRewardResult));
		bsl.setOnEndPickRewardRs (new BattleSystemListener.OnEndPickRewardRs (onEndPickRewardRs));
		bsl.setOnStartGuildBossBattleRs(new BattleSystemListener.OnStartGuildBossBattleRs (receiveStartGuildBossBattleRs));
		bsl.setOnEndGuildBossBattleRs(new BattleSystemListener.OnEndGuildBossBattleRs (onWinGuildBossBattleRs));
	}

	private void Loading(int value)
	{
		// Any value other than 1 hides the overlay; sends pass 1 and responses pass 0.
		GameSceneUtility.CallLoading (value == 1, true);
	}

	private void LostBattle()
	{
		DungeonSystem_Service dss = GameObject.Find("Game_Service_Manager").GetComponentInChildren<DungeonSystem_Service>();
		
		// LastScene is written before the leave request, so it is already set by the time the
		// dungeon service acts on it.
		PlayerPrefs.SetString("LastScene", "Battle");
		dss.sendLeaveStage("Class_select");
	}



	private void SendToMenuWithError(string desc)
	{
		// The server description is turned into display text by Notification_Popup_Message; the
		// cancel button is set up with a handler that marks the player offline and then with one
		// that loads Menu.
		PopupPanel_Setting SendToMenuMsgt = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		SendToMenuMsgt.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage(desc), false, false);
		SendToMenuMsgt.SettingCancelButton_OnClickEvent (() => {
			PlayerPrefs.SetString("PlayerStatus", "offline");
		});
		SendToMenuMsgt.SettingCancelButton_OnClickEvent (() => {
			GameSceneUtility.LoadScene("Menu");
		});
		SendToMenuMsgt.PlayTweenScale (true);
	}

	public void BuyDiamondPopup()
	{
		PopupPanel_Setting panel = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
		// Shown when a revive fails for lack of gems; cancelling ends the battle as a loss through
		// LostBattle.
		panel.SettingPopup (string.Empty, GameWordingUtility.Get_PopupWording("buyGem"), false, false);
		panel.PlayTweenScale (true);
		panel.SettingCancelButton_OnClickEvent (() => {
			LostBattle();
		});
	}
	
	//Battle Start
	public void sendStartBattle()
	{
		Loading(1);
		// Character ids are stored as strings, so each send parses _id; a non-numeric id throws
		// FormatException after the overlay is shown and before anything is sent.
		bsh.sendStartBattle (int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	//Revive
	public void sendRevive()
	{
		Loading(1);
		bsh.sendRevive (int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	//Battle Win
	public void sendWinBattle(int _currentHP, int _currentMP, bool _isBoss)
	{
		Loading(1);

		// A positive ReconnectProcess is reset to 0, so Update resends only after a new reconnect
		// drives it to 3 again.
		if (PlayerPrefs.GetInt ("ReconnectProcess") > 0) {
			PlayerPrefs.SetInt ("ReconnectProcess", 0);
		}

		isBoss = _isBoss;
		currentHP = _currentHP;
		currentMP = _currentMP;
		// This is set before the request goes out, so a reconnect that happens before the response
		// arrives triggers a resend from Update. onWinBattleRs clears it on both success and
		// failure, before a retry sets it again.
		isWaitSendEndBattle = true;
		isLevelUp = false;

		//Max MP 넘으면!
		if(currentMP > int.Parse(character_manager.GetCurrentPlayerCharacter()._status._mp )* 100)
		{
			currentMP =  int.Parse(character_manager.GetCurrentPlayerCharacter()._status._mp )*100;
		}
		
		//Max HP 넘으면!
		if(currentHP > int.Parse(character_manager.GetCurrentPlayerCharacter()._status._hp))
		{
			currentHP = int.Parse(character_manager.GetCurrentPlayerCharacter()._status._hp);
		}
		
		// The clamped values sent here are the same ones kept in the fields for any resend.
		bsh.sendEndBattle(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), currentHP, currentMP, null); 
		
	}
	
	IEnumerator CheckWinBattleData()
	{
		// With no level-up, the flag set here lets the WaitUntil below pass at once; after a
		// level-up the pose waits until skill_service reports true again.
		skill_service.Set_FinishLearnSkill(true);
		
		if(isLevelUp == true)
		{
			skill_service.CheckLearnSkill();
		}
		
		
		yield return new WaitUntil(()=>skill_service.Get_FinishLearnSkill());
		
		Character_Action Character = GameObject.Find ("MainCharacter").GetComponent<Character_Action> ();
		// Boss wins play the win pose here, after the end-stage response, rather than in
		// onWinBattleRs.
		StartCoroutine(Character.WinposeResult ()); 
	}
	
	//Post Treasure
	public void sendPickReward()
	{
		Loading(1);
		bsh.sendPickReward(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	public void sendEndPickReward()
	{
		Loading(1);
		bsh.sendEndPickReward(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	//GuildBoss Send Start 
	public void sendGuildBossStartBattle()
	{
		Loading(1);
		bsh.sendStartGuildBossBattle (int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	//GuildBoss Send End
	public void sendGuildBossEndBattle(int  score)
	{
		Loading(1);
		// Stored before sending so onWinGuildBossBattleRs can resend the same score on
		// stillProcessing.
		guildBossScore = score;
		bsh.sendEndGuildBossBattle(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), score, null);
	}
	

	private void receiveStartBattleRs(bool	result, string description, string type, List<Monster> monsterList)
	{
		
		if(result == true)
		{
			// The server's monster group is stored on the character and classified by
			// CheckMonsterType before the Battle scene load begins.
			character_manager.GetCurrentPlayerCharacter()._currentMonsterGroup = monsterList;
			
			PlayerPrefs.SetString("Current_State", "battle");

			CheckMonsterType(monsterList);
			
			ChatUIController chatController = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
			chatController.ReturnChatToParent();

			GameSceneUtility.LoadSceneWithLoading("Battle");
		}
		else
		{
			// Each stillProcessing reply triggers another identical send, with no count kept; any
			// other failure goes to the error popup.
			if(description != "stillProcessing")
			{
				SendToMenuWithError(description);
			}
			else
			{
				sendStartBattle();
			}
		}

		Loading(0);
	}
	
	private void onReceiveReviveRs(bool result, string description, int currentGem, int reviveCount, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
	{
		if(result == true)
		{
			// The revive count is overwritten with the server's value; stat and buff changes are
			// wrapped in ArrayLists because the character manager methods take that type.
			character_manager.GetCurrentPlayerCharacter()._currentReviveCount = reviveCount;
			
			UserDataManager UDmanager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
			UDmanager.editGemAmount(currentGem);
			
			character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
			character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
			
			Character_Action Character = GameObject.Find ("MainCharacter").GetComponent<Character_Action> ();
			StartCoroutine(Character.Revive());
		}
		else
		{
			// notEnoughGem offers the buy-gems popup; any other failure shows the message, and in
			// both cases cancelling ends the battle as a loss. A failed revive is not resent.
			if(description == "notEnoughGem")
			{
				BuyDiamondPopup();
			}
			else
			{
				PopupPanel_Setting panel = GameObject.Find ("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting> ();
				panel.SettingPopup (string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
				panel.PlayTweenScale (true);
				
				panel.SettingCancelButton_OnClickEvent (() => {
					LostBattle();
				});
			}
		}
		
		Loading(0);
	}

	
	//Daily Dungeon Battle End 
	private void onWinBattleRs(bool result, string description, int goldReward, int gemReward, 
	                           long currentExp, long currentJobExp, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
	{
		// Cleared before a "stillProcessing" retry below sets it again, so Update still resends
		// that retry after a reconnect.
		isWaitSendEndBattle = false;
		if (result == true) 
		{
			character_manager.editPlayerCharacterCollectedCurrencyInStage(goldReward, gemReward);
			character_manager.editPlayerCharacterExp(currentExp, currentJobExp);
			character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
			character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
			
			Character_Action Character = GameObject.Find ("MainCharacter").GetComponent<Character_Action>();
			
			Character.money_earned = goldReward - Character.money_earned;
			// Earned experience is the rise over the value on Character_Action at this point,
			// counted only when the server value is higher; for example, Stat_CurrentExp 1200 and
			// currentExp 1500 give exp_earned 300.
			if(currentExp > Character.Stat_CurrentExp )
			{
				Character.exp_earned = (int)(currentExp - Character.Stat_CurrentExp);
			}
			if(currentJobExp > Character.Stat_CurrentJobExp)
			{
				Character.job_exp_earned = (int)(currentJobExp - Character.Stat_CurrentJobExp);
			}
			
			// Non-boss wins finish here: the battle marker in Current_State is cleared and the win
			// pose starts. Boss wins wait for onEndStageRs.
			if(isBoss == false)
			{
				if (PlayerPrefs.GetString ("Current_State") == "battle") {
					PlayerPrefs.SetString ("Current_State", string.Empty);
				}
				StartCoroutine(Character.WinposeResult ());
			}
			
		}
		else 
		{

			if(description != "stillProcessing")
			{
				SendToMenuWithError(description);
			}
			else
			{
				sendWinBattle(currentHP, currentMP, isBoss);
			}
		}

		Loading(0);
	}

	private void onLevelUpRs(bool result, string description, LevelUpResultData levelUpResultData)
	{
		if(result == true)
		{
			// Read later by CheckWinBattleData to decide whether to check for newly learnable
			// skills.
			isLevelUp = true;

			character_manager.editPlayerCharaterLevel(levelUpResultData.getLevel(), levelUpResultData.getJobLevel());
			character_manager.editPlayerCharacterSkillPoint(levelUpResultData.getJobPoint());
			// Only the base status comes from the server. The elemental chances, drop rates, drop
			// amounts and trap resistance are parsed back from the stored string status and passed
			// unchanged, so a non-numeric stored value throws here.
			character_manager.editPlayerCharacterStatus (
				character_manager.GetCurrentPlayerCharacter()._status,
				levelUpResultData.getBaseStatus()
				, Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._fire_chance), Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._water_chance),
				Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._earth_chance), Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._wind_chance),
				Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._dark_chance), Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._light_chance),
				Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._hp_drop_rate), Int32.Parse(character_manager.GetCurrentPlayerCharacter()._status._hp_drop_amount),
				Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._mp_drop_rate), Int32.Parse(character_manager.GetCurrentPlayerCharacter()._status._mp_drop_amount),
				Single.Parse(character_manager.GetCurrentPlayerCharacter()._status._trap_resis));
		}
		else
		{
		}
	}
	
	
	

	
	//Post Treasure 
	private void onEndStageRs(bool result, string description, ChoosableItem choosableItem, List<ChoosableItem> choosableItemList)
	{
		if(result == true)
		{
			//Current Treasure
			character_manager.GetCurrentPlayerCharacter()._currentPickTreasure = choosableItem; 
			
			//Boss Treasure
			character_manager.GetCurrentPlayerCharacter()._bossTreasure = choosableItemList;
			
			if(pickTreasure == null)
			{
				pickTreasure = GameObject.Find("UI/Camera/Anchor/Treasure Panel/TreasureButtonPanel/OpenMore").GetComponent<Treasure_Continue_pick>();
			}
			
			// The pick count starts at 1 for a new stage; onPickRewardResult later replaces it
			// with the server's count.
			pickTreasure.count = 1;
			
			if(isBoss == true)
			{
				// Started by name, so CheckWinBattleData must remain an IEnumerator method on this
				// class under this exact name.
				StartCoroutine("CheckWinBattleData");
			}
		}
		else
		{
		}
	}
	
	private void onPickRewardResult(bool result, string description, ChoosableItem choosableItem, int currentGold, int currentGem, int pickRewardCount)
	{
		if(result == true)
		{
			
			// Gold is held as a string on the character, so the server's total is converted.
			character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
			
			UserDataManager UDmanager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
			
			UDmanager.editGemAmount(currentGem);
			
			character_manager.GetCurrentPlayerCharacter()._currentPickTreasure = choosableItem;
			
			// The server's count comes first, so TreasureAllowOpen shows the next pick's price.
			pickTreasure.count = pickRewardCount;
			
			pickTreasure.TreasureAllowOpen();
			
		}
		else
		{
			Debug.Log ("pickRewardRs fail:"+description);
			if(description != "stillProcessing")
			{
				SendToMenuWithError(description);
			}
			else
			{
				sendPickReward();
			}
		}

		Loading(0);
	}
	
	
	private void onEndPickRewardRs(bool result, string description, int currentGold, int currentGem, 
	                               List<Inventory> newInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList)
	{
		
		if(result == true)
		{
			character_manager.GetCurrentPlayerCharacter()._gold = currentGold.ToString();
			UserDataManager UDmanager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
			UDmanager.editGemAmount(currentGem);
			
			// New items, stat changes and buff changes are applied before the result panel is told
			// that the pick phase has ended.
			character_manager.editPlayerCharacterInventoryWithChangedInventoryList(new ArrayList(newInventoryList));
			character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
			character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
			if (PlayerPrefs.GetString ("Current_State") == "battle") {
				PlayerPrefs.SetString ("Current_State", string.Empty);
			}
			
			
			Battle_Result_Controller Cntl = GameObject.Find("UI/Camera/Anchor/Result_Panel").GetComponent<Battle_Result_Controller>();
			Cntl.EndPickRewardResult();
		}
		else
		{
			if(description != "stillProcessing")
			{
				SendToMenuWithError(description);
			}
			else
			{
				sendEndPickReward();
			}
		}

		Loading(0);
	}

	private void receiveStartGuildBossBattleRs(bool result, string description, string type, List<Monster> monsterList)
	{
		if(result == true)
		{
			Debug.Log ("start guild boss battle success.");
			Debug.Log ("monster group type: "+type);
			
			Debug.Log ("monster List");
			foreach (Monster monster in monsterList) {
				Debug.Log ("monster id: "+monster.getMonsterId());
			}
			
			// Same steps as receiveStartBattleRs: the monster group is stored, Current_State is
			// set to battle, the battle type is classified and the Battle scene is loaded.
			character_manager.GetCurrentPlayerCharacter()._currentMonsterGroup = monsterList;
			
			PlayerPrefs.SetString("Current_State", "battle");
			
			CheckMonsterType(monsterList);
			
			ChatUIController chatController = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
			chatController.ReturnChatToParent();
			
			GameSceneUtility.LoadSceneWithLoading("Battle");
		}
		else
		{

			Debug.Log("start guild boss battle fail: "+description);
			if(description != "stillProcessing")
			{
				SendToMenuWithError(description);
			}
			else
			{
				sendGuildBossStartBattle();
			}
		}

		Loading(0);
	}
	
	
	private void onWinGuildBossBattleRs(bool result, string description, 
	                                    List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, 
	                                    int currentCollectedScore, int currentGuildScore)
	{
		if(result == true)
		{
			Debug.Log ("current Collected Score:"+currentCollectedScore);
			Debug.Log ("current Guild Score :"+currentGuildScore);
			
			character_manager.editPlayerCharacterStatusWithChangeBaseStatusList(new ArrayList(changedBaseStatusList));
			character_manager.editPlayerCharacterBuffDataWithActiveStatusEffectList(new ArrayList(changedStatusEffectList), character_manager.GetCurrentPlayerCharacter(), false);
			
			// Passes the next scene load a comma-separated list of two battle-effect keys to
			// clear; a guild boss win returns to the Guild scene rather than to the result panel.
			PlayerPrefs.SetString("LoadResourceType", "clearCharacterBattleEffect,clearPvpCharacterBattleEffect");
			GameSceneUtility.LoadSceneWithLoading("Guild");
		}
		else
		{
			Debug.Log ("endGuildBossBattleRs fail:"+description);
			if(description != "stillProcessing")
			{
				SendToMenuWithError(description);
			}
			else
			{
				sendGuildBossEndBattle(guildBossScore);
			}
		}

		Loading(0);
	}
	
	
	
	private void CheckMonsterType(List<Monster> monsterList)
	{
		// An empty string means an ordinary battle. The first boss in list order decides:
		// special_boss keeps its own type name, and story_boss or stage_boss both map to "boss".
		// For example, a list of normal, stage_boss, special_boss yields "boss", because the loop
		// stops at stage_boss.
		string monsterType = string.Empty;
		for (int i = 0; i < monsterList.Count; i++) 
		{
			// Ids are compared as strings, so the numeric server id goes through ToString.
			// Monsters not found in _monsterList are skipped.
			MonsterCharacter monster = character_manager._monsterList.Find (x => x._id == monsterList[i].getMonsterId().ToString());
			
			if( monster != null)
			{
				if(monster._type == "special_boss") 
				{
					monsterType = monster._type; 
					break;
				} 
				else if(monster._type == "story_boss" || monster._type == "stage_boss")
				{
					monsterType = "boss";
					break;
				}
			}
		}
		
		character_manager.GetCurrentPlayerCharacter()._currentBattleType = monsterType;
	}
}
