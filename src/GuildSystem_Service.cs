/*
 * Client-side front for the guild feature. Public send methods show the loading overlay and pass
 * requests, tagged with the current character's numeric id, to the guild handler. The matching
 * private callbacks, registered on the guild listener in initialize, cache the results in fields,
 * update the character manager, and tell the Guild_Controller. Context a response needs but does
 * not carry is stored in fields before sending and read back in the callback: the kicked or
 * answered member id, the reply value, the rank type, and the create and visit flags. Own-guild
 * and visited-guild data are kept separately, and isVisit chooses which one the getters return.
 */
using System;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.guildSystem;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine;
using UnityEngine.UI;

public class GuildSystem_Service : MonoBehaviour 
{
	/// <summary>
	/// Network handles, resolved in initialize. Every send and callback depends on them, so
	/// initialize must run first; Start does this.
	/// </summary>
	private NetworkManager nwMgr;
	private GuildSystemHandler gsh;
	private GuildSystemListener gsl;
	
	/// <summary>
	/// Public so they can be assigned in the Unity inspector. Nothing in this class assigns them,
	/// and most sends and callbacks dereference character_manager.
	/// </summary>
	public CharacterManager character_manager;
	public UserDataManager user_manager;
	public Game_Time_Manager time_manager;
	public Game_Notification_Manager gameNotiManager;
	
	/// <summary>
	/// Looked up lazily by PopupLog on first use and cached after that.
	/// </summary>
	private PopupPanel_Setting Popup_Setting;
	private Guild_Controller guildController;
	
	/// <summary>
	/// Own-guild and visited-guild member lists are kept apart so visiting a guild never overwrites
	/// the player's own roster.
	/// </summary>
	private List<GuildMember> currentGuildMember;
	private List<GuildMember> currentVisitGuildMember;
	/// <summary>
	/// Null until a requester-list response arrives, and reset to null by ClearOldGuildData.
	/// onReplyRequestGuildRs calls Find on it, so the requester list must be loaded before a reply
	/// is sent.
	/// </summary>
	private List<GuildMember> currentGuildRequest;
	private List<GuildHistory> currentGuildHistory;
	private List<GuildRank> currentGuildPowerRank;
	private List<GuildRank> currentGuildPvpRank;
	private List<GuildRank> currentGuildTowerRank;
	private GuildRank currentGuild;
	private GuildRank currentVisitGuild;
	private GuildBossInfo currentGuildBossInfo;
	/// <summary>
	/// The sort type from the last rank request. The rank callback uses it to pick which cache to
	/// fill.
	/// </summary>
	private string currentGetGuildRankType;
	
	/// <summary>
	/// These three hold the arguments of the last reply or kick request for the response callback.
	/// A second send before the first response arrives overwrites them.
	/// </summary>
	private string replyRequestValue;
	private int kickMemberId;
	private int requesterMemberId;
	private int visitGuildId;
	/// <summary>
	/// Guild whose members sendGetGuildMemberList fetches. It is set by SetGuildId and by every
	/// sendGetGuildInfo, so fetching a visited guild's info points it at that guild.
	/// </summary>
	private int currentGuildId;
	private bool isVisit = false;
	/// <summary>
	/// True from sendCreateGuild until the follow-up guild-info response, or any failure, so that
	/// response is handled as the result of creating a guild.
	/// </summary>
	private bool isCreate = false;
	/// <summary>
	/// Set to false on send and to true when the response arrives, success or not. Callers polling
	/// this learn that the request finished, not that it succeeded.
	/// </summary>
	private bool isFinishGetGuildMemeber = false;
	private bool isFinishGetGuildRequest = false;
	
	// Use this for initialization
	void Start () 
	{
		// Registers the listener callbacks as soon as the component starts, before any UI can call
		// a send method.
		initialize();
	}
	
