/*
 * Sends PvP-related extension requests: starting and ending a battle, fetching the caller's, the
 * top and friends' PvP ranks, and updating or refilling PvP energy. Each method builds a new
 * SFSObject, usually holding characterId as an int. It logs the request when debug mode is on and
 * returns the bool from the base class's sendMessage.
 */
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.client.utility;//LogUtility
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.pvpSystem
{
    /// <summary>
    /// Holds no state of its own, so nothing here ties sendEndPvPBattle to an earlier
    /// sendStartPvPBattle; any ordering between the two is up to the callers.
    /// </summary>
    public  class PvpSystemHandler:BaseSystemHandler
    {
        public PvpSystemHandler(): base()
        {
        }

        /// <summary>
        /// enemyLevel is sent as a UTF string, not a number, so whatever text the caller passes is
        /// forwarded unchanged.
        /// </summary>
        public bool sendStartPvPBattle(int characterId,string enemyLevel)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);
            sendMsg.PutUtfString("enemyLevel", enemyLevel);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendStartPvPBattle send startPvPBattle message: characterId=" + characterId + ", enemyLevel=" + enemyLevel + "]");

            // The command strings use the "Pvp" spelling while the method names use "PvP". The
            // string here, not the method name, is what gets sent.
            return sendMessage(new ExtensionRequest("startPvpBattle", sendMsg));
        }



        /// <summary>
        /// battleResult is sent as free text; no allowed values are checked on the client.
        /// </summary>
        public bool sendEndPvPBattle(int characterId,string battleResult)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);
            sendMsg.PutUtfString("battleResult", battleResult);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendEndPvPBattle send endPvPBattle message: characterId=" + characterId + ", battleResult=" + battleResult + "]");


            return sendMessage(new ExtensionRequest("endPvpBattle", sendMsg));
        }

        public bool sendGetMyPvpRank(int characterId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendGetMyPvpRank send getMyPvPRank message: characterId=" + characterId + "]");


            return sendMessage(new ExtensionRequest("getMyPvpRank", sendMsg));
        }


        /// <summary>
        /// The only request here without a character id. The empty SFSObject is still passed, so
        /// the request carries an empty params object.
        /// </summary>
        public bool sendGetTopPvpRank()
        {
            SFSObject sendMsg = SFSObject.NewInstance();

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendGetTopPvpRank send getTopPvPRank message:]");

            return sendMessage(new ExtensionRequest("getTopPvpRank", sendMsg));
        }


        public bool sendGetFriendPvpRank(int characterId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendGetFriendPvpRank send getFriendPvPRank message: characterId=" + characterId + "]");


            return sendMessage(new ExtensionRequest("getFriendPvpRank", sendMsg));
        }


        /// <summary>
        /// Sends only the character id, as an int.
        /// </summary>
        public bool sendGetUpdatePvpEnergy(int characterId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendGetUpdatePvpEnergy send getUpdatePvPEnergy message: characterId=" + characterId + "]");


            return sendMessage(new ExtensionRequest("getUpdatePvpEnergy", sendMsg));
        }


        /// <summary>
        /// Sends only the character id, as an int, under the command "refillPvpEnergy".
        /// </summary>
        public bool sendRefillPvPEnergy(int characterId)
        {
            SFSObject sendMsg = SFSObject.NewInstance();
            sendMsg.PutInt("characterId", characterId);

            if (isDebugMode())
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":PvpSystemHandler [sendRefillPvPEnergy send refillPvPEnergy message: characterId=" + characterId + "]");


           return sendMessage(new ExtensionRequest("refillPvpEnergy", sendMsg));
        }

     

    }
}
