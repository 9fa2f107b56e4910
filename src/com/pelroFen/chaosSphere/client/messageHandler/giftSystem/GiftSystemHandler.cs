/*
 * Sends gift-related requests to the server extension. Each method builds an SFSObject payload,
 * logs a timestamped line when debug mode is on, and returns the result of the inherited
 * sendMessage for an ExtensionRequest. getGiftList and takeFreeGemBySeeingAd send an empty
 * payload. The take methods name the character, and for a single gift also its id.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.giftSystem
{
	public class GiftSystemHandler : BaseSystemHandler
	{
		public GiftSystemHandler ()
		{
		}

		public bool sendTakeAllGift (int characterId)
		{		
			ISFSObject data = SFSObject.NewInstance ();
			data.PutInt ("characterId", characterId);
			
			if (isDebugMode ()) {
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":GiftSystemHandler.sendTakeAllGift characterId=" + characterId);
			}
			return sendMessage (new ExtensionRequest ("takeAllGift", data));		
		}

		public bool sendGetGiftList ()
		{		
			ISFSObject data = SFSObject.NewInstance ();
			
			if (isDebugMode ()) {
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":GiftSystemHandler.sendGetGiftList");
			}
			return sendMessage (new ExtensionRequest ("getGiftList", data));		
		}

		/// <summary>
		/// giftId is written with PutLong, so it travels as a 64-bit value; an int argument widens
		/// to long here.
		/// </summary>
		public bool sendTakeGift (int characterId, long giftId)
		{		
			ISFSObject data = SFSObject.NewInstance ();
			data.PutInt ("characterId", characterId);
			data.PutLong ("giftId", giftId);
			
			if (isDebugMode ()) {
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":GiftSystemHandler.sendTakeGift characterId=" + characterId + ", giftId=" + giftId);
			}
			return sendMessage (new ExtensionRequest ("takeGift", data));		
		}

		
		public bool sendTakeFreeGemBySeeingAd(){		
			ISFSObject data = SFSObject.NewInstance ();
			
			if (isDebugMode ()) {
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":GiftSystemHandler.sendTakeFreeGemBySeeingAd");
			}
			return sendMessage (new ExtensionRequest ("takeFreeGemBySeeingAd", data));		
		}
	}
}
