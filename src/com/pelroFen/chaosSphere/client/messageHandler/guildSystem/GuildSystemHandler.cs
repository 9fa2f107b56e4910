/*
 * Builds and sends guild requests to the server extension. Each public method fills a new
 * SFSObject with its arguments under fixed keys. When debug mode is on, it also writes a
 * timestamped line to the debug textbox. It then hands an ExtensionRequest named after the command
 * to sendMessage and returns that call's bool. Nothing here reads replies or keeps state between
 * calls, so the methods can be called in any order.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler.guildSystem
{
	using Sfs2X.Core;
	using Sfs2X.Entities.Data;
	using Sfs2X.Requests;
	using com.pelroFen.chaosSphere.common.networkObject;
	using com.pelroFen.chaosSphere.client.utility;



	public class GuildSystemHandler : BaseSystemHandler {

		public GuildSystemHandler ()
		{
		}

		/// <summary>
		/// guildEmblem goes in as a class object through PutClass; with debug mode on it must be
		/// non-null, because its toString is called for the log line.
		/// </summary>
		public bool sendCreateGuild(int characterId,string guildName,GuildEmblem guildEmblem){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			request.PutUtfString ("guildName", guildName);
			request.PutClass ("guildEmblem", guildEmblem);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendCreateGuild characterId="
					+ characterId +" ,guildName="+ guildName + " ,guildEmblem="+ guildEmblem.toString());
			}
			return sendMessage (new ExtensionRequest ("createGuild", request));
		}

		public bool sendGetGuildInfo(int characterId,int guildId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			request.PutInt ("guildId", guildId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendGetGuildInfo characterId="
					+ characterId +" ,guildId="+ guildId);
			}
			return sendMessage (new ExtensionRequest ("getGuildInfo", request));
		}

		/// <summary>
		/// Only the character id is sent; no guild id is included, unlike sendGetGuildInfo.
		/// </summary>
		public bool sendGetGuildBossInfo(int characterId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendGetGuildBossInfo characterId="
					+ characterId);
			}
			return sendMessage (new ExtensionRequest ("getGuildBossInfo", request));
		}

		/// <summary>
		/// Null arguments are left out of the payload entirely, so a call can send any subset of
		/// autoAccept, notice and guildEmblem; for example, passing only a notice yields the keys
		/// characterId and notice. autoAccept is a string, passed through unchecked.
		/// </summary>
		public bool sendEditGuild(int characterId,string autoAccept,string notice,GuildEmblem guildEmblem){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			if (autoAccept != null) {
				request.PutUtfString ("autoAccept", autoAccept);
			}
			if (notice != null) {
				request.PutUtfString ("notice", notice);
			}
			if (guildEmblem != null) {
				request.PutClass ("guildEmblem", guildEmblem);
			}
			if (isDebugMode()) {
				// emblemText is set apart because calling toString on a null emblem would throw;
				// null autoAccept or notice need no guard, since C# concatenation turns them into
				// empty text, so they log as blanks rather than "null".
				string emblemText = "null";
				if (guildEmblem != null) {
					emblemText = guildEmblem.toString ();
				}
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendEditGuild characterId="
					+ characterId +" ,autoAccept="+ autoAccept +" ,notice="+ notice +" ,guildEmblem="+ emblemText);
			}
			return sendMessage (new ExtensionRequest ("editGuild", request));
		}

		public bool sendDeleteGuild(int characterId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendDeleteGuild characterId="
					+ characterId);
			}
			return sendMessage (new ExtensionRequest ("deleteGuild", request));
		}

		/// <summary>
		/// The search string is sent as given, with no character id and no check for null or empty
		/// input.
		/// </summary>
		public bool sendSearchGuild(string searchString){
			ISFSObject request = SFSObject.NewInstance();
			request.PutUtfString ("searchString", searchString);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendSearchGuild searchString="
					+ searchString);
			}
			return sendMessage (new ExtensionRequest ("searchGuild", request));
		}

		/// <summary>
		/// guildCount is forwarded without range checks; zero or negative values reach the server
		/// unchanged.
		/// </summary>
		public bool sendRandomGuild(int guildCount){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("guildCount", guildCount);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendRandomGuild guildCount="
					+ guildCount);
			}
			return sendMessage (new ExtensionRequest ("randomGuild", request));
		}

		public bool sendRequestJoinGuild(int characterId,int guildId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			request.PutInt ("guildId", guildId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendRequestJoinGuild characterId="
					+ characterId +" ,guildId="+ guildId);
			}
			return sendMessage (new ExtensionRequest ("requestJoinGuild", request));
		}
			
		/// <summary>
		/// replyResult is free text sent as is; the request carries two character ids and no guild
		/// id.
		/// </summary>
		public bool sendReplyJoinGuild(int masterId,int requesterId,string replyResult){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("masterId", masterId);
			request.PutInt ("requesterId", requesterId);
			request.PutUtfString ("replyResult", replyResult);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendReplyJoinGuild masterId="
					+ masterId +" ,requesterId="+ requesterId +",replyResult=" + replyResult);
			}
			return sendMessage (new ExtensionRequest ("replyJoinGuild", request));
		}

		/// <summary>
		/// Like the join reply, it carries two character ids and no guild id.
		/// </summary>
		public bool sendKickOutOfGuild(int masterId,int kickeeId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("masterId", masterId);
			request.PutInt ("kickeeId", kickeeId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendKickOutOfGuild masterId="
					+ masterId +" ,kickeeId="+ kickeeId);
			}
			return sendMessage (new ExtensionRequest ("kickOutOfGuild", request));
		}

		public bool sendLeaveGuild(int characterId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendLeaveGuild characterId="
					+ characterId);
			}
			return sendMessage (new ExtensionRequest ("leaveGuild", request));
		}

		/// <summary>
		/// Keyed by guildId, unlike sendGetGuildRequesterList below, which sends the caller's
		/// characterId instead.
		/// </summary>
		public bool sendGetGuildMemberList(int guildId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("guildId", guildId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendGetGuildMemberList guildId="
					+ guildId);
			}
			return sendMessage (new ExtensionRequest ("getGuildMemberList", request));
		}

		public bool sendGetGuildRequesterList(int characterId){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendGetGuildRequesterList characterId="
					+ characterId);
			}
			return sendMessage (new ExtensionRequest ("getGuildRequesterList", request));
		}

		/// <summary>
		/// guildHistoryTime travels as a string and historyCount as an int, both unchecked; the
		/// debug line records only characterId.
		/// </summary>
		public bool sendGetGuildHistoryList(int characterId,string guildHistoryTime,int historyCount){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			request.PutUtfString ("guildHistoryTime", guildHistoryTime);
			request.PutInt ("historyCount", historyCount);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendGetGuildHistoryList characterId="
					+ characterId);
			}
			return sendMessage (new ExtensionRequest ("getGuildHistoryList", request));
		}

		/// <summary>
		/// sortType is a string passed through as given, with no check against a fixed set of
		/// values.
		/// </summary>
		public bool sendGetGuildRankList(int characterId,string sortType){
			ISFSObject request = SFSObject.NewInstance();
			request.PutInt ("characterId", characterId);
			request.PutUtfString ("sortType", sortType);
			if (isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":GuildSystemHandler.sendGetGuildRankList characterId="
					+ characterId+",sortType="+sortType);
			}
			return sendMessage (new ExtensionRequest ("getGuildRankList", request));
		}

	}
}
