/*
 * Turns the server's guild extension responses into typed callbacks for the client.
 * registerEventListener hooks onExtensionResponse to SmartFox's EXTENSION_RESPONSE event. That
 * method reads the "cmd" string and hands the event to the matching parse method, which unpacks
 * the "params" SFSObject into a flag, a message and guild objects. Each parsed result goes to one
 * cached delegate, which the caller installs beforehand through the matching set method; a
 * response that arrives with no delegate set is parsed, optionally logged, and dropped. The Rs
 * responses report a success flag, while the Bc ones carry a character id, guild id, rank and
 * member list with no flag.
 */
using System.Collections.Generic;
using Sfs2X;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.guildSystem
{
	public class GuildSystemListener : BaseSystemListener {
		/// <summary>
		/// The Rs delegates all start with the success flag and the server's description. Their
		/// list arguments are never null; they are empty when the request failed.
		/// </summary>
		public delegate void OnGetGuildRankListRs(bool result, string description, GuildRank myRank
			, List<GuildRank> guildRanks);
		public delegate void OnGetGuildHistoryListRs(bool result, string description
			, List<GuildHistory> guildHistories);
		public delegate void OnGetGuildRequesterListRs(bool result, string description
			, List<GuildMember> guildMembers);
		public delegate void OnGetGuildMemberListRs(bool result, string description
			, List<GuildMember> guildMembers);
		public delegate void OnLeaveGuildRs(bool result, string description);
		/// <summary>
		/// The Bc delegates share one shape: the affected character and guild ids, the object sent
		/// under "guildRank", and the member list sent with the event.
		/// </summary>
		public delegate void OnLeaveGuildBc(int characterId, int guildId, GuildRank myRank
			, List<GuildMember> guildMembers);
		public delegate void OnKickOutOfGuildBc(int characterId, int guildId, GuildRank myRank
			, List<GuildMember> guildMembers);
		public delegate void OnKickOutOfGuildRs(bool result, string description);
		public delegate void OnReplyJoinGuildBc(int characterId, int guildId, GuildRank myRank
			, List<GuildMember> guildMembers);
		public delegate void OnReplyJoinGuildRs(bool result, string description);
		public delegate void OnRequestJoinGuildRs(bool result, string description);
		public delegate void OnRandomGuildRs(bool result, string description, List<Guild> guilds);
		public delegate void OnSearchGuildRs(bool result, string description, List<Guild> guilds);
		public delegate void OnDeleteGuildRs(bool result, string description);
		public delegate void OnEditGuildRs(bool result, string description, int currentGem);
		public delegate void OnGetGuildInfoRs(bool result, string description
			, GuildRank guildRank);
		public delegate void OnGetGuildBossInfoRs(bool result, string description
			, GuildBossInfo guildBossInfo);
		public delegate void OnCreateGuildRs(bool result, string description, int guildId, int currentGem);

		//cache events
		private OnGetGuildRankListRs onGetGuildRankListRs;
		private OnGetGuildHistoryListRs onGetGuildHistoryListRs;
		private OnGetGuildRequesterListRs onGetGuildRequesterListRs;
		private OnGetGuildMemberListRs onGetGuildMemberListRs;
		private OnLeaveGuildRs onLeaveGuildRs;
		private OnLeaveGuildBc onLeaveGuildBc;
		private OnKickOutOfGuildBc onKickOutOfGuildBc;
		private OnKickOutOfGuildRs onKickOutOfGuildRs;
		private OnReplyJoinGuildBc onReplyJoinGuildBc;
		private OnReplyJoinGuildRs onReplyJoinGuildRs;
		private OnRequestJoinGuildRs onRequestJoinGuildRs;
		private OnRandomGuildRs onRandomGuildRs;
		private OnSearchGuildRs onSearchGuildRs;
		private OnDeleteGuildRs onDeleteGuildRs;
		private OnEditGuildRs onEditGuildRs;
		private OnGetGuildInfoRs onGetGuildInfoRs;
		private OnGetGuildBossInfoRs onGetGuildBossInfoRs;
		private OnCreateGuildRs onCreateGuildRs;

	    /// <summary>
	    /// The base registration runs first, then onExtensionResponse is added for
	    /// EXTENSION_RESPONSE. Guild commands are only seen after this has run on the SmartFox
	    /// instance that receives them.
	    /// </summary>
	    public override void registerEventListener(SmartFox smartFox) {
			base.registerEventListener(smartFox);

            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}

		public override void onExtensionResponse(BaseEvent evt) {
			// The command name is matched with exact, case-sensitive string equality. A cmd not
			// listed below falls through every branch and is ignored here, so a new server command
			// needs both a branch and a parse method.
			string cmd = (string)evt.Params["cmd"];

			if (cmd == "createGuildRs") {
				parseCreateGuildRs(evt);
			} else if (cmd == "getGuildInfoRs") {
				parseGetGuildInfoRs(evt);
			} else if (cmd == "editGuildRs") {
				parseEditGuildRs(evt);
			} else if (cmd == "deleteGuildRs") {
				parseDeleteGuildRs(evt);
			} else if (cmd == "searchGuildRs") {
				parseSearchGuildRs(evt);
			} else if (cmd == "randomGuildRs") {
				parseRandomGuildRs(evt);
			} else if (cmd == "requestJoinGuildRs") {
				parseRequestJoinGuildRs(evt);
			} else if (cmd == "replyJoinGuildRs") {
				parseReplyJoinGuildRs(evt);
			} else if (cmd == "replyJoinGuildBc") {
				parseReplyJoinGuildBc(evt);
			} else if (cmd == "kickOutOfGuildRs") {
				parseKickOutOfGuildRs(evt);
			} else if (cmd == "kickOutOfGuildBc") {
				parseKickOutOfGuildBc(evt);
			} else if (cmd == "leaveGuildRs") {
				parseLeaveGuildRs(evt);
			} else if (cmd == "getGuildMemberListRs") {
				parseGetGuildMemberListRs(evt);
			} else if (cmd == "getGuildRequesterListRs") {
				parseGetGuildRequesterListRs(evt);
			} else if (cmd == "getGuildHistoryListRs") {
				parseGetGuildHistoryListRs(evt);
			} else if (cmd == "getGuildRankListRs") {
				parseGetGuildRankListRs(evt);
			} else if (cmd == "leaveGuildBc") {
				parseLeaveGuildBc(evt);
			} else if (cmd == "getGuildBossInfoRs") {
				parseGetGuildBossInfoRs(evt);
			}

		}

		//parser
		//get guild rank
		public void setOnGetGuildRankListRs(OnGetGuildRankListRs onGetGuildRankListRs) {
			this.onGetGuildRankListRs = onGetGuildRankListRs;
		}

		private void parseGetGuildRankListRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			// result is true only when the "result" string is exactly "success". Every other Rs
			// parser below uses the same test, so any other value, even one in a different case,
			// counts as failure.
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			// myRank stays null both on failure and when a successful reply lacks the "myRank"
			// key, so callbacks must check it. guildRanks is never null, only empty.
			GuildRank myRank = null;
			List<GuildRank> guildRanks = new List<GuildRank>();
			if (result == true) {
				if (responseObj.ContainsKey("myRank") == true) {
					myRank = (GuildRank)responseObj.GetClass("myRank");
				}
				// Unlike "myRank", the "guildRanks" array is read without a ContainsKey check once
				// result is true. Each element is cast to GuildRank, so an array of three entries
				// gives a list of three, in server order.
				ISFSArray sfsGuildRanks = responseObj.GetSFSArray("guildRanks");
				for (int i = 0; i < sfsGuildRanks.Size(); i++) {
					guildRanks.Add((GuildRank)sfsGuildRanks.GetClass(i));
				}
			}
			// Logging runs after parsing and before the callback, and it runs for failed replies
			// too.
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}

			// If no handler was set, the parsed data is discarded.
			if (onGetGuildRankListRs != null) {
				onGetGuildRankListRs(result, description, myRank, guildRanks);
			}
		}

		//get my guild history
		public void setOnGetGuildHistoryListRs(OnGetGuildHistoryListRs onGetGuildHistoryListRs) {
			this.onGetGuildHistoryListRs = onGetGuildHistoryListRs;
		}

		private void parseGetGuildHistoryListRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			List<GuildHistory> guildHistories = new List<GuildHistory>();
			if (result == true) {
				// The list is filled only on success. A failed reply hands the callback an empty
				// list, which looks the same as a guild with no history, so callers must check
				// result first.
				ISFSArray sfsGuildHistories = responseObj.GetSFSArray("guildHistories");
				for (int i = 0; i < sfsGuildHistories.Size(); i++) {
					guildHistories.Add((GuildHistory)sfsGuildHistories.GetClass(i));
				}
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}

			if (onGetGuildHistoryListRs != null) {
				onGetGuildHistoryListRs(result, description, guildHistories);
			}
		}

		//get guild's requester list
		public void setOnGetGuildRequesterListRs(OnGetGuildRequesterListRs onGetGuildRequesterListRs) {
			this.onGetGuildRequesterListRs = onGetGuildRequesterListRs;
		}

		/// <summary>
		/// This method is public, unlike most parse methods, so it can be called directly with an
		/// event whose Params hold a "params" SFSObject.
		/// </summary>
		public void parseGetGuildRequesterListRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			List<GuildMember> guildMembers = new List<GuildMember>();
			if (result == true) {
				// Requesters arrive under "guildRequesters" but are delivered as GuildMember
				// objects, the same type the member list uses.
				ISFSArray sfsGuildMembers = responseObj.GetSFSArray("guildRequesters");
				for (int i = 0; i < sfsGuildMembers.Size(); i++) {
					guildMembers.Add((GuildMember)sfsGuildMembers.GetClass(i));
				}
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}

			if (onGetGuildRequesterListRs != null) {
				onGetGuildRequesterListRs(result, description, guildMembers);
			}
		}
		
		//get guild's member list
		public void setOnGetGuildMemberListRs(OnGetGuildMemberListRs onGetGuildMemberListRs) {
			this.onGetGuildMemberListRs = onGetGuildMemberListRs;
		}

		public void parseGetGuildMemberListRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			List<GuildMember> guildMembers = new List<GuildMember>();
			if (result == true) {
				// This reads "guildMembers", the same key the Bc events use for their member
				// arrays.
				ISFSArray sfsGuildMembers = responseObj.GetSFSArray("guildMembers");
				for (int i = 0; i < sfsGuildMembers.Size(); i++) {
					guildMembers.Add((GuildMember)sfsGuildMembers.GetClass(i));
				}
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onGetGuildMemberListRs != null) {
				onGetGuildMemberListRs(result, description, guildMembers);
			}
		}

		//leave guild
		public void setOnLeaveGuildRs(OnLeaveGuildRs onLeaveGuildRs) {
			this.onLeaveGuildRs = onLeaveGuildRs;
		}

		private void parseLeaveGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			// Leave, kick, reply-join, request-join and delete replies carry only the flag and
			// description, so these parsers read nothing else.
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onLeaveGuildRs != null) {
				onLeaveGuildRs(result, description);
			}
		}

		//broadcast for outed guild
		public void setOnLeaveGuildBc(OnLeaveGuildBc onLeaveGuildBc) {
			this.onLeaveGuildBc = onLeaveGuildBc;
		}
		
		private void parseLeaveGuildBc(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			// Bc events carry no "result" or "description". Every field is read unconditionally,
			// so the server must always send characterId, guildId, guildRank and guildMembers.
			int characterId = responseObj.GetInt("characterId");
			int guildId = responseObj.GetInt("guildId");
			// The "guildRank" entry is what the callback receives as its myRank argument.
			GuildRank myRank = (GuildRank)responseObj.GetClass("guildRank");
			List<GuildMember> guildMembers = new List<GuildMember>();
			ISFSArray sfsGuildMembers = responseObj.GetSFSArray("guildMembers");
			for (int i = 0; i < sfsGuildMembers.Size(); i++)
			{
				guildMembers.Add((GuildMember)sfsGuildMembers.GetClass(i));
			}

			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onLeaveGuildBc != null) {
				onLeaveGuildBc(characterId, guildId, myRank, guildMembers);
			}
		}

		//kick
		public void setOnKickOutOfGuildBc(OnKickOutOfGuildBc onKickOutOfGuildBc) {
			this.onKickOutOfGuildBc = onKickOutOfGuildBc;
		}

		private void parseKickOutOfGuildBc(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			// This is parsed exactly like the leave and reply-join events; only the delegate that
			// receives the values differs.
			int characterId = responseObj.GetInt("characterId");
			int guildId = responseObj.GetInt("guildId");
			GuildRank myRank = (GuildRank)responseObj.GetClass("guildRank");
			List<GuildMember> guildMembers = new List<GuildMember>();
			ISFSArray sfsGuildMembers = responseObj.GetSFSArray("guildMembers");
			for (int i = 0; i < sfsGuildMembers.Size(); i++)
			{
				guildMembers.Add((GuildMember)sfsGuildMembers.GetClass(i));
			}
			
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onKickOutOfGuildBc != null) {
				onKickOutOfGuildBc(characterId, guildId, myRank, guildMembers);
			}
		}

		//kick out rs
		public void setOnKickOutOfGuildRs(OnKickOutOfGuildRs onKickOutOfGuildRs) {
			this.onKickOutOfGuildRs = onKickOutOfGuildRs;
		}
		
		private void parseKickOutOfGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}

			if (onKickOutOfGuildRs != null) {
				onKickOutOfGuildRs(result, description);
			}
		}

		//reply request to join broadcast
		public void setOnReplyJoinGuildBc(OnReplyJoinGuildBc onReplyJoinGuildBc) {
			this.onReplyJoinGuildBc = onReplyJoinGuildBc;
		}
		
		private void parseReplyJoinGuildBc(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			// The layout is the same as in parseLeaveGuildBc. The member list is rebuilt from the
			// array on every event, not merged with an earlier one.
			int characterId = responseObj.GetInt("characterId");
			int guildId = responseObj.GetInt("guildId");
			GuildRank myRank = (GuildRank)responseObj.GetClass("guildRank");
			List<GuildMember> guildMembers = new List<GuildMember>();
			ISFSArray sfsGuildMembers = responseObj.GetSFSArray("guildMembers");
			for (int i = 0; i < sfsGuildMembers.Size(); i++)
			{
				guildMembers.Add((GuildMember)sfsGuildMembers.GetClass(i));
			}
			
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onReplyJoinGuildBc != null) {
				onReplyJoinGuildBc(characterId, guildId, myRank, guildMembers);
			}
		}
		
		//reply join guild
		public void setOnReplyJoinGuildRs(OnReplyJoinGuildRs onReplyJoinGuildRs) {
			this.onReplyJoinGuildRs = onReplyJoinGuildRs;
		}

		private void parseReplyJoinGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onReplyJoinGuildRs != null) {
				onReplyJoinGuildRs(result, description);
			}
		}

		//request join guild
		public void setOnRequestJoinGuildRs(OnRequestJoinGuildRs onRequestJoinGuildRs) {
			this.onRequestJoinGuildRs = onRequestJoinGuildRs;
		}
		
		private void parseRequestJoinGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onRequestJoinGuildRs != null) {
				onRequestJoinGuildRs(result, description);
			}
		}

		//random guild
		public void setOnRandomGuildRs(OnRandomGuildRs onRandomGuildRs) {
			this.onRandomGuildRs = onRandomGuildRs;
		}

		private void parseRandomGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			List<Guild> guilds = new List<Guild>();
			if (result == true) {
				// This parsing is the same as in parseSearchGuildRs; both deliver Guild objects
				// from a "guilds" array, and only on success.
				ISFSArray sfsGuilds = responseObj.GetSFSArray("guilds");
				for (int i = 0; i < sfsGuilds.Size(); i++) {
					guilds.Add((Guild)sfsGuilds.GetClass(i));
				}
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}

			if (onRandomGuildRs != null) {
				onRandomGuildRs(result, description, guilds);
			}
		}

		//search guild
		public void setOnSearchGuildRs(OnSearchGuildRs onSearchGuildRs) {
			this.onSearchGuildRs = onSearchGuildRs;
		}
		
		private void parseSearchGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			List<Guild> guilds = new List<Guild>();
			if (result == true) {
				ISFSArray sfsGuilds = responseObj.GetSFSArray("guilds");
				for (int i = 0; i < sfsGuilds.Size(); i++) {
					guilds.Add((Guild)sfsGuilds.GetClass(i));
				}
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onSearchGuildRs != null) {
				onSearchGuildRs(result, description, guilds);
			}
		}

		//delete guild
		public void setOnDeleteGuildRs(OnDeleteGuildRs onDeleteGuildRs) {
			this.onDeleteGuildRs = onDeleteGuildRs;
		}

		private void parseDeleteGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onDeleteGuildRs != null) {
				onDeleteGuildRs(result, description);
			}
		}

		//edit guild
		public void setOnEditGuildRs(OnEditGuildRs onEditGuildRs) {
			this.onEditGuildRs = onEditGuildRs;
		}
		
		private void parseEditGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			// currentGem stays 0 on failure, so a failed edit reports 0 gems rather than an
			// unchanged balance. Callers should ignore the value when result is false.
			int currentGem = 0;
			if (result == true) {
				currentGem = responseObj.GetInt("currentGem");
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onEditGuildRs != null) {
				onEditGuildRs(result, description, currentGem);
			}
		}

		//get guild info
		public void setOnGetGuildInfoRs(OnGetGuildInfoRs onGetGuildInfoRs) {
			this.onGetGuildInfoRs = onGetGuildInfoRs;
		}

		private void parseGetGuildInfoRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			// This starts from a new GuildRank instead of null, so on failure the callback gets a
			// default object, unlike parseGetGuildRankListRs, where myRank stays null. The success
			// path replaces it with the decoded "guildRank".
			GuildRank guildRank = new GuildRank();
			if (result == true) {
				guildRank = (GuildRank)responseObj.GetClass("guildRank");
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onGetGuildInfoRs != null) {
				onGetGuildInfoRs(result, description, guildRank);
			}
		}

		//get guild boss info
		public void setOnGetGuildBossInfoRs(OnGetGuildBossInfoRs onGetGuildBossInfoRs) {
			this.onGetGuildBossInfoRs = onGetGuildBossInfoRs;
		}
		
		private void parseGetGuildBossInfoRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			// As in parseGetGuildInfoRs, a failed reply yields a freshly constructed GuildBossInfo
			// rather than null.
			GuildBossInfo guildBossInfo = new GuildBossInfo();
			if (result == true) {
				guildBossInfo = (GuildBossInfo)responseObj.GetClass("guildBossInfo");
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onGetGuildBossInfoRs != null) {
				onGetGuildBossInfoRs(result, description, guildBossInfo);
			}
		}

		//create
		public void setOnCreateGuildRs(OnCreateGuildRs onCreateGuildRs) {
			this.onCreateGuildRs = onCreateGuildRs;
		}
		
		private void parseCreateGuildRs(BaseEvent evt) {
			ISFSObject responseObj = (SFSObject)evt.Params["params"];
			bool result = responseObj.GetUtfString("result") == "success";
			string description = responseObj.GetUtfString("description");
			// guildId and currentGem stay 0 unless the reply succeeded, since both keys are read
			// only then. For example, a failed creation calls back with (false, description, 0,
			// 0).
			int guildId = 0;
			int currentGem = 0;
			if (result == true) {
				guildId = responseObj.GetInt("guildId");
				currentGem = responseObj.GetInt("currentGem");
			}
			if (isDebugMode() == true) {
				LogMsgInTextbox(responseObj);
			}
			
			if (onCreateGuildRs != null) {
				onCreateGuildRs(result, description, guildId, currentGem);
			}
		}

	}
}
