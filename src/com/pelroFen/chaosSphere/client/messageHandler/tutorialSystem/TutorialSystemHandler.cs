/*
 * Builds an "updateTutorialProgress" extension request carrying the character id, the progress
 * string and the forceSkip flag. It logs the request in debug mode and returns sendMessage's bool.
 */
using System;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.tutorialSystem
{
	public class TutorialSystemHandler : BaseSystemHandler
	{	
		public TutorialSystemHandler() : base()
		{
		}

		public bool sendUpdateTutorialProgress (int characterId, String tutorialProgress, bool forceSkip)
		{
			SFSObject sendObj = SFSObject.NewInstance();
			sendObj.PutInt("characterId", characterId);
			sendObj.PutUtfString("tutorialProgress", tutorialProgress);
			sendObj.PutBool("forceSkip", forceSkip);
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":TutorialSystemHandler [sendUpdateTutorialProgress characterId=" + characterId
					+ ", tutorialProgress= " + tutorialProgress + ", forceSkip=" + forceSkip + "]");
			}
			
			return sendMessage(new ExtensionRequest("updateTutorialProgress", sendObj));
		}
	}
}
