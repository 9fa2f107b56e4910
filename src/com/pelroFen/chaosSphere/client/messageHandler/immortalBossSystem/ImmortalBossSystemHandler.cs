/*
 * Builds and sends the client's immortal boss requests to the server's extension. Each method
 * packs its arguments into a new SFSObject, writes a log line when isDebugMode() is true, and
 * returns whatever sendMessage reports for an ExtensionRequest named after the command. No reply
 * is read here.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.immortalBossSystem
{
	public class ImmortalBossSystemHandler : BaseSystemHandler
	{
		/**
	 * Send finish immortal boss battle message
	 * 
	 * @param characterId
	 * @param score
	 * @return
	 */
		public bool sendEndImmortalBossBattle(int characterId, int score) {
			ISFSObject requestCommandObj = SFSObject.NewInstance();
			// Key names must match what the server reads: "characterId" and "score", both as ints.
			requestCommandObj.PutInt("characterId", characterId);
			requestCommandObj.PutInt("score", score);
			
			if (isDebugMode() == true) {
				// The log line records only characterId; score is sent but not logged.
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ImmortalBossSystemHandler " +
					"[sendEndImmortalBossBattle send endImmortalBossBattle message: " +
				    "characterId=" + characterId + "]");
			}
			
			// The command string here must stay in step with the command name the server extension
			// handles.
			return sendMessage(new ExtensionRequest("endImmortalBossBattle", requestCommandObj));
		}
		/**
	 * Send start immortal boss battle message
	 * 
	 * @param characterId
	 * @return
	 */
		public bool sendStartImmortalBossBattle(int characterId) {
			ISFSObject requestCommandObj = SFSObject.NewInstance();
			requestCommandObj.PutInt("characterId", characterId);
			
			if (isDebugMode() == true) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ImmortalBossSystemHandler " +
					"[sendStartImmortalBossBattle send startImmortalBossBattle message: " +
				    "characterId=" + characterId + "]");
			}
			
			return sendMessage(new ExtensionRequest("startImmortalBossBattle", requestCommandObj));
		}

		/**
	 * send get top immortal boss rank message
	 * 
	 * @return
	 */
		public bool sendGetTopImmortalBossRank() {
			// This request and sendGetImmortalBossSumScore send an empty object, so the command
			// name alone identifies them.
			ISFSObject requestCommandObj = SFSObject.NewInstance();
			
			if (isDebugMode() == true) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ImmortalBossSystemHandler " +
					"[sendGetTopImmortalBossRank send getTopImmortalBossRank message: " +
				    "]");
			}
			
			return sendMessage(new ExtensionRequest("getTopImmortalBossRank", requestCommandObj));
		}

		/**
	 * send get my immortal boss rank message
	 * 
	 * @param characterId
	 * @return
	 */
		public bool sendGetMyImmortalBossRank(int characterId) {
			ISFSObject requestCommandObj = SFSObject.NewInstance();
			requestCommandObj.PutInt("characterId", characterId);
			
			if (isDebugMode() == true) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ImmortalBossSystemHandler " +
					"[sendGetMyImmortalBossRank send getMyImmortalBossRank message: " +
				    "characterId=" + characterId + "]");
			}
			
			return sendMessage(new ExtensionRequest("getMyImmortalBossRank", requestCommandObj));
		}

		/**
	 * send get sum of immortal boss score message
	 * 
	 * @return
	 */
		public bool sendGetImmortalBossSumScore() {
			ISFSObject requestCommandObj = SFSObject.NewInstance();
			
			if (isDebugMode() == true) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ImmortalBossSystemHandler " +
					"[sendGetImmortalBossSumScore send getImmortalBossSumScore message: " +
				    "]");
			}
			
			return sendMessage(new ExtensionRequest("getImmortalBossSumScore", requestCommandObj));
		}
	}
}
