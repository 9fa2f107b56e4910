/*
 * Builds item-code requests and sends them to the server extension. One request carries the
 * player's code under "itemCode"; the other has no parameters and asks for the item code system's
 * status. Both log in debug mode before sending and return the bool that the inherited sendMessage
 * gives back. ItemCodeSystemListener parses commands named like these with an "Rs" suffix.
 */
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.itemCodeSystem
{
	public class ItemCodeSystemHandler : BaseSystemHandler
	{
		public ItemCodeSystemHandler()
		{
		}

		public bool sendClaimItemCode(string itemCode)
		{
			bool result;
			SFSObject messageParams;
			ExtensionRequest nextMessage;

			messageParams = SFSObject.NewInstance();
			messageParams.PutUtfString("itemCode", itemCode);

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemHandler [sendClaimItemCode send claimItemCode message: itemCode=" + itemCode + "]");
			}

			nextMessage = new ExtensionRequest("claimItemCode", messageParams);
			result = sendMessage(nextMessage);

			return result;
		}

		public bool sendGetItemCodeSysStatus()
		{
			bool result;
			SFSObject messageParams;
			ExtensionRequest nextMessage;

			messageParams = SFSObject.NewInstance();

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemHandler [sendGetItemCodeSysStatus send getItemCodeSysStatus message:]");
			}

			nextMessage = new ExtensionRequest("getItemCodeSysStatus", messageParams);
			result = sendMessage(nextMessage);

			return result;
		}
	}
}
