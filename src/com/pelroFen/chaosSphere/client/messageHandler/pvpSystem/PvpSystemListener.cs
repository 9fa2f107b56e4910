/*
 * Turns server extension responses about PvP battles, PvP energy and PvP rankings into typed
 * callbacks for the client. Once registerEventListener subscribes onExtensionResponse to the
 * SmartFox client, each response is routed by its "cmd" string to one private parse method. That
 * method reads the "params" object and treats the call as successful only when "result" equals
 * "success". It reads payload fields only on success and falls back to fixed defaults otherwise.
 * Each parser writes a debug line when debug mode is on, then calls the one delegate stored by the
 * matching setter, if any; the delegate fields are the only state the setters and parsers share.
 */
using System.Collections.Generic;
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.pvpSystem {
    /// <summary>
    /// Holds one callback per PvP response type. Each setter overwrites the previous callback
    /// rather than adding to it, so only the last handler registered for a response receives it.
    /// Setting null silences that response, while parsing and logging still happen.
    /// </summary>
    public class PvpSystemListener : BaseSystemListener {

        /// <summary>
        /// Also serves the "forceEndEvent" command, which carries only result and description and
        /// no battle data.
        /// </summary>
        public delegate void OnParseForceEndPvpBattleRs(bool result, string description);

        /// <summary>
        /// currentGem and currentPvPEnergy arrive as -1 and lastUpdatePvPEnergy as an empty string
        /// when the refill did not succeed.
        /// </summary>
        public delegate void OnRefillPvPEnergy(bool result, string description, int currentGem, int currentPvPEnergy, string lastUpdatePvPEnergy);

        /// <summary>
        /// On failure currentPvpEnergy is 0 and lastUpdatePvpEnergy is an empty string.
        /// </summary>
        public delegate void OnGetUpdatePvPEnergy (bool result, string description, int currentPvpEnergy, string lastUpdatePvpEnergy);
        /// <summary>
        /// The three rank delegates share one shape. The list passed is never null: it is a new
        /// list for each response, and it is empty on failure or when the server sends a null
        /// characterScoreList.
        /// </summary>
        public delegate void OnGetFriendPvPRankRs(bool result, string description, List<CharacterScore> characterScoreList);
        public delegate void OnGetTopPvPRankRs(bool result, string description, List<CharacterScore> characterScoreList);
        public delegate void OnGetMyPvPRankRs(bool result, string description, List<CharacterScore> characterScoreList);
        /// <summary>
        /// pvpRank and pvpScore are both 0 on failure.
        /// </summary>
        public delegate void OnEndPvPBattleRs(bool result, string description, int pvpRank, int pvpScore);
        /// <summary>
        /// On failure pvpCharacter is a freshly constructed PvpCharacter, currentPvpEnergy is 0 and
        /// lastUpdatePvpEnergy is empty, so handlers must check result before trusting any of them.
        /// </summary>
        public delegate void OnStartPvPBattleRs(bool result, string description, int currentPvpEnergy, string lastUpdatePvpEnergy, PvpCharacter pvpCharacter);

        private OnParseForceEndPvpBattleRs onParseForceEndPvpBattleRs;
        private OnRefillPvPEnergy onRefillPvPEnergy;
        private OnGetUpdatePvPEnergy onGetUpdatePvPEnergy;
        private OnGetFriendPvPRankRs onGetFriendPvPRankRs;
        private OnGetTopPvPRankRs onGetTopPvPRankRs;
        private OnGetMyPvPRankRs onGetMyPvPRankRs;
        private OnEndPvPBattleRs onEndPvPBattleRs;
        private OnStartPvPBattleRs onStartPvPBattleRs;

        public PvpSystemListener() {
        }

        /// <summary>
        /// Runs the base registration first, then subscribes onExtensionResponse to every extension
        /// response. Responses meant for other systems reach it too and are ignored by the
        /// dispatcher.
        /// </summary>
        public override void registerEventListener(SmartFox smartFox) {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        /// <summary>
        /// Matches cmd by exact, case-sensitive string comparison. A command that is not listed
        /// falls through with no effect.
        /// </summary>
        public override void onExtensionResponse(BaseEvent evt) {
            string cmd = (string)evt.Params["cmd"];
            if (cmd == "startPvpBattleRs") {
                this.parseStartPvpBattleRs(evt);
            }
            else if (cmd == "endPvpBattleRs") {
                this.parseEndPvpBattleRs(evt);
            }
            else if (cmd == "getMyPvpRankRs") {
                this.parseGetMyPvpRankRs(evt);
            }
            else if (cmd == "getTopPvpRankRs") {
                this.parseGetTopPvpRankRs(evt);
            }
            else if (cmd == "getFriendPvpRankRs") { 
                this.parseGetFriendPvpRankRs(evt);
            }
            else if(cmd == "getUpdatePvpEnergyRs") {
                this.parseGetUpdatePvpEnergyRs(evt);
            }
            else if(cmd == "refillPvpEnergyRs") {
                this.parseRefillPvpEnergyRs(evt);
            }
            else if(cmd == "forceEndEvent") {
                this.parseForceEndPvpBattleRs(evt);
            }

        }

        public void setOnForceEndPvpBattleRs(OnParseForceEndPvpBattleRs onParseForceEndPvpBattleRs) {
            this.onParseForceEndPvpBattleRs = onParseForceEndPvpBattleRs;
        }

        /// <summary>
        /// Reads only result and description. Any "result" text other than exactly "success" makes
        /// result false.
        /// </summary>
        private void parseForceEndPvpBattleRs(BaseEvent evt) {
            
            ISFSObject param = (SFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            // The log string is built only inside this check, so the concatenation costs nothing
            // when debug mode is off.
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive forceEndPvpBattleRs param: result=" + result
                    + ", description= " + description + "]");
            }
            // This null check lets responses arrive before any setter is called; such a response
            // is parsed, logged and then dropped.
            if (onParseForceEndPvpBattleRs != null) {
                onParseForceEndPvpBattleRs(result, description);
            }

        
        }

        public void setOnRefillEnergyRs(OnRefillPvPEnergy onRefillPvPEnergy) {
            this.onRefillPvPEnergy = onRefillPvPEnergy;
        }

        /// <summary>
        /// Defaults here are -1, unlike the 0 defaults in the other energy parser, so callers must
        /// use result rather than a zero test to detect failure. A failed refill reaches the
        /// callback as (false, description, -1, -1, "").
        /// </summary>
        private void parseRefillPvpEnergyRs(BaseEvent evt) {
            ISFSObject param = (SFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            int currentGem = -1;
            int currentPvPEnergy = -1;
            string lastUpdatePvPEnergy = string.Empty;
            // Payload fields are read only on success, so a failure response needs to carry only
            // result and description.
            if (result) {
                currentGem = param.GetInt("currentGem");
                currentPvPEnergy = param.GetInt("currentPvpEnergy");
                lastUpdatePvPEnergy = param.GetUtfString("lastUpdatePvpEnergy");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener receive RefillPvpEnergyRs: param: result=" + result
                    + ", description=" + description + ", currentGem=" + currentGem + ", currentPvpEnergy=" + currentPvPEnergy 
                    + ", lastUpdatePvpEnergy=" + lastUpdatePvPEnergy);
            }
            if (onRefillPvPEnergy != null) {
                onRefillPvPEnergy(result, description, currentGem, currentPvPEnergy, lastUpdatePvPEnergy);
            }
        }

        public void setOnGetUpdatePvPEnergy(OnGetUpdatePvPEnergy onGetUpdatePvPEnergy) {
            this.onGetUpdatePvPEnergy = onGetUpdatePvPEnergy;
        }

        /// <summary>
        /// Same flow as the refill parser but without gems. A failure is delivered as (false,
        /// description, 0, "").
        /// </summary>
        private void parseGetUpdatePvpEnergyRs(BaseEvent evt) {
            ISFSObject param = (SFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            int currentPvpEnergy = 0;
            string lastUpdatePvpEnergy = string.Empty;
            if (result) {
                currentPvpEnergy = param.GetInt("currentPvpEnergy");
                lastUpdatePvpEnergy = param.GetUtfString("lastUpdatePvpEnergy");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive  getUpdatePvpEnergyRs param: result=" + result
                    + ", description=" + description + ", currentPvpEnergy=" + currentPvpEnergy.ToString() 
                    + ", lastUpdatePvpEnergy=" + lastUpdatePvpEnergy + "]");
            }
            if (onGetUpdatePvPEnergy != null) {
                onGetUpdatePvPEnergy(result, description, currentPvpEnergy, lastUpdatePvpEnergy);
            }
        }

        public void setOnGetFriendPvPRankRs(OnGetFriendPvPRankRs onGetFriendPvPRankRs) {
            this.onGetFriendPvPRankRs = onGetFriendPvPRankRs;
        }

        /// <summary>
        /// Builds a fresh list for each response, so the callback may keep it without later
        /// responses changing it.
        /// </summary>
        private void parseGetFriendPvpRankRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            ISFSArray characterScoreList = null;
            List<CharacterScore> resultList = new List<CharacterScore>();
            if (result) {
                characterScoreList = param.GetSFSArray("characterScoreList");
                // A null array on success leaves the list empty instead of failing.
                if (characterScoreList != null) {
                    for (int i = 0; i < characterScoreList.Count; i++) {
                        // Each element is cast to CharacterScore. An element of another type
                        // throws InvalidCastException, and then the callback is not reached.
                        resultList.Add((CharacterScore)characterScoreList.GetClass(i));
                    }
                }
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive getFriendPvpRankRs param: result=" + result + ", description=" + description
                    + ", characterScoreList=" + LogUtility.listToString<CharacterScore>(resultList) + "]");
            }
            if (onGetFriendPvPRankRs != null) {
                onGetFriendPvPRankRs(result, description, resultList);
            }
        }

        public void setOnGetTopPvPRankRs(OnGetTopPvPRankRs onGetTopPvPRankRs) {
            this.onGetTopPvPRankRs = onGetTopPvPRankRs;
        }

        /// <summary>
        /// Parses exactly like the friend ranking, differing only in command and callback. Keep
        /// changes to element handling in step across all three rank parsers.
        /// </summary>
        private void parseGetTopPvpRankRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            ISFSArray characterScoreList = null;
            List<CharacterScore> resultList = new List<CharacterScore>();
            if (result) {
                characterScoreList = param.GetSFSArray("characterScoreList");
                if (characterScoreList != null) {
                    for (int i = 0; i < characterScoreList.Count; i++) {
                        resultList.Add((CharacterScore)characterScoreList.GetClass(i));
                    }
                }
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive  getTopPvpRankRs param: result=" + result + ", description=" + description
                    + ", characterScoreList=" + LogUtility.listToString<CharacterScore>(resultList) + "]");
            }
            if (onGetTopPvPRankRs != null) {
                onGetTopPvPRankRs(result, description, resultList);
            }
        }

        public void setOnGetMyPvPRankRs(OnGetMyPvPRankRs onGetMyPvPRankRs) {
            this.onGetMyPvPRankRs = onGetMyPvPRankRs;
        }

        /// <summary>
        /// Parsed exactly like the friend and top rankings, including the empty-list fallback.
        /// </summary>
        private void parseGetMyPvpRankRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            ISFSArray characterScoreList = null;
            List<CharacterScore> resultList = new List<CharacterScore>();
            if (result) {
                characterScoreList = param.GetSFSArray("characterScoreList");
                if (characterScoreList != null) {
                    for (int i = 0; i < characterScoreList.Count; i++) {
                        resultList.Add((CharacterScore)characterScoreList.GetClass(i));
                    }
                }
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive  getMyPvpRankRs param: result=" + result + ", description=" + description
                    + ", characterScoreList=" + LogUtility.listToString<CharacterScore>(resultList) + "]");
            }
            if (onGetMyPvPRankRs != null) {
                onGetMyPvPRankRs(result, description, resultList);
            }
        }

        public void setOnEndPvPBattleRs(OnEndPvPBattleRs onEndPvPBattleRs) {
            this.onEndPvPBattleRs = onEndPvPBattleRs;
        }

        /// <summary>
        /// On success both pvpRank and pvpScore are read. On failure both stay 0, which a handler
        /// cannot tell apart from a real rank or score of 0 without checking result.
        /// </summary>
        private void parseEndPvpBattleRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            int pvpRank = 0;
            int pvpScore = 0;
            if (result) {
                pvpRank = param.GetInt("pvpRank");
                pvpScore = param.GetInt("pvpScore");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive  endPvpBattleRs param: result=" + result
                    + ", description=" + description + ", pvpRank=" + pvpRank.ToString() + ", pvpScore=" + pvpScore.ToString() + "]");
            }
            if (onEndPvPBattleRs != null) {
                onEndPvPBattleRs(result, description, pvpRank, pvpScore);
            }
        }

        public void setOnStartPvPBattleRs(OnStartPvPBattleRs onStartPvPBattleRs) {
            this.onStartPvPBattleRs = onStartPvPBattleRs;
        }

        private void parseStartPvpBattleRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            int currentPvpEnergy = 0 ;
            // The default is a new instance so that the debug log's ToString call has an object on
            // failure. On success it is replaced by the object read from "pvpCharacter".
            PvpCharacter pvpCharacter = new PvpCharacter();
            string lastUpdatePvpEnergy = string.Empty;
            if (result) {
                currentPvpEnergy = param.GetInt("currentPvpEnergy");
                // Throws InvalidCastException if the "pvpCharacter" value is not a PvpCharacter,
                // and the callback is then not reached.
                pvpCharacter = (PvpCharacter)param.GetClass("pvpCharacter");
                lastUpdatePvpEnergy = param.GetUtfString("lastUpdatePvpEnergy");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemListener [receive  startPvpBattleRs param: result=" + result
                    + ", description=" + description + ", currentPvpEnergy=" + currentPvpEnergy.ToString() + ",lastUpdatePvpEnergy= " + lastUpdatePvpEnergy
                    + ", pvpCharacter=" + pvpCharacter.ToString() + "]");
            }
            if (onStartPvPBattleRs != null) {
                onStartPvPBattleRs(result, description, currentPvpEnergy, lastUpdatePvpEnergy, pvpCharacter);
            }
         }

    }//class
}//namespace
