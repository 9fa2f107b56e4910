/*
 * Sends a "useItemVoucher" extension request carrying the inventory id of the voucher item. It
 * logs the request in debug mode and returns sendMessage's bool.
 */
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.voucherSystem
{
	public class VoucherSystemHandler : BaseSystemHandler
	{	
		public VoucherSystemHandler() : base()
		{
		}

		public bool sendUseItemVoucher (int invId)
		{
			SFSObject sendObj = SFSObject.NewInstance();
			sendObj.PutInt("invId", invId);
			
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":VoucherSystemHandler [sendUseItemVoucher send useItemVoucher message: invId=" + invId + "]");
			}
			
			return sendMessage(new ExtensionRequest("useItemVoucher", sendObj));
		}
	}
}
