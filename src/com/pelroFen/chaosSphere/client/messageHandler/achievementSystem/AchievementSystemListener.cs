/*
 * Receives the server's achievement replies, turns each into typed values and hands them to a
 * callback the caller registered. registerEventListener subscribes onExtensionResponse to
 * extension responses, and that method routes each reply by its "cmd" name to one of three parse
 * methods. Each parser reads a "result" string and a "description" and deserializes the payload
 * only when the result is a success. It then logs in debug mode and calls its callback if one is
 * set. A setter must be called before its reply arrives; otherwise that reply is parsed and
 * dropped.
 */
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.achievementSystem
{
    public class AchievementSystemListener : BaseSystemListener
    {
        /// <summary>
        /// All three delegate types share the shape (result, description, payload), where result is
        /// true only when the server sent "success".
        /// </summary>
        public delegate void OnClaimableAchievementRs(bool result, string description, Quest achievement);
        public delegate void OnCompleteAchievementRs(bool result, string description, CompletedAchievement completedAchievement);
        public delegate void OnGetAchievementListRs(bool result, string description, List<Quest> achievementList);

        /// <summary>
        /// Each field holds at most one subscriber: calling the setter again replaces it, and
        /// passing null silences that reply.
        /// </summary>
        private OnClaimableAchievementRs onClaimableAchievementRs;
        private OnGetAchievementListRs onGetAchievementListRs;
        private OnCompleteAchievementRs onCompleteAchievementRs;

        public override void registerEventListener(Sfs2X.SmartFox smartFox)
        {
            // The base registration runs first, and then this listener adds its own handler for
            // extension responses.
            base.registerEventListener(smartFox);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
        }

        public override void onExtensionResponse(BaseEvent evt)
        {
            // Commands other than the three names below match no branch and are ignored.
            string cmd = (string)evt.Params["cmd"];
            if (cmd == "getAchievementListRs")
            {
                parseGetAchievementListRs(evt);
            }
            else if (cmd == "completeAchievementRs")
            {
                parseCompleteAchievementRs(evt);
            }
            else if (cmd == "claimableAchievementRs")
            {
                parseClaimableAchievementRs(evt);
            }
        }
        
        public void setOnClaimableAchievementRs(OnClaimableAchievementRs onClaimableAchievementRs)
        {
            this.onClaimableAchievementRs = onClaimableAchievementRs;
        }
        private void parseClaimableAchievementRs(BaseEvent evt)
        {
            // The params entry is cast to SFSObject, so every parser needs a params object on the
            // event.
            ISFSObject responseParams = (SFSObject)(evt.Params["params"]);
            // Any value other than exactly "success" counts as a failure.
            bool result = responseParams.GetUtfString("result") == "success";
            string description = responseParams.GetUtfString("description");
            // On failure the callback still receives a new empty Quest rather than null, so the
            // debug log's toString call and subscribers can use it without a null check.
            Quest achievement = new Quest();
            if (result)
            {
                // GetClass returns the server's serialized class object, which must be a Quest for
                // this cast to succeed.
                achievement = (Quest)responseParams.GetClass("achievement");
            }
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AchievementSystemListener [receive claimableAchievementRs param: result=" + result + ", description=" + description + ", achievement=" + achievement.toString() + "]");
            if (onClaimableAchievementRs != null)
            {
                onClaimableAchievementRs(result, description, achievement);
            }
        }

        public void setOnCompleteAchievementRs(OnCompleteAchievementRs onCompleteAchievementRs)
        {
            this.onCompleteAchievementRs = onCompleteAchievementRs;
        }
        private void parseCompleteAchievementRs(BaseEvent evt)
        {
            ISFSObject responseParams = (SFSObject)(evt.Params["params"]);
            bool result = responseParams.GetUtfString("result") == "success";
            string description = responseParams.GetUtfString("description");
            // As with claimable replies, a failure leaves this default CompletedAchievement in
            // place of the server's object.
            CompletedAchievement completedAchievement = new CompletedAchievement();
            if (result)
            {
                completedAchievement = (CompletedAchievement)responseParams.GetClass("completedAchievement");
            }
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AchievementSystemListener [receive completeAchievementRs param: result=" + result + ", description=" + description + ", completedAchievement=" + completedAchievement.toString() + "]");
            if (onCompleteAchievementRs != null)
            {
                onCompleteAchievementRs(result, description, completedAchievement);
            }
        }

        public void setOnGetAchievementListRs(OnGetAchievementListRs onGetAchievementListRs)
        {
            this.onGetAchievementListRs = onGetAchievementListRs;
        }
        private void parseGetAchievementListRs(BaseEvent evt)
        {
            ISFSObject responseParams = (SFSObject)(evt.Params["params"]);
            bool result = responseParams.GetUtfString("result") == "success";
            string description = responseParams.GetUtfString("description");
            List<Quest> achievementList = new List<Quest>();
            // The array is read before result is checked, but it is only walked on success; a
            // failure therefore hands the callback an empty list.
            ISFSArray achievementListArray = responseParams.GetSFSArray("achievementList");
            if (result)
            {
                // Items keep the server's order: for an array of three quests, indices 0, 1 and 2
                // are cast and appended in turn.
                for (int i = 0; i < achievementListArray.Size(); i++)
                {
                    achievementList.Add((Quest)achievementListArray.GetClass(i));
                }
            }
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AchievementSystemListener [receive getAchievementListRs param: result=" + result + ", description=" + description + ", achievementList=" + LogUtility.listToString(achievementList) + "]");
            if (onGetAchievementListRs != null)
            {
                onGetAchievementListRs(result, description, achievementList);
            }
        }
    }
}
