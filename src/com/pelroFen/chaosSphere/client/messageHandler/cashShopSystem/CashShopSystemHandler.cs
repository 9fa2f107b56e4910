/*
 * Builds the client's cash shop requests and sends them to the server extension. Each public
 * method packs its arguments into a new SFSObject under fixed keys. In debug mode it also writes a
 * timestamped line to the debug textbox. It then wraps the object in an ExtensionRequest named
 * after the command and returns whatever the inherited sendMessage reports. No state is kept
 * between calls, so the methods can be called in any order, and replies arrive separately as the
 * "...Rs" commands that CashShopSystemListener parses.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.cashShopSystem {
	public class CashShopSystemHandler: BaseSystemHandler {

		public CashShopSystemHandler() {
		}

		//======================================
		//========== BuyItemWithGem ============
		//======================================
		public bool sendBuyItemWithGem( int characterId, int shopId, List<ItemAmount> buyItemList ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );
			sfso.PutInt( "shopId", shopId );

			// Each ItemAmount is added with AddClass, so the server receives typed objects rather
			// than flat fields. For example, two entries give a two-element "buyItemList", and an
			// empty list still sends an empty array. A null list throws at the foreach before
			// anything is sent.
			ISFSArray isfsArrBuyItemList = new SFSArray();
			foreach( ItemAmount itemAmount in buyItemList ) {
				isfsArrBuyItemList.AddClass( itemAmount );
			}
			sfso.PutSFSArray( "buyItemList", isfsArrBuyItemList );

			// The log string, including the list formatting, is only built when debug mode is on,
			// so ordinary sends skip the concatenation.
			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "ShoptSystemHandler [" +
					"sendBuyItemWithGem " +
					"send buyItemWithGem message: " +
					"characterId=" + characterId + ", " +
					"shopId=" + shopId + ", " +
					"buyItemList=" + LogUtility.listToString( buyItemList ) + "]" );
			}

			// The command name is what the server extension dispatches on, and the listener
			// handles the reply under "buyItemWithGemRs" with a gem count and a gift list.
			ExtensionRequest req = new ExtensionRequest( "buyItemWithGem", sfso );
			return sendMessage( req );
		}

		//========================================
		//========== BuyItemPackWithGem ==========
		//========================================
		public bool sendBuyItemPackWithGem( int characterId, int shopId, int itemPackId ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );
			sfso.PutInt( "shopId", shopId );
			// A pack is named by a single id, unlike the per-item list sent by sendBuyItemWithGem.
			sfso.PutInt( "itemPackId", itemPackId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "ShoptSystemHandler [" +
					"sendBuyItemPackWithGem " +
					"send buyItemPackWithGem message: " +
					"characterId=" + characterId + ", " +
					"shopId=" + shopId + ", " +
					"itemPackId=" + itemPackId + "]" );
			}

			ExtensionRequest req = new ExtensionRequest( "buyItemPackWithGem", sfso );
			return sendMessage( req );
		}

		//========================================
		//========== BuyItemPackWithCash =========
		//========================================
		public bool sendBuyItemPackWithCash( int characterId, int shopId, int itemPackId, string receiptId ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );
			sfso.PutInt( "shopId", shopId );
			sfso.PutInt( "itemPackId", itemPackId );
			// The receipt id travels as a UTF string next to the pack fields. The matching
			// "buyItemPackWithCashRs" reply is parsed without a gem count.
			sfso.PutUtfString( "receiptId", receiptId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "ShoptSystemHandler [" +
					"sendBuyItemPackWithCash " +
					"send buyItemPackWithCash message: " +
					"characterId=" + characterId + ", " +
					"shopId=" + shopId + ", " +
					"itemPackId=" + itemPackId + ", " +
					"receiptId=" + receiptId + "]" );
			}

			ExtensionRequest req = new ExtensionRequest( "buyItemPackWithCash", sfso );
			return sendMessage( req );
		}

		//========================================
		//========== ReserveCashItemPack =========
		//========================================
		public bool sendReserveCashItemPack( int characterId, int shopId, int itemPackId ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );
			sfso.PutInt( "shopId", shopId );
			sfso.PutInt( "itemPackId", itemPackId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "ShoptSystemHandler [" +
					"sendReserveCashItemPack " +
					"send reserveCashItemPack message: " +
					"characterId=" + characterId + ", " +
					"shopId=" + shopId + ", " +
					"itemPackId=" + itemPackId + "]" );
			}

			// Only the pack is identified here; the listener's "reserveCashItemPackRs" branch
			// reads a reserveAmount from the reply.
			ExtensionRequest req = new ExtensionRequest( "reserveCashItemPack", sfso );
			return sendMessage( req );
		}

		//========================================
		//======== CancelReserveCashItemPack =====
		//========================================
		public bool sendCancelReserveCashItemPack( int characterId, int shopId, int itemPackId ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );
			sfso.PutInt( "shopId", shopId );
			sfso.PutInt( "itemPackId", itemPackId );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "ShoptSystemHandler [" +
					"sendCancelReserveCashItemPack " +
					"send cancelBuyCashItem message: " +
					"characterId=" + characterId + ", " +
					"shopId=" + shopId + ", " +
					"itemPackId=" + itemPackId + "]" );
			}

			// This goes out under the "cancelBuyCashItem" command, the same name the debug line
			// above reports, so its reply lands in the listener's "cancelBuyCashItemRs" branch.
			ExtensionRequest req = new ExtensionRequest( "cancelBuyCashItem", sfso );
			return sendMessage( req );
		}

		//========================================
		//======== BuyLackIngredientWithGem =====
		//========================================
		public bool sendBuyLackIngredientWithGem( int characterId, int shopId, List<ItemAmount> buyItemList ) {
			ISFSObject sfso = SFSObject.NewInstance();
			sfso.PutInt( "characterId", characterId );
			sfso.PutInt( "shopId", shopId );

			// The array is built the same way as in sendBuyItemWithGem, but the listener parses
			// this reply into Inventory entries instead of Gift entries.
			SFSArray sendBuyItemList = new SFSArray();
			foreach( ItemAmount itemAmount in buyItemList ) {
				sendBuyItemList.AddClass( itemAmount );
			}
			sfso.PutSFSArray( "buyItemList", sendBuyItemList );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "ShoptSystemHandler [" +
					"sendBuyLackIngredientWithGem " +
					"send buyLackIngredientWithGem message: " +
					"characterId=" + characterId + ", " +
					"shopId=" + shopId + ", " +
					"buyItemList=" + LogUtility.listToString( buyItemList ) + "]" );
			}

			ExtensionRequest req = new ExtensionRequest( "buyLackIngredientWithGem", sfso );
			return sendMessage( req );
		}
	}
}
