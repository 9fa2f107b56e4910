/*
 * Receives server extension responses for the immortal boss feature and turns each one into a
 * typed callback. After registerEventListener subscribes it, onExtensionResponse picks a parse
 * method by the "cmd" string. Each parse method reads the "params" object, maps its "result"
 * string to a bool, pulls out any payload, logs in debug mode, and then calls the single delegate
 * stored for that response. Callers install those delegates through the set methods before
 * responses arrive; a response whose delegate is still null is parsed and then dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.common;
using com.pelroFen.chaosSphere.common.networkObject; 
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.immortalBossSystem
{
	public class ImmortalBossSystemListener : BaseSystemListener
	{
		/// <summary>
		/// Every callback gets result true only when the server sent exactly "success", plus the
		/// server's description text; the list and score variants add the parsed payload.
		/// </summary>
		public delegate void OnEndImmortalBossBattleRs(bool result, string description);
		public delegate void OnForceEndImmortalBossBattleRs(bool result, string description);
		public delegate void OnGetNearPlayerScoreRs(bool result, string description, List<CharacterScore> characterScoreList);
		public delegate void OnGetSumScoreRs(bool result, string description, int score);
		public delegate void OnGetTopPlayerRs(bool result, string description, List<CharacterScore> characterScoreList);
		public delegate void OnStartImmortalBossBattleRs(bool result, string description, List<Monster> monsterList);
		
		/// <summary>
		/// Each field holds one delegate; its set method assigns rather than combines, so a later
		/// set call replaces whatever handler was stored before.
		/// </summary>
		private OnForceEndImmortalBossBattleRs onForceEndImmortalBossBattleRs;
		private OnEndImmortalBossBattleRs onEndImmortalBossBattleRs;
		private OnStartImmortalBossBattleRs onStartImmortalBossBattleRs;
		private OnGetTopPlayerRs onGetTopPlayerRs;
		private OnGetNearPlayerScoreRs onGetNearPlayerScoreRs;
		private OnGetSumScoreRs onGetSumScoreRs;
		
		public ImmortalBossSystemListener() : base()
		{
			
		}

		/// <summary>
		/// Runs the base registration first, then subscribes onExtensionResponse to
		/// SFSEvent.EXTENSION_RESPONSE on the given client.
		/// </summary>
		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}
		
		public override void onExtensionResponse(BaseEvent evt)
		{
			// The command name selects the parser by exact, case-sensitive match; any other name
			// falls through every branch with no effect, so unrelated responses on the same event
			// pass through untouched.
			string cmd = (string) evt.Params["cmd"];
			if (cmd == "getTopImmortalBossRankRs")
			{
				parseGetTopImmortalBossRankRs(evt);
			}
			else if (cmd == "getMyImmortalBossRankRs")
			{
				// The "my rank" response is delivered through the near-player-score callback, not
				// through a separately named one.
				parseGetMyImmortalBossRankRs(evt);
			}
			else if (cmd == "getImmortalBossSumScoreRs")
			{
				parseGetImmortalBossSumScoreRs(evt);
			}
			else if (cmd == "startImmortalBossBattleRs")
			{
				parseStartImmortalBossBattleRs(evt);
			}
			else if (cmd == "endImmortalBossBattleRs")
			{
				parseEndImmortalBossBattleRs(evt);
			}
			else if (cmd == "forceEndEvent")
			{
				// forceEndEvent is not tied to this feature by its name; the parser below filters
				// it by eventType.
				parseForceEndImmortalBossBattle(evt);
			}
		}
		
		public void setOnForceEndImmortalBossBattleRs(OnForceEndImmortalBossBattleRs onForceEndImmortalBossBattleRs)
		{
			this.onForceEndImmortalBossBattleRs = onForceEndImmortalBossBattleRs;
		}
		/// <summary>
		/// Handles a forced end sent by the server. Only an eventType of exactly "immortal_boss"
		/// reaches the callback; any other event type is discarded without logging, even in debug
		/// mode.
		/// </summary>
		private void parseForceEndImmortalBossBattle(BaseEvent evt)
		{
			ISFSObject responseParams = (SFSObject)evt.Params["params"];
			// Exact comparison with "success": any other result string yields false.
			bool result = (responseParams.GetUtfString("result") == "success");
			string description = responseParams.GetUtfString("description");
			string eventType = responseParams.GetUtfString("eventType");
			if(eventType == "immortal_boss")
			{
				if (isDebugMode())
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":ImmortalBossSystemListener [receive forceEndImmortalBossBattle param: result="+result+", description= "+description+"]");
				}
				if (onForceEndImmortalBossBattleRs != null)
				{
					onForceEndImmortalBossBattleRs(result, description);
				}
			}
		}
		
		public void setOnEndImmortalBossBattleRs(OnEndImmortalBossBattleRs onEndImmortalBossBattleRs)
		{
			this.onEndImmortalBossBattleRs = onEndImmortalBossBattleRs;
		}
		private void parseEndImmortalBossBattleRs(BaseEvent evt)
		{
			ISFSObject responseParams = (SFSObject)evt.Params["params"];
			bool result = (responseParams.GetUtfString("result") == "success");
			string description = responseParams.GetUtfString("description");
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":ImmortalBossSystemListener [receive endImmortalBossBattleRs param: result="+result+", description= "+description+"]");
			}
			if (onEndImmortalBossBattleRs != null)
			{
				onEndImmortalBossBattleRs(result, description);
			}
		}
		
		public void setOnStartImmortalBossBattleRs(OnStartImmortalBossBattleRs onStartImmortalBossBattleRs)
		{
			this.onStartImmortalBossBattleRs = onStartImmortalBossBattleRs;
		}
		/// <summary>
		/// On success, copies each element of the "monsterList" array into monsterList in the order
		/// the server sent it, casting each deserialized object to Monster. On failure, or when the
		/// array is absent, the callback still receives an empty list rather than null, so handlers
		/// can iterate without a null check.
		/// </summary>
		private void parseStartImmortalBossBattleRs(BaseEvent evt)
		{
			ISFSObject responseParams = (SFSObject)evt.Params["params"];
			bool result = (responseParams.GetUtfString("result") == "success");
			string description = responseParams.GetUtfString("description");
			List<Monster> monsterList = new List<Monster>();
			if(result == true)
			{
				ISFSArray monsterListObj = responseParams.GetSFSArray("monsterList");
				if(monsterListObj != null)
				{
					for (int i = 0; i < monsterListObj.Size(); i++)
					{
						// The cast throws InvalidCastException if an element was deserialized as
						// some other class.
						monsterList.Add((Monster) monsterListObj.GetClass(i));
					}
				}
			}
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":ImmortalBossSystemListener [receive startImmortalBossBattleRs param: result="+result+", description= "+description+", monsterList= "+LogUtility.listToString(monsterList)+"]");
			}
			if (onStartImmortalBossBattleRs != null)
			{
				onStartImmortalBossBattleRs(result, description, monsterList);
			}
		}
		
		public void setOnGetSumScoreRs(OnGetSumScoreRs onGetSumScoreRs)
		{
			this.onGetSumScoreRs = onGetSumScoreRs;
		}
		private void parseGetImmortalBossSumScoreRs(BaseEvent evt)
		{
			ISFSObject responseParams = (SFSObject)evt.Params["params"];
			bool result = (responseParams.GetUtfString("result") == "success");
			string description = responseParams.GetUtfString("description");
			// Starts at 0 and is read from "score" only on success, so a failed response also
			// reports 0; callers must check result to tell a real zero score from a failure.
			int score = 0;
			if(result == true)
			{
				score = responseParams.GetInt("score");
			}
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":ImmortalBossSystemListener [receive getImmortalBossSumScoreRs param: result="+result+", description= "+description+", score= "+score+"]");
			}
			if (onGetSumScoreRs != null)
			{
				onGetSumScoreRs(result, description, score);
			}
		}
		
		public void setOnGetNearPlayerScoreRs(OnGetNearPlayerScoreRs onGetNearPlayerScoreRs)
		{
			this.onGetNearPlayerScoreRs = onGetNearPlayerScoreRs;
		}
		/// <summary>
		/// Same parsing as parseGetTopImmortalBossRankRs, reading the "characterScoreList" array;
		/// the two differ only in the debug text and in which callback receives the list.
		/// </summary>
		private void parseGetMyImmortalBossRankRs(BaseEvent evt)
		{
			ISFSObject responseParams = (SFSObject)evt.Params["params"];
			bool result = (responseParams.GetUtfString("result") == "success");
			string description = responseParams.GetUtfString("description");
			List<CharacterScore> characterScoreList = new List<CharacterScore>();
			if(result == true)
			{
				ISFSArray characterScoreListObj = responseParams.GetSFSArray("characterScoreList");
				if(characterScoreListObj != null)
				{
					for (int i = 0; i < characterScoreListObj.Size(); i++)
					{
						characterScoreList.Add((CharacterScore) characterScoreListObj.GetClass(i));
					}
				}
			}
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":ImmortalBossSystemListener [receive getMyImmortalBossRankRs param: result="+result+", description= "+description+", characterScoreList= "+LogUtility.listToString(characterScoreList)+"]");
			}
			if (onGetNearPlayerScoreRs != null)
			{
				onGetNearPlayerScoreRs(result, description, characterScoreList);
			}
		}
		
		public void setOnGetTopPlayerRs(OnGetTopPlayerRs onGetTopPlayerRs)
		{
			this.onGetTopPlayerRs = onGetTopPlayerRs;
		}
		/// <summary>
		/// Builds the top-ranking list from "characterScoreList" in server order; a failed result
		/// or a missing array gives an empty list instead of null.
		/// </summary>
		private void parseGetTopImmortalBossRankRs(BaseEvent evt)
		{
			ISFSObject responseParams = (SFSObject)evt.Params["params"];
			bool result = (responseParams.GetUtfString("result") == "success");
			string description = responseParams.GetUtfString("description");
			List<CharacterScore> characterScoreList = new List<CharacterScore>();
			if(result == true)
			{
				ISFSArray characterScoreListObj = responseParams.GetSFSArray("characterScoreList");
				if(characterScoreListObj != null)
				{
					for (int i = 0; i < characterScoreListObj.Size(); i++)
					{
						characterScoreList.Add((CharacterScore) characterScoreListObj.GetClass(i));
					}
				}
			}
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":ImmortalBossSystemListener [receive getTopImmortalBossRankRs param: result="+result+", description= "+description+", characterScoreList= "+LogUtility.listToString(characterScoreList)+"]");
			}
			if (onGetTopPlayerRs != null)
			{
				onGetTopPlayerRs(result, description, characterScoreList);
			}
		}
	}
}