	public void initialize()
	{
		nwMgr = NetworkManager.getSingleton();
		gsh = (GuildSystemHandler)nwMgr.getSystemHandler(SystemHandlerType.GUILD_SYSTEM_HANDLER);
		gsl = (GuildSystemListener)nwMgr.getSystemListener(SystemListenerType.GUILD_SYSTEM_LISTENER);

		gsl.setOnCreateGuildRs(onCreateGuildRs);
		gsl.setOnGetGuildInfoRs(onGetGuildInfoRs);
		gsl.setOnEditGuildRs(onEditGuildRs);
		gsl.setOnDeleteGuildRs(onDeleteGuildRs);
		gsl.setOnSearchGuildRs(onSearchTextRs);
		gsl.setOnRandomGuildRs(onRandomGuildRs);
		gsl.setOnRequestJoinGuildRs(onRequestJoinGuildRs);
		gsl.setOnReplyJoinGuildRs(onReplyRequestGuildRs);
		gsl.setOnReplyJoinGuildBc(onReplyRequestGuildBc);
		gsl.setOnKickOutOfGuildRs(onKickOutOfGuildRs);
		gsl.setOnKickOutOfGuildBc(onKickOutOfGuildBc);
		gsl.setOnLeaveGuildRs(onLeaveGuildRs);
		gsl.setOnLeaveGuildBc(onLeaveGuildBc);
		gsl.setOnGetGuildMemberListRs(onGetGuildMemberListRs);
		gsl.setOnGetGuildRequesterListRs(onGetGuildRequesterListRs);
		gsl.setOnGetGuildHistoryListRs(onGetGuildHistoryListRs);
		gsl.setOnGetGuildRankListRs(onGetGuildRankListRs);
		gsl.setOnGetGuildBossInfoRs(onGetGuildBossInfoRs);
	}
	
	/// <summary>
	/// A value of 1 shows the overlay and any other value hides it.
	/// </summary>
	private void Loading(int value)
	{
		GameSceneUtility.CallLoading((value==1)?true:false, true);
	}
	
	public bool Get_FinishGetRequest()
	{
		return isFinishGetGuildRequest;
	}
	
	public bool Get_FinishGetMember()
	{
		return isFinishGetGuildMemeber;
	}
	
	public bool IsVisitGuild()
	{
		return isVisit;
	}

	/// <summary>
	/// Returns the visited guild while isVisit is set, otherwise the player's own guild. Either may
	/// be null if its info has not been fetched yet.
	/// </summary>
	public GuildRank GetGuildInfo()
	{
		if(isVisit)
			return currentVisitGuild;
		
		return currentGuild;
	}
	
	public List<GuildMember> GetGuildMember()
	{
		if(isVisit)
			return currentVisitGuildMember;
		
		return currentGuildMember;
	}
	
	public List<GuildHistory> GetGuildHistory()
	{
		return currentGuildHistory;
	}
	
	public List<GuildMember> GetGuildRequest()
	{
		return currentGuildRequest;
	}
	
	public GuildBossInfo GetGuildBossInfo()
	{
		return currentGuildBossInfo;
	}
	
	/// <summary>
	/// An unrecognised type falls back to the power list. For example, "join" returns
	/// currentGuildPowerRank.
	/// </summary>
	public List<GuildRank> GetGuildRank(string type)
	{
		if(type == "power")
			return currentGuildPowerRank;
		else if(type == "pvp")
			return currentGuildPvpRank;
		else if(type == "tournament")
			return currentGuildTowerRank;
		
		return currentGuildPowerRank;
	}
	
	/// <summary>
	/// Edits the cached own-guild object in place. currentGuild must already be loaded.
	/// </summary>
	public void SetEditCurrentGuild(string newAutoAccept, string newNotice, GuildEmblem newEmblem)
	{
		currentGuild.getGuild().setGuildEmblem(newEmblem);
		currentGuild.getGuild().setAutoAccept(newAutoAccept);
		currentGuild.getGuild().setNotice(newNotice);
	}
	
	public void SetCancelVisitGuild()
	{
		isVisit = false;
	}
	
	/// <summary>
	/// Only the id is stored here. The info itself is fetched later by sendGetVisitGuildInfo.
	/// </summary>
	public void SetVisitGuild(int newGuildId)
	{
		isVisit = true;
		visitGuildId = newGuildId;
	}
	
	public void SetGuildId(int newGuildId)
	{
		currentGuildId = newGuildId;
	}
	
	public void SetGuildController(Guild_Controller newController)
	{
		guildController = newController;
	}
	
