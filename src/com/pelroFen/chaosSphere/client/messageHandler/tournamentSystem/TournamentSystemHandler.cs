/*
 * Builds and sends the client's tournament requests to the server as SmartFox extension requests.
 * Each send method creates a fresh SFSObject, puts its arguments under fixed key names and logs
 * them when debug mode is on. It then hands the ExtensionRequest to sendMessage and returns that
 * call's boolean. The class keeps no state of its own, so the methods can be called in any order.
 * Some command strings differ from the method names, for example "startTournamentBattle" and
 * "endTournamentBattle".
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X;

namespace com.pelroFen.chaosSphere.client.messageHandler.tournamentSystem
{
    /// <summary>
    /// Send-only counterpart to the response listeners; nothing here waits for or reads a reply.
    /// </summary>
    public class TournamentSystemHandler:BaseSystemHandler
    {
        public TournamentSystemHandler()
            : base()
        {

        }

        /// <summary>
        /// The server identifies the character whose energy is refilled only by "characterId"; no
        /// amount or cost is sent.
        /// </summary>
        public bool sendRefillTournamentEnergy(int characterId)
        {
           
            SFSObject extensionParam = SFSObject.NewInstance();

            extensionParam.PutInt("characterId", characterId);

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendRefillTournamentEnergy send refillTournamentEnergy message: characterId=" + characterId  + "]");
            }

            return sendMessage(new ExtensionRequest("refillTournamentEnergy", extensionParam));
        }

        public bool sendGetUpdateTournamentEnergy(int characterId)
        {
            SFSObject extensionParam = SFSObject.NewInstance();

            extensionParam.PutInt("characterId", characterId);

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendGetUpdateTournamentEnergy send getUpdateTournamentEnergy message: characterId=" + characterId + "]");
            }

            return sendMessage(new ExtensionRequest("getUpdateTournamentEnergy", extensionParam));
        }


        /// <summary>
        /// The filter string is forwarded unchanged under "filter"; this method does not check or
        /// limit its value.
        /// </summary>
        public bool sendGetTopTournamentRank(String filter)
        {
            SFSObject extensionParam = SFSObject.NewInstance();

            extensionParam.PutUtfString("filter", filter);

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendGetTopTournamentRank send getTopTournamentRank message: filter=" + filter + "]");
            }

            return sendMessage(new ExtensionRequest("getTopTournamentRank", extensionParam));
        }

        public bool sendGetMyTournamentRank(int characterId)
        {
            SFSObject extensionParam = SFSObject.NewInstance();

            extensionParam.PutInt("characterId", characterId);

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendGetMyTournamentRank send getMyTournamentRank message: characterId=" + characterId + "]");
            }

            return sendMessage(new ExtensionRequest("getMyTournamentRank", extensionParam));
        }

        /// <summary>
        /// Packs the end-of-battle state into one "endTournamentBattle" request: hp, mp, result
        /// text, score, level and the remaining status effects.
        /// </summary>
        public bool sendEndBattleTournament(int characterId, int currentHp, int currentMp, String battleResult, int score, List<ActiveStatusEffect> activeStatusEffectList, int tournamentLevel)
        {
            SFSObject extensionParam = SFSObject.NewInstance();


            extensionParam.PutInt("characterId", characterId);
            extensionParam.PutInt("currentHp", currentHp);
            extensionParam.PutInt("currentMp", currentMp);
            extensionParam.PutUtfString("battleResult", battleResult);
            extensionParam.PutInt("score", score);
            extensionParam.PutInt("tournamentLevel", tournamentLevel);
            ISFSArray activeStatusEffectArray = new SFSArray();

            // A null list is replaced by an empty one, so "changedStatusEffectList" is always
            // present. For example, passing null sends an empty SFSArray, and the debug log still
            // works.
            if (activeStatusEffectList == null)
            {
                activeStatusEffectList = new List<ActiveStatusEffect>();
            }

            foreach (ActiveStatusEffect activeStatusEffect in activeStatusEffectList)
            {
                // Each effect is added as a serialized class object, in list order.
                activeStatusEffectArray.AddClass(activeStatusEffect);

            }
            extensionParam.PutSFSArray("changedStatusEffectList", activeStatusEffectArray);

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendEndBattleTournament send endBattleTournament message: characterId=" + characterId +
                    " currentHp=" + currentHp +
                    " currentMp=" + currentMp +
                    " battleResult=" + battleResult +
                    " score=" + score +
                    " tournamentLevel=" + tournamentLevel +
                    " changedStatusEffectList=" + LogUtility.listToString<ActiveStatusEffect>(activeStatusEffectList) + "]");
            }

            return sendMessage(new ExtensionRequest("endTournamentBattle", extensionParam));

        }

        public bool sendStartTournament(int characterId)
        {
            SFSObject extensionParam = SFSObject.NewInstance();

            extensionParam.PutInt("characterId", characterId);

            

            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendStartTournament send startTournament message: characterId=" + characterId + "]");
            }

            // The wire command is "startTournamentBattle", not "startTournament"; keep this string
            // in step with the server extension.
            return sendMessage(new ExtensionRequest("startTournamentBattle", extensionParam));
        }

        /// <summary>
        /// Sends an empty parameter object, because the request carries no arguments.
        /// </summary>
        public bool sendGetTournamentHeroes()
        {
            SFSObject extensionParam = SFSObject.NewInstance();



            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendGetTorunamentHeroes send startTournament message:]");
            }

            return sendMessage(new ExtensionRequest("getTournamentHeroes", extensionParam));
        }

        /// <summary>
        /// Also sends an empty parameter object; the return value only reports whether sendMessage
        /// accepted the request.
        /// </summary>
        public bool sendGetSummaryTournamentScore()
        {
            SFSObject extensionParam = SFSObject.NewInstance();



            if (isDebugMode())
            {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":TournamentSystemHandler [sendGetSummaryTournamentScore message:]");
            }

            return sendMessage(new ExtensionRequest("getSummaryTournamentScore", extensionParam));
        }
    }
}
