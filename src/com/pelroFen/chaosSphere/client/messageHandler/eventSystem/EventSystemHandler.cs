/*
 * Sends two event-system requests, one for the current event list and one for the activity reward.
 * Each uses an empty SFSObject payload, logs in debug mode and returns sendMessage's result;
 * replies arrive as getCurrentEventListRs and getActivityRewardRs.
 */
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.client.messageHandler.eventSystem {
	public class EventSystemHandler: BaseSystemHandler {
		public EventSystemHandler(){}

		public bool sendGetCurrentEventList() {
			ISFSObject dataObj = SFSObject.NewInstance();
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EventSystemHandler.sendGetCurrentEventList []");
			}
			return sendMessage(new Sfs2X.Requests.ExtensionRequest("getCurrentEventList", dataObj));
		}

		/// <summary>
		/// The command sent is getActivityReward, which matches the debug text rather than the
		/// method name.
		/// </summary>
		public bool sendActivityReward() {
			ISFSObject dataObj = SFSObject.NewInstance();
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EventSystemHandler.getActivityReward []");
			}
			return sendMessage(new Sfs2X.Requests.ExtensionRequest("getActivityReward", dataObj));
		}
	}
}
