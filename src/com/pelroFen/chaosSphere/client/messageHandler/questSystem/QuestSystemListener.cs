/*
 * Turns quest-related extension responses into typed callbacks. registerEventListener subscribes
 * onExtensionResponse, which routes each response by "cmd" to one parser. Each parser sets result
 * from an exact "success" match, reads quest, completion or list payloads only on success, logs in
 * debug mode and passes the values to the single callback stored by the matching setter. On
 * failure, object payloads fall back to freshly constructed instances and list payloads to empty
 * lists, so callbacks never receive null for them in that case.
 */
using System.Collections.Generic;
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.questSystem {
    /// <summary>
    /// Keeps one delegate per response type. Each setter replaces the previous delegate, and a null
    /// delegate means the response is parsed and logged but not delivered.
    /// </summary>
    public class QuestSystemListener : BaseSystemListener {

        public delegate void OnClaimableQuestRs(bool result, string description, int characterId, Quest quest);
        public delegate void OnCompleteAllQuestsRs(bool result, string description, List<CompletedQuest> completedQuests, List<CompletedAchievement> completedAchievements);
        public delegate void OnCompleteQuestRs(bool result, string description, CompletedQuest completedQuest);
        public delegate void OnCompleteTitleQuestRs(bool result, string description, CompletedTitleQuest completeTitleQuest);
        public delegate void OnGetQuestListRs(bool result, string description, List<Quest> questList);
        public delegate void OnLevelUpRs(bool result, string description, LevelUpResultData levelUpResultData);

        private OnClaimableQuestRs onClaimableQuestRs;
        private OnGetQuestListRs onGetQuestListRs;
        private OnCompleteQuestRs onCompleteQuestRs;
        private OnLevelUpRs onLevelUpRs;
        private OnCompleteAllQuestsRs onCompleteAllQuestsRs;
        private OnCompleteTitleQuestRs onCompleteTitleQuestRs;

        public QuestSystemListener() {
        }

        public override void registerEventListener(SmartFox smartFox) {
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        /// <summary>
        /// Commands are compared exactly. Unmatched ones, including PvP responses that also reach
        /// this subscription, fall through with no effect.
        /// </summary>
        public override void onExtensionResponse(BaseEvent evt) {
            string cmd = (string)evt.Params["cmd"];
            if (cmd == "getQuestListRs") {
                this.parseGetQuestListRs(evt);
            } else if (cmd == "completeQuestRs") {
                this.parseCompleteQuestRs(evt);
            } else if (cmd == "claimableQuestRs"){
                this.parseClaimableQuestRs(evt);
            } else if (cmd == "completeAllQuestsRs") {
                this.parseCompleteAllQuestsRs(evt);
            } else if (cmd == "completeTitleQuestRs") {
                this.parseCompleteTitleQuestRs(evt);
            }
        }

        public void setOnClaimableQuestRs(OnClaimableQuestRs onClaimableQuestRs) {
            this.onClaimableQuestRs = onClaimableQuestRs;
        }

        /// <summary>
        /// On failure the callback gets characterId 0 and an empty Quest, so result must be checked
        /// before using either.
        /// </summary>
        private void parseClaimableQuestRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            Quest quest = new Quest();
            int characterId = 0;
            if (result) {
                // Throws InvalidCastException if the "quest" value is not a Quest, and the
                // callback is then not reached.
                quest = (Quest)param.GetClass("quest");
                characterId = param.GetInt("characterId");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemListener [receive claimableQuestRs param: result=" + result
                    + ", description=" + description + ", characterId=" + characterId + ", quest=" + quest.toString() + "]");
            }
            if (onClaimableQuestRs != null) {
                onClaimableQuestRs(result, description, characterId, quest);
            }
        }

        public void setOnCompleteQuestRs(OnCompleteQuestRs onCompleteQuestRs) {
            this.onCompleteQuestRs = onCompleteQuestRs;
        }

        private void parseCompleteQuestRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            CompletedQuest completedQuest = new CompletedQuest();
            if (result) {
                completedQuest = (CompletedQuest)param.GetClass("completedQuest");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemListener [receive completeQuestRs param: result=" + result
                    + ", description=" + description + ", completedQuest=" + completedQuest.toString() + "]");
            }
            if (onCompleteQuestRs != null) {
                onCompleteQuestRs(result, description, completedQuest);
            }
        }

        public void setOnGetQuestListRs(OnGetQuestListRs onGetQuestListRs) {
            this.onGetQuestListRs = onGetQuestListRs;
        }

        /// <summary>
        /// The "questList" array is fetched before result is checked but is walked only on success.
        /// On failure the callback receives an empty list.
        /// </summary>
        private void parseGetQuestListRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            List<Quest> questList = new List<Quest>();
            ISFSArray questArray = param.GetSFSArray("questList");
            if (result) {
                for (int i = 0; i < questArray.Size(); i++) {
                    // Each element is cast to Quest. An element of another type throws, and then
                    // no callback runs.
                    questList.Add((Quest)questArray.GetClass(i));
                }
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemListener [receive getQuestListRs param: result=" + result
                    + ", description=" + description + ", questList=" + LogUtility.listToString<Quest>(questList) + "]");
            }
            if (onGetQuestListRs != null) {
                onGetQuestListRs(result, description, questList);
            }
        }

        public void setOnCompleteAllQuestsRs(OnCompleteAllQuestsRs onCompleteAllQuestsRs) {
            this.onCompleteAllQuestsRs = onCompleteAllQuestsRs;
        }

        /// <summary>
        /// Both arrays are fetched up front and walked only on success, quests first and then
        /// achievements. The two lists are independent, and either may be empty.
        /// </summary>
        private void parseCompleteAllQuestsRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            List<CompletedQuest> completedQuests =  new List<CompletedQuest>();
            ISFSArray completedQuestArray = param.GetSFSArray("completedQuests");
            List<CompletedAchievement> completedAchievements = new List<CompletedAchievement>();
            ISFSArray completedAchievementArray = param.GetSFSArray("completedAchievements");
            if (result) {
                for (int i = 0; i < completedQuestArray.Size(); i++) {
                    completedQuests.Add((CompletedQuest)completedQuestArray.GetClass(i));
                }
                // Uses its own index so the achievement count is unrelated to the quest count; for
                // example, 3 quests and 0 achievements give lists of 3 and 0.
                for (int j = 0; j < completedAchievementArray.Size(); j++) {
                    completedAchievements.Add((CompletedAchievement)completedAchievementArray.GetClass(j));
                }
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemListener [receive completeAllQuestRs param: result=" + result
                    + ", description=" + description + ", completeQuests=" + LogUtility.listToString<CompletedQuest>(completedQuests) 
                    + ",completedAchievements=" + LogUtility.listToString(completedAchievements) + "]");
            }
            if (onCompleteAllQuestsRs != null) {
                onCompleteAllQuestsRs(result, description, completedQuests, completedAchievements);
            }
        }

        public void setOnCompleteTitleQuestRs(OnCompleteTitleQuestRs onCompleteTitleQuestRs) {
            this.onCompleteTitleQuestRs = onCompleteTitleQuestRs;
        }

        /// <summary>
        /// A title quest completion arrives as a single object. The empty CompletedTitleQuest
        /// default keeps the debug log's toString call working on failure.
        /// </summary>
        private void parseCompleteTitleQuestRs(BaseEvent evt) {
            ISFSObject param = (ISFSObject)evt.Params["params"];
            bool result = param.GetUtfString("result") == "success";
            string description = param.GetUtfString("description");
            CompletedTitleQuest completedTitleQuest = new CompletedTitleQuest();
            if (result) {
                // Throws InvalidCastException if the value is not a CompletedTitleQuest, and the
                // callback is then not reached.
                completedTitleQuest = (CompletedTitleQuest)param.GetClass("completedTitleQuest");
            }
            if (isDebugMode()) {
                LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":QuestSystemListener [receive completedTitleQuestRs param: result=" + result
                    + ", description=" + description + ", completedTitleQuest=" + completedTitleQuest.toString() + "]");
            }
            if (onCompleteTitleQuestRs != null) {
                onCompleteTitleQuestRs(result, description, completedTitleQuest);
            }
        }

    }//class
}//namespace
