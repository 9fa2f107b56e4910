/*
 * Builds and sends quest requests to the server extension. Each method packs characterId into an
 * SFSObject, adding questId for a single completion, logs it in debug mode and returns whatever
 * sendMessage reports. Replies arrive separately through QuestSystemListener under the same
 * command name with "Rs" appended.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;


namespace com.pelroFen.chaosSphere.client.messageHandler.questSystem {
    public class QuestSystemHandler : BaseSystemHandler{

        public QuestSystemHandler() {
        
        }

        /// <summary>
        /// The return value is sendMessage's result, not the server's answer. The quest list itself
        /// comes later as getQuestListRs.
        /// </summary>
        public bool sendGetQuestList(int characterId) {
            ISFSObject data = new SFSObject();
            data.PutInt("characterId", characterId);
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemHandler [sendGetQuestList send getQuestList message: characterId=" + characterId + "]");
            }
            return sendMessage(new ExtensionRequest("getQuestList", data));
        }

        public bool sendCompleteQuest(int characterId, int questId) {
            ISFSObject data = new SFSObject();
            data.PutInt("characterId", characterId);
            data.PutInt("questId", questId);
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemHandler [sendCompleteQuest send sendCompleteQuest message: characterId=" + characterId
                    + ", questId=" + questId + "]");
            }
            return sendMessage(new ExtensionRequest("completeQuest", data));
        }


        /// <summary>
        /// Sends "completeAllQuests" in the plural although the method name is singular; the
        /// listener handles the reply as "completeAllQuestsRs".
        /// </summary>
        public bool sendCompleteAllQuest(int characterId) {
            ISFSObject data = new SFSObject();
            data.PutInt("characterId", characterId);
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemHandler [sendCompleteAllQuest send sendCompleteAllQuests message: characterId=" + characterId + "]");
            }
            return sendMessage(new ExtensionRequest("completeAllQuests", data));
        }

    }
}
