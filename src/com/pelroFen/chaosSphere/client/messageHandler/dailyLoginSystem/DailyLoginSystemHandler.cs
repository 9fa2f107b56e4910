
/*
 * Sends the daily login and social share reward requests. Each method builds an SFSObject, logs
 * the command in debug mode, passes an ExtensionRequest named after the action to the inherited
 * sendMessage, and returns what that returns. Five of the six requests carry an empty payload, so
 * the command name alone selects the action on the server. Only sendClaimDailyShareSocialReward
 * sends data, and no replies are handled here.
 */
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Requests;
using Sfs2X.Logging;

namespace com.pelroFen.chaosSphere.client.messageHandler.dailyLoginSystem
{
	public class DailyLoginSystemHandler : BaseSystemHandler
	{
		public DailyLoginSystemHandler ()
		{

		}

		/// <summary>
		/// Sends "claimDailyLogin2Reward", which is a separate server command from the
		/// "claimDailyLoginReward" request sent below.
		/// </summary>
		public bool sendClaimDailyLogin2Reward() {
			ISFSObject senObj = SFSObject.NewInstance ();
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":DailyLoginSystemHandler [sendClaimDailyLogin2Reward send claimDailyLogin2Reward message: ]");
			}
			
			return sendMessage (new ExtensionRequest("claimDailyLogin2Reward",senObj));
		}

		/// <summary>
		/// Sends "getDailyLogin2RewardList" with an empty payload.
		/// </summary>
		public bool sendGetDailyLogin2RewardList() {
			ISFSObject senObj = SFSObject.NewInstance ();
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":DailyLoginSystemHandler [sendGetDailyLogin2RewardList send getDailyLogin2RewardList message: ]");
			}
			
			return sendMessage (new ExtensionRequest("getDailyLogin2RewardList",senObj));
		}

		/// <summary>
		/// Sends "randomDailyLoginReward" with no arguments.
		/// </summary>
		public bool sendRandomDailyLoginReward() {
			ISFSObject senObj = SFSObject.NewInstance ();
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":DailyLoginSystemHandler [sendRandomDailyLoginReward send randomDailyLoginReward message: ]");
			}
			
			return sendMessage (new ExtensionRequest("randomDailyLoginReward",senObj));
		}

		public bool sendClaimDailyLoginReward() {
			ISFSObject senObj = SFSObject.NewInstance ();
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":DailyLoginSystemHandler [sendClaimDailyLoginReward send claimDailyLoginReward message:]");
			}
			
			return sendMessage (new ExtensionRequest("claimDailyLoginReward",senObj));
		}

		/// <summary>
		/// Sends "claimPlutusDailyLoginReward", which is a separate command from the other claim
		/// requests.
		/// </summary>
		public bool sendClaimPlutusDailyLoginReward() {
			ISFSObject senObj = SFSObject.NewInstance ();
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":DailyLoginSystemHandler [sendClaimPlutusDailyLoginReward send claimPlutusDailyLoginReward message: ]");
			}
			
			return sendMessage (new ExtensionRequest("claimPlutusDailyLoginReward",senObj));
		}

		/// <summary>
		/// The three strings are sent unchanged under the keys "postId", "token" and "socialType".
		/// The debug line prints none of them, so this method never writes the token to the textbox
		/// log.
		/// </summary>
		public bool sendClaimDailyShareSocialReward(string postId,string token,string socialType) {
			ISFSObject senObj = SFSObject.NewInstance ();
			senObj.PutUtfString("postId",postId);
			senObj.PutUtfString("token",token);
			senObj.PutUtfString("socialType",socialType);
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":DailyLoginSystemHandler [sendClaimDailyShareSocialReward send claimDailyShareSocialReward message: ]");
			}
			
			return sendMessage (new ExtensionRequest("claimDailyShareSocialReward",senObj));
		}
	}
}
