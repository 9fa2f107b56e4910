/*
 * Turns SmartFox extension responses for the tournament feature into typed callback calls.
 * registerEventListener subscribes onExtensionResponse to EXTENSION_RESPONSE, and
 * onExtensionResponse picks one parse method from the "cmd" string. Each parse method reads the
 * "params" SFSObject and sets a bool result. It starts its payload values at defaults and
 * overwrites them only on success. It logs in debug mode, then calls the delegate stored by the
 * matching setter, if one is set. Commands this class does not know are ignored, so other
 * listeners registered for the same event can handle them.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.tournamentSystem
{
	public class TournamentSystemListener : BaseSystemListener 
	{
		/// <summary>
		/// Callback signatures, one for each response. Every one begins with the result flag and
		/// the server's description, and every list argument is built before parsing, so callbacks
		/// get an empty list rather than null when nothing was read.
		/// </summary>
		public delegate void OnEndBattleTournamentRs(bool result, string description, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, List<Monster> monsterList, List<int> randomStatusEffecrList, int randomStatusEffectId);
		public delegate void OnForceEndTournamentBattleRs(bool result, string description);
		public delegate void OnGetMyTournamentRankRs(bool result, string description, List<CharacterScore> characterScoreList);
		public delegate void OnGetSummaryTournamentScoreRs(bool result, string description, List<CharacterScore> characterScoreList, int userScoreSummary);
		public delegate void OnGetTopTournamentRankRs(bool result, string description, List<CharacterScore> characterScoreList);
		public delegate void OnGetTournamentHeroesRs(bool result, string description, List<DisplayCharacterScore> displayCharacterScoreList);
		public delegate void OnGetUpdateTournamentEnergyRs(bool result, string description, int currentTournamentEnergy, string lastUpdateTournamentEnergy);
		public delegate void OnRefillTournamentEnergy(bool result, string description, int currentGem, int currentTournamentEnergy, string lastUpdateTournamentEnergy);
		public delegate void OnStartTournamentRs(bool result, string description, int currentTournamentEnergy, string lastUpdateTournamentEnergy, List<Monster> monsterList);
    
		/// <summary>
		/// Each slot holds at most one callback, and its setter replaces the previous one. While a
		/// slot is null, its parse method still decodes and logs the response but notifies nobody.
		/// </summary>
		private OnGetTournamentHeroesRs onGetTournamentHeroesRs;
		private OnForceEndTournamentBattleRs onForceEndTournamentBattleRs;
		private OnRefillTournamentEnergy onRefillTournamentEnergy;
		private OnGetUpdateTournamentEnergyRs onGetUpdateTournamentEnergyRs;
		private OnGetTopTournamentRankRs onGetTopTournamentRankRs;
		private OnGetMyTournamentRankRs onGetMyTournamentRankRs;
		private OnGetSummaryTournamentScoreRs onGetSummaryTournamentScoreRs;
		private OnEndBattleTournamentRs onEndBattleTournamentRs;
		private OnStartTournamentRs onStartTournamentRs;
		
		public TournamentSystemListener () 
		{
		}

		/// <summary>
		/// The base registration runs first, then this listener is hooked to extension responses,
		/// so onExtensionResponse receives every extension reply on the connection, not only
		/// tournament ones.
		/// </summary>
		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(onExtensionResponse));
		}
		
		/// <summary>
		/// Matching is exact string equality on "cmd". The force-end command is "forceEndEvent"
		/// rather than an "Rs" name, and its handler filters it further by event type.
		/// </summary>
		public override void onExtensionResponse (BaseEvent evt)
		{
			String cmd = (string) evt.Params["cmd"];
			if (cmd == "startTournamentBattleRs")
			{
				parseStartTournamentRs(evt);
			} 
			else if (cmd == "endTournamentBattleRs")
			{
				parseEndBattleTournamentRs(evt);
			} 
			else if (cmd == "getMyTournamentRankRs")
			{
				parseGetMyTournamentRankRs(evt);
			} 
			else if (cmd == "getTopTournamentRankRs")
			{
				parseGetTopTournamentRankRs(evt);
			} 
			else if (cmd == "getUpdateTournamentEnergyRs")
			{
				parseGetUpdateTournamentEnergyRs(evt);
			} 
			else if (cmd == "refillTournamentEnergyRs")
			{
				parseRefillTournamentEnergyRs(evt);
			} 
			else if (cmd == "forceEndEvent")
			{
				parseForceEndTournamentBattleRs(evt);
			} 
			else if (cmd == "getTournamentHeroesRs")
			{
				parseGetTournamentHeroesRs(evt);
			} 
			else if (cmd == "getSummaryTournamentScoreRs")
			{
				parseGetSummaryTournamentScoreRs(evt);
			}
		}

		public void setOnGetTournamentHeroesRs(OnGetTournamentHeroesRs onGetTournamentHeroesRs)
		{
			this.onGetTournamentHeroesRs = onGetTournamentHeroesRs;
		}

		/// <summary>
		/// Fills the heroes list only on success. A missing "heroes" array leaves the list empty,
		/// and each element is cast from the array's deserialized class object.
		/// </summary>
		private void parseGetTournamentHeroesRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			
			// Only the exact string "success" counts as success. Any other value, including a
			// missing one, gives false.
			bool result = responseObject.GetUtfString("result") == "success";
			string description = responseObject.GetUtfString("description");
			List<DisplayCharacterScore> displayCharacterScoreList = new List<DisplayCharacterScore>();
			if (result)
			{
				ISFSArray tempArray = (ISFSArray)responseObject.GetSFSArray("heroes");
				if (tempArray != null)
				{
					for (int i=0; i<tempArray.Count; i++)
					{
						displayCharacterScoreList.Add(((DisplayCharacterScore)tempArray.GetClass(i)));
					}
				}
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive  getTournamentHeroesRs param: result=" + result 
					+ ", description=" + description  + ", heroes=" + LogUtility.listToString(displayCharacterScoreList) +"]");
			}
			
			if (onGetTournamentHeroesRs != null)
			{
				onGetTournamentHeroesRs(result, description, displayCharacterScoreList);
			}
		}
		
		public void setOnForceEndTournamentBattleRs(OnForceEndTournamentBattleRs onForceEndTournamentBattleRs)
		{
			this.onForceEndTournamentBattleRs = onForceEndTournamentBattleRs;
		}
		
		/// <summary>
		/// A force-end event is logged and forwarded only when its "eventType" is "tournament".
		/// Events of any other type are read and then dropped without notifying anyone.
		/// </summary>
		private void parseForceEndTournamentBattleRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			string eventType = responseObject.GetUtfString("eventType");
			if (eventType == "tournament")
			{
				if (isDebugMode())
				{
					LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
						+ ":TournamentSystemListener [receive forceEndTournamentBattleRs param: result=" + result 
						+ ", description= " + description 
						+ ", event Type= " + eventType +"]");
				}
				if (onForceEndTournamentBattleRs != null)
				{
					onForceEndTournamentBattleRs(result, description);
				}
			}
			
			return;
		}
		
		
		public void setOnRefillTournamentEnergyRs(OnRefillTournamentEnergy onRefillTournamentEnergy)
		{
			this.onRefillTournamentEnergy = onRefillTournamentEnergy;
		}

		/// <summary>
		/// On failure the callback receives -1 for both gems and energy and an empty timestamp
		/// string, so -1 marks values the server did not send.
		/// </summary>
		private void parseRefillTournamentEnergyRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			
			bool result = responseObject.GetUtfString("result") == "success";
			string description = responseObject.GetUtfString("description");
			int currentGem = -1;
			int currentTournamentEnergy = -1;
			string lastUpdateTournamentEnergy = string.Empty;
			if (result)
			{
				currentGem = responseObject.GetInt("currentGem");
				currentTournamentEnergy = responseObject.GetInt("currentTournamentEnergy");
				lastUpdateTournamentEnergy = responseObject.GetUtfString("lastUpdateTournamentEnergy");
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive refillTournamentEnergyRs: param: result=" 
					+ result + ", description=" + description + ", currentGem=" + currentGem + ", currentTournamentEnergy=" 
					+ currentTournamentEnergy + ", lastUpdateTournamentEnergy=" + lastUpdateTournamentEnergy + "]");
			}
			
			if (onRefillTournamentEnergy != null)
			{
				onRefillTournamentEnergy(result, description, currentGem, currentTournamentEnergy, lastUpdateTournamentEnergy);
			}
		}
		
		public void setOnGetUpdateTournamentEnergyRs(OnGetUpdateTournamentEnergyRs onGetUpdateTournamentEnergyRs)
		{
			this.onGetUpdateTournamentEnergyRs = onGetUpdateTournamentEnergyRs;
		}
		
		/// <summary>
		/// Unlike the refill response, a failure here leaves energy at 0 and the timestamp empty.
		/// Callers must check result, because 0 energy alone does not tell a failure from a real
		/// zero.
		/// </summary>
		private void parseGetUpdateTournamentEnergyRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			
			bool result = responseObject.GetUtfString("result") == "success";
			string description = responseObject.GetUtfString("description");
			int currentTournamentEnergy = 0;
			string lastUpdateTournamentEnergy = string.Empty;
			if (result)
			{
				currentTournamentEnergy = responseObject.GetInt("currentTournamentEnergy");
				lastUpdateTournamentEnergy = responseObject.GetUtfString("lastUpdateTournamentEnergy");
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive  getUpdateTournamentEnergyRs param: result=" + result 
					+ ", description=" + description 
					+ ", currentTournamentEnergy=" + currentTournamentEnergy.ToString() 
					+ ", lastUpdateTournamentEnergy=" + lastUpdateTournamentEnergy 
					+ "]");
			}
			
			if (onGetUpdateTournamentEnergyRs != null)
			{
				onGetUpdateTournamentEnergyRs(result, description, currentTournamentEnergy, lastUpdateTournamentEnergy);
			}
		}
		
		public void setOnGetTopTournamentRankRs(OnGetTopTournamentRankRs onGetTopTournamentRankRs)
		{
			this.onGetTopTournamentRankRs = onGetTopTournamentRankRs;
		}
		
		/// <summary>
		/// Builds the top-rank list from "characterScoreList" on success. A failure or a missing
		/// array yields an empty list.
		/// </summary>
		private void parseGetTopTournamentRankRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			ISFSArray tempArray = null;
			List<CharacterScore> characterScoreList = new List<CharacterScore>();
			if (result)
			{
				tempArray = (ISFSArray)responseObject.GetSFSArray("characterScoreList");
				if (tempArray != null)
				{
					for (int i=0; i<tempArray.Count; i++)
					{
						characterScoreList.Add(((CharacterScore)tempArray.GetClass(i)));
					}
				}
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive  getTopTournamentRankRs param: result=" + result 
					+ ", description=" + description 
					+ ", characterScoreList=" + LogUtility.listToString(characterScoreList) +"]");
			}
			
			if (onGetTopTournamentRankRs != null)
			{
				onGetTopTournamentRankRs(result, description, characterScoreList);
			}
			
			return;
		}
		
		public void setOnGetMyTournamentRankRs(OnGetMyTournamentRankRs onGetMyTournamentRankRs)
		{
			this.onGetMyTournamentRankRs = onGetMyTournamentRankRs;
		}
		
		/// <summary>
		/// Same decoding as the top-rank response, using the same "characterScoreList" key but
		/// handing the result to the my-rank callback.
		/// </summary>
		private void parseGetMyTournamentRankRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			ISFSArray tempArray = null;
			List<CharacterScore> characterScoreList = new List<CharacterScore>();
			if (result)
			{
				tempArray = (ISFSArray)responseObject.GetSFSArray("characterScoreList");
				if (tempArray != null)
				{
					for (int i=0; i<tempArray.Count; i++)
					{
						characterScoreList.Add(((CharacterScore)tempArray.GetClass(i)));
					}
				}
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive  getMyTournamentRankRs param: result=" + result 
					+ ", description=" + description 
					+ ", characterScoreList=" + LogUtility.listToString(characterScoreList) +"]");
			}
			
			if (onGetMyTournamentRankRs != null)
			{
				onGetMyTournamentRankRs(result, description, characterScoreList);
			}
			
			return;
		}
		
		public void setOnGetSummaryTournamentScoreRs(OnGetSummaryTournamentScoreRs onGetSummaryTournamentScoreRs)
		{
			this.onGetSummaryTournamentScoreRs = onGetSummaryTournamentScoreRs;
		}
		
		private void parseGetSummaryTournamentScoreRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			bool result = responseObject.GetUtfString("result") == "success";
			string description = responseObject.GetUtfString("description");
			ISFSArray tempArray = null;
			// userScoreSummary is read outside the success check, so the callback is passed
			// whatever the server sent even when result is false.
			int userScoreSummary = responseObject.GetInt("userScoreSummary");
			List<CharacterScore> characterScoreList = new List<CharacterScore>();
			if (result)
			{
				tempArray = (ISFSArray)responseObject.GetSFSArray("characterScoreList");
				if (tempArray != null)
				{
					for (int i=0; i<tempArray.Count; i++)
					{
						characterScoreList.Add(((CharacterScore)tempArray.GetClass(i)));
					}
				}
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive  getMyTournamentRankRs param: result=" + result 
					+ ", description=" + description 
					+ ", characterScoreList=" + LogUtility.listToString(characterScoreList) +"]");
			}
			
			if (onGetSummaryTournamentScoreRs != null)
			{
				onGetSummaryTournamentScoreRs(result, description, characterScoreList, userScoreSummary);
			}
		}
		
		public void setOnEndBattleTournamentRs(OnEndBattleTournamentRs onEndBattleTournamentRs)
		{
			this.onEndBattleTournamentRs = onEndBattleTournamentRs;
		}
		
		/// <summary>
		/// On success, four optional arrays are each copied into a list only when present, and
		/// randomStatusEffectId is read last. On failure, the callback gets empty lists and an id
		/// of 0. Keys are read exactly as spelled, including "randomStatusEffecrList", so renaming
		/// any of them breaks the match with the payload.
		/// </summary>
		private void parseEndBattleTournamentRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
			List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
			List<Monster> monsterList = new List<Monster>();
			List<int> randomStatusEffecrList = new List<int>();
			int randomStatusEffectId = 0;
			if (result)
			{
				if(responseObject.GetSFSArray("changedStatusEffectList") != null)
				{
					ISFSArray changedStatusEffectTemp = responseObject.GetSFSArray("changedStatusEffectList");
					
					for (int i=0; i<changedStatusEffectTemp.Size(); i++)
					{
						changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectTemp.GetClass(i));
					}
				}

				if(responseObject.GetSFSArray("changedBaseStatusList") != null)
				{
					ISFSArray changedBaseStatusTemp = responseObject.GetSFSArray("changedBaseStatusList");

					for (int i=0; i<changedBaseStatusTemp.Size(); i++)
					{
						changedBaseStatusList.Add((ChangedPair)changedBaseStatusTemp.GetClass(i));
					}
				}
								
				if (responseObject.GetSFSArray("monsterList") != null)
				{
					ISFSArray monsterTempList = responseObject.GetSFSArray("monsterList");
					
					for (int i=0; i<monsterTempList.Size(); i++)
					{
						monsterList.Add((Monster)monsterTempList.GetClass(i));
					}
				}
				
				if (responseObject.GetSFSArray("randomStatusEffecrList") != null)
				{
					ISFSArray randomStatusEffecrTempList = responseObject.GetSFSArray("randomStatusEffecrList");
					
					for (int i=0; i<randomStatusEffecrTempList.Size(); i++)
					{
						// This array holds plain ints, read with GetInt rather than GetClass.
						randomStatusEffecrList.Add(randomStatusEffecrTempList.GetInt(i));
					}
				}
				
				randomStatusEffectId = responseObject.GetInt("randomStatusEffectId");
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive endTournamentBattleRs param: result=" + result 
					+ ", description=" + description 
					+ ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList) 
					+ ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) 
					+ ", monsterList=" + LogUtility.listToString(monsterList) 
					+ ", randomStatusEffecrList=" + LogUtility.listToString(randomStatusEffecrList) 
					+ ", randomStatusEffectId=" + randomStatusEffectId + "]");
			}
			
			if (onEndBattleTournamentRs != null)
			{
				onEndBattleTournamentRs(result, description, changedBaseStatusList, changedStatusEffectList, monsterList, randomStatusEffecrList, randomStatusEffectId);
			}
		} 

		public void setOnStartTournamentRs(OnStartTournamentRs onStartTournamentRs)
		{
			this.onStartTournamentRs = onStartTournamentRs;
		}

		/// <summary>
		/// Unlike the other parse methods this one is public. On success it reads energy, the
		/// energy timestamp and the monster list. On failure it passes 0 energy, an empty timestamp
		/// and an empty list.
		/// </summary>
		public void parseStartTournamentRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			string lastUpdateTournamentEnergy = string.Empty;
			int currentTournamentEnergy = 0;
			List<Monster> monsterList = new List<Monster>();
			if (result)
			{
				currentTournamentEnergy = responseObject.GetInt("currentTournamentEnergy");
				ISFSArray monsterArray = responseObject.GetSFSArray("monsterList");
				lastUpdateTournamentEnergy = responseObject.GetUtfString("lastUpdateTournamentEnergy");
				for (int i=0; i<monsterArray.Size(); i++)
				{
					monsterList.Add((Monster)monsterArray.GetClass(i));
				}
			}
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TournamentSystemListener [receive startTournamentRs param: result=" + result 
					+ ", description=" + description 
					+ ", currentTournamentEnergy=" + currentTournamentEnergy
					+ ", lastUpdateTournamentEnergy=" + lastUpdateTournamentEnergy
					+ ", monsterList=" + LogUtility.listToString(monsterList) +"]");
			}
			if (onStartTournamentRs != null)
			{
				onStartTournamentRs(result, description, currentTournamentEnergy, lastUpdateTournamentEnergy, monsterList);
			}
		}
	}
}
