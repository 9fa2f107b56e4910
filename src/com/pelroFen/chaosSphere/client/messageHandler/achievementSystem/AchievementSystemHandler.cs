/*
 * Builds request payloads for the achievement server extension and sends them through the
 * inherited sendMessage, returning its bool; the replies to these commands are handled by
 * AchievementSystemListener.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.client.messageHandler.achievementSystem
{
    public class AchievementSystemHandler : BaseSystemHandler
    {
        public bool sendGetAchievementList()
        {
            // The list request has no fields of its own, so the command name alone selects what
            // the server does.
            SFSObject sfsObject = SFSObject.NewInstance();
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + "AchievementSystemHandler [sendGetAchievementList send getAchievementList message:");
            return sendMessage(new ExtensionRequest("getAchievementList", sfsObject));
        }

        public bool sendCompleteAchievement(int achievementId)
        {
            SFSObject sfsObject = SFSObject.NewInstance();
            // The achievement is identified only by this integer, stored under the "achievementId"
            // key.
            sfsObject.PutInt("achievementId", achievementId);
            if (isDebugMode()) LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":AchievementSystemHandler [sendCompleteAchievement send completeAchievement message: achievementId :" + achievementId + "]");
            return sendMessage(new ExtensionRequest("completeAchievement", sfsObject));
        }
    }
}