	//frontend
	public void sendCreateGuild(String createGuildName, GuildEmblem createGuildEmblem)
	{
		Loading(1);
		isCreate = true;
		// int.Parse throws FormatException if the character _id is not numeric. Every send that
		// tags the player id has this requirement.
		gsh.sendCreateGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), createGuildName, createGuildEmblem);
	}
	
	public void sendGetVisitGuildInfo()
	{
		Loading(1);
		sendGetGuildInfo(visitGuildId);
	}
	
	public void sendGetGuildInfo(int guildId)
	{
		Loading(1);
		// Updating currentGuildId here keeps later member-list fetches pointed at the guild whose
		// info was just requested.
		currentGuildId = guildId;
		gsh.sendGetGuildInfo(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), guildId);
	}
	
	public void sendEditGuild(String editGuildAutoAccept, String editGuildNotice, GuildEmblem editGuildEmblem)
	{
		Loading(1);
		gsh.sendEditGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), editGuildAutoAccept, editGuildNotice, editGuildEmblem);
	}
	
	public void sendDeleteGuild()
	{
		Loading(1);
		gsh.sendDeleteGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	public void sendSearchText(String searchWord)
	{
		Loading(1);
		gsh.sendSearchGuild(searchWord);
	}
	
	public void sendRandomGuild(int randomAmount)
	{
		Loading(1);
		gsh.sendRandomGuild(randomAmount);
	}
	
	public void sendJoinRequestGuild(int guildId)
	{
		Loading(1);
		gsh.sendRequestJoinGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), guildId);
	}
	
	public void sendReplyRequestGuild(int requesterId, String replyResult)
	{
		Loading(1);
		requesterMemberId = requesterId;
		replyRequestValue = replyResult;
		gsh.sendReplyJoinGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), requesterId, replyResult);
	}
	
	public void sendKickOutOfGuild(int memberId)
	{
		Loading(1);
		kickMemberId = memberId;
		gsh.sendKickOutOfGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), memberId);
	}
	
	public void sendLeaveGuild()
	{
		Loading(1);
		gsh.sendLeaveGuild(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	/// <summary>
	/// Pass false to refresh the roster without showing the loading overlay. The response still
	/// hides it.
	/// </summary>
	public void sendGetGuildMemberList( bool haveLoading = true)
	{
		if(haveLoading)
			Loading(1);
			
		isFinishGetGuildMemeber = false;
		gsh.sendGetGuildMemberList(currentGuildId);
	}
	
	public void sendGetGuildRequesterList()
	{
		Loading(1);
		isFinishGetGuildRequest = false;
		gsh.sendGetGuildRequesterList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	public void sendGetGuildHistoryList(int historyCount, String historyTime = "")
	{
		Loading(1);
		// The timestamp sent comes from the current game time, formatted in the server's short
		// date-time form.
		historyTime = GameWordingUtility.Get_ShortDateTime_Server(time_manager.Get_CurrentGameTime());
		gsh.sendGetGuildHistoryList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), historyTime, historyCount);
	}
	
	public void sendGetGuildRankList(string sortType)
	{
		Loading(1);
		currentGetGuildRankType = sortType;
		// "join" is sent to the server as "power", but currentGetGuildRankType keeps "join". The
		// response then fills no cache and passes "join" to the controller.
		if(sortType == "join")
			gsh.sendGetGuildRankList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), "power");
		else
			gsh.sendGetGuildRankList(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), sortType);
	}
	
	public void sendGetGuildBossInfo()
	{
		Loading(1);
		gsh.sendGetGuildBossInfo(int.Parse(character_manager.GetCurrentPlayerCharacter()._id));
	}
	
	//backend
	private void onCreateGuildRs(bool result, String description, int guildId, int currentGem)
	{
		// On success the overlay stays up. sendGetGuildInfo shows it again, and isCreate stays
		// true, so the info response finishes the create flow and hides the overlay.
		if(result)
		{
			addLog("onCreateGuildRs result success guildId="+guildId);
			user_manager.editGemAmount(currentGem);
			sendGetGuildInfo(guildId);
		}
		else
		{
			addLog("onCreateGuildRs result fail description="+description);
			isCreate = false;
			PopupLog(description);
			Loading(0);
		}
	}
	
	private void onGetGuildInfoRs(bool result, String description, GuildRank guildRank)
	{
		if(result)
		{
			addLog("onGetGuildInfoRs result success guildRank="+guildRank.toString());
			// Stored as the own guild for a create or a non-visit fetch; a visited guild's info
			// does not land in currentGuild.
			if(isCreate || !isVisit)
				currentGuild = guildRank;
			
			// The create flow updates the character and reports the creation without switching
			// tabs. A plain fetch stores the result as own or visited guild, then opens the info
			// tab.
			if(isCreate)
			{
				isCreate = false;
				character_manager.editPlayerCharacterGuildData(guildRank.getGuild());
				guildController.CreateGuildResult();
			}
			else
			{
				if(!isVisit)
				{
					currentGuild = guildRank;
					character_manager.editPlayerCharacterGuildData(guildRank.getGuild());
				}
				else
				{
					currentVisitGuild = guildRank;
				}
				
				guildController.SelectTab("Info_Button");
			}
		}
		else
		{
			addLog("onGetGuildInfoRs result fail description="+description);
			isCreate = false;
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onEditGuildRs(bool result, String description, int currentGem)
	{
		if(result)
		{
			addLog("onEditGuildRs result success");
			user_manager.editGemAmount(currentGem);
			guildController.EditGuildResult();
		}
		else
		{
			addLog("onEditGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onDeleteGuildRs(bool result, String description)
	{
		if(result)
		{
			addLog("onDeleteGuildRs result success");
			// Clears the character's guild link before the controller reacts. Afterwards, stale
			// history and requests are dropped and guild chat is emptied.
			character_manager.editPlayerCharacterGuildData(null);
			guildController.DisbandGuildResult();
			ClearOldGuildData();
			ClearGuildChat();
		}
		else
		{
			addLog("onDeleteGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onSearchTextRs(bool result, String description, List<Guild> guilds)
	{
		if(result)
		{
			addLog("onSearchGuildRs result success");
			addLog("guild list:");
			addLog(LogUtility.listToString(guilds));
			guildController.SearchGuildResult(guilds);
		}
		else
		{
			addLog("onSearchGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onRandomGuildRs(bool result, String description, List<Guild> guilds)
	{
		if(result)
		{
			addLog("onRandomGuildRs result success");
			addLog("guild list:");
			addLog(LogUtility.listToString(guilds));
			// Random results go to the same controller method as search results, so both show in
			// the same list.
			guildController.SearchGuildResult(guilds);
		}
		else
		{
			addLog("onRandomGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onRequestJoinGuildRs(bool result, String description)
	{
		if(result)
		{
			addLog("onRequestJoinGuildRs result success");
			guildController.RequestJoinGuildResult();
		}
		else
		{
			addLog("onRequestJoinGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onReplyRequestGuildRs(bool result, String description)
	{
		if(result)
		{
			addLog("onReplyRequestGuildRs result success");
			// Drops the answered requester from the cached list so the request page need not be
			// fetched again.
			GuildMember toRemove = currentGuildRequest.Find(x => x.getBriefCharacter().getCharacterId() == requesterMemberId);
			if(toRemove != null)
				currentGuildRequest.Remove(toRemove);
				
			// An accepted member changes the guild, so the character's guild data is refreshed
			// from currentGuild.
			if(replyRequestValue == "accept")
			{
				int memberCount = currentGuild.getGuild().getMemberCount();
				character_manager.editPlayerCharacterGuildData(currentGuild.getGuild());
			}
				
			guildController.ReplyJoinGuildResult(replyRequestValue);
			replyRequestValue = string.Empty;
		}
		else
		{
			addLog("onReplyRequestGuildRs result fail description="+description);
			PopupLog(description);
			// A requester who is already in another guild is also removed locally, since the
			// request can no longer be answered.
			if(description == "alreadyInGuild")
			{
				GuildMember toRemove = currentGuildRequest.Find(x => x.getBriefCharacter().getCharacterId() == requesterMemberId);
				if(toRemove != null)
					currentGuildRequest.Remove(toRemove);
			}
		}
		Loading(0);
	}
	
	/// <summary>
	/// Server broadcast, not a response, so it never touches the loading overlay. _id is a string,
	/// so the incoming int id is compared through ToString.
	/// </summary>
	private void onReplyRequestGuildBc(int characterId, int guildId, GuildRank myRank, List<GuildMember> guildMembers)
	{
		string message;
		if(characterId.ToString() == character_manager.GetCurrentPlayerCharacter()._id)
		{
			Guild newMemberGuild = new Guild();
			newMemberGuild.setGuildId(guildId);
			character_manager.editPlayerCharacterGuildData(newMemberGuild);
			message = string.Empty + Localization.Get("label_msg_acceptedintoguild");
		}
		else
		{
			message = string.Empty + Localization.Get("label_msg_guildnewmember");
		}
		
		// Both branches end with the broadcast's guild and roster, which replace whatever the self
		// branch stored above.
		character_manager.editPlayerCharacterGuildData(myRank.getGuild());
		character_manager.editPlayerCharacterGuildMember(guildId, guildMembers);
		currentGuild = myRank;
		currentGuildMember = guildMembers;
		gameNotiManager.AddAnnounceToList(message);
	}
	
	private void onKickOutOfGuildRs(bool result, String description)
	{
		if(result)
		{
			addLog("onKickOutOfGuildRs result success");
			// Updates the roster and member count locally instead of re-fetching. For example, 12
			// members becomes 11. currentGuildMember and currentGuild must both be loaded.
			GuildMember toRemove = currentGuildMember.Find(x => x.getBriefCharacter().getCharacterId() == kickMemberId);
			if(toRemove != null)
				currentGuildMember.Remove(toRemove);
				
			int memberCount = currentGuild.getGuild().getMemberCount();
			currentGuild.getGuild().setMemberCount(memberCount-1);
				
			character_manager.editPlayerCharacterGuildData(currentGuild.getGuild());
			guildController.KickGuildMemberResult();
		}
		else
		{
			addLog("onKickOutOfGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onKickOutOfGuildBc(int characterId, int guildId, GuildRank myRank, List<GuildMember> guildMembers)
	{
		addLog("onKickOutOfGuildBc characterId="+characterId+" ,guildId="+guildId+" ,GuildRank="+myRank.toString());
		string message;
		// If the kicked character is the player, all guild state and chat are cleared, and the
		// Guild scene is left. Otherwise the cache is replaced with the broadcast's guild and
		// roster.
		if(characterId.ToString() == character_manager.GetCurrentPlayerCharacter()._id)
		{
			message = string.Empty + Localization.Get("label_msg_expelfromguild");
			currentGuild = null;
			character_manager.editPlayerCharacterGuildData(null);
			ClearOldGuildData();
			ClearGuildChat();
			LeaveFromGuildScene();
		}
		else
		{
			message = string.Empty + Localization.Get("label_msg_memberexpelfromguild");
			character_manager.editPlayerCharacterGuildData(myRank.getGuild());
			character_manager.editPlayerCharacterGuildMember(guildId, guildMembers);
			currentGuild = myRank;
			currentGuildMember = guildMembers;
		}
		gameNotiManager.AddAnnounceToList(message);
	}
	
	private void onLeaveGuildRs(bool result, String description)
	{
		if(result)
		{
			addLog("onLeaveGuildRs result success");
			// currentGuild and the character's guild link are not cleared here. onLeaveGuildBc
			// clears them in its own-character branch.
			guildController.LeaveGuildResult();
			ClearOldGuildData();
			ClearGuildChat();
		}
		else
		{
			addLog("onLeaveGuildRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	public void onLeaveGuildBc(int characterId, int guildId, GuildRank myRank, List<GuildMember> guildMembers)
	{
		string message;
		if(characterId.ToString() == character_manager.GetCurrentPlayerCharacter()._id)
		{
			message = GameWordingUtility.Get_NormalLocalize("label_msg_youleaveguild");
			currentGuild = null;
			character_manager.editPlayerCharacterGuildData(null);
			ClearOldGuildData();
			ClearGuildChat();
		}
		else
		{
			message = GameWordingUtility.Get_NormalLocalize("label_msg_memberleaveguild");
			character_manager.editPlayerCharacterGuildData(myRank.getGuild());
			character_manager.editPlayerCharacterGuildMember(guildId, guildMembers);
			currentGuild = myRank;
			currentGuildMember = guildMembers;
		}
		gameNotiManager.AddAnnounceToList(message);
	}
	
	private void onGetGuildMemberListRs(bool result, String description, List<GuildMember> guildMembers)
	{
		if(result)
		{
			addLog("onGetGuildMemberListRs result success");
			addLog("guildMembers:"+LogUtility.listToString(guildMembers));
			// The master is moved to the front before the list is cached for either the own or the
			// visited guild.
			guildMembers = SortGuildMaster(guildMembers);
			if(isVisit)
			{
				currentVisitGuildMember = guildMembers;
			}
			else
			{
				character_manager.editPlayerCharacterGuildMember(currentGuildId, guildMembers);
				currentGuildMember = guildMembers;
			}
			
			// The null check allows background refreshes made before a controller is registered.
			if(guildController != null) guildController.Set_MemberPageResult();
		}
		else
		{
			addLog("onGetGuildMemberListRs result fail description="+description);
			PopupLog(description);
		}
		// Set after both outcomes so pollers stop waiting even on failure.
		isFinishGetGuildMemeber = true;
		Loading(0);
	}
	
	private void onGetGuildRequesterListRs(bool result, String description, List<GuildMember> guildMembers)
	{
		if(result)
		{
			addLog("onGetGuildRequesterListRs result success");
			addLog("guildRequesters:"+LogUtility.listToString(guildMembers));
			currentGuildRequest = guildMembers;
			if(guildController != null) guildController.Set_RequestPageResult();
		}
		else
		{
			addLog("onGetGuildRequesterListRs result fail description="+description);
			PopupLog(description);
		}
		isFinishGetGuildRequest = true;
		Loading(0);
	}
	
	private void onGetGuildHistoryListRs(bool result, String description, List<GuildHistory> guildHistories)
	{
		if(result)
		{
			addLog("onGetGuildHistoryListRs result success");
			addLog("guildHistories:"+LogUtility.listToString(guildHistories));
			currentGuildHistory = guildHistories;
			if(guildController != null) guildController.Set_HistoryPageResult();
		}
		else
		{
			addLog("onGetGuildHistoryListRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onGetGuildRankListRs(bool result, String description, GuildRank myRank, List<GuildRank> guildRanks)
	{
		if(result)
		{
			addLog("onGetGuildRankListRs result success");
			if(myRank != null)
				addLog("myRank="+myRank.toString());
			addLog("guildRanks:"+LogUtility.listToString(guildRanks));
			// Only "power", "pvp" and "tournament" fill a cache. Other types, such as "join", are
			// passed to the controller uncached.
			if(currentGetGuildRankType == "power")
				currentGuildPowerRank = guildRanks;
			else if(currentGetGuildRankType == "pvp")
				currentGuildPvpRank = guildRanks;
			else if(currentGetGuildRankType == "tournament")
				currentGuildTowerRank = guildRanks;
			guildController.GetGuildRankResult(currentGetGuildRankType, myRank, guildRanks);
		}
		else
		{
			addLog("onGetGuildRankListRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void onGetGuildBossInfoRs(bool result, String description, GuildBossInfo guildBossInfo)
	{
		if(result)
		{
			addLog("onGetGuildBossInfoRs result success guildBossInfo="+guildBossInfo.toString());
			currentGuildBossInfo = guildBossInfo;
			if(guildController != null) guildController.Set_GuildBossPageResult();
		}
		else
		{
			addLog("onGetGuildBossInfoRs result fail description="+description);
			PopupLog(description);
		}
		Loading(0);
	}
	
	private void PopupLog(string description)
	{
		if(Popup_Setting == null)
		{
			// Requires a PopupPanel_Setting on "Camera/Message_Popup_Panel". The server
			// description is turned into display text by CheckMessage.
			Popup_Setting = GameObject.Find("Camera/Message_Popup_Panel").GetComponent<PopupPanel_Setting>();
		}
		Popup_Setting.SettingPopup(string.Empty, Notification_Popup_Message.CheckMessage(description), false, false);
		Popup_Setting.PlayTweenScale(true);
	}
	
	private void addLog(String log)
	{
		Debug.Log(log);
	}
	
	/// <summary>
	/// Moves the first member whose role is "master" to index 0 and keeps the others in order. For
	/// example, [A, B, M, C] becomes [M, A, B, C]. The list is changed in place and returned; an
	/// empty list or one with no master is left unchanged.
	/// </summary>
	private List<GuildMember> SortGuildMaster(List<GuildMember> currentList)
	{
		int isMaster = currentList.FindIndex(x => x.getRole() == "master");
		if(isMaster!=-1)
		{
			GuildMember temp = currentList[isMaster];
			currentList.RemoveAt(isMaster);
			currentList.Insert(0, temp);
		}
		
		return currentList;
	}
	
	private void ClearGuildChat()
	{
		// Requires an object tagged "Chat" that has a ChatUIController.
		ChatUIController chat = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
		chat.ClearGuildChat();
	}
	
	/// <summary>
	/// Only history and requests are dropped. Member lists and guild info are left for the callers
	/// to handle.
	/// </summary>
	private void ClearOldGuildData()
	{
		currentGuildHistory = null;
		currentGuildRequest = null;
	}
	
	private void LeaveFromGuildScene()
	{
		Debug.Log( GameSceneUtility.GetCurrentSceneName() );
		// Leaves the Guild scene only if the player is in it, so an expulsion elsewhere causes no
		// scene change.
		if(GameSceneUtility.GetCurrentSceneName() == "Guild")
		{
			GameSceneUtility.LoadScene("Class_select");
		}
	}
}
