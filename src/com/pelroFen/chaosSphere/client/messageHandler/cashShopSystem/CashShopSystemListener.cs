/*
 * Receives the server's cash shop replies and turns each one into a typed callback for client
 * code. After registerEventListener subscribes onExtensionResponse to extension responses, each
 * event is routed by its "cmd" string to one parse method, and commands not listed are ignored.
 * Each parser reads "result" and "description", pulls further fields (for most replies only on
 * success), logs in debug mode, and then invokes the one delegate stored through the matching
 * setter, if any. The stored delegates are the only state, so a callback set after a reply has
 * arrived never sees that reply.
 */
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.cashShopSystem {
	public class CashShopSystemListener: BaseSystemListener {
		//Define callback method type
		public delegate void OnBuyItemPackWithCashRs( bool result, string description, List<Gift> changedGiftList );
		//Event
		private OnBuyItemPackWithCashRs onBuyItemPackWithCashRs;

		//Define callback method type
		public delegate void OnReserveCashItemPackRs( bool result, string description, int reserveAmount );
		//Event
		private OnReserveCashItemPackRs onReserveCashItemPackRs;

		//Define callback method type
		public delegate void OnCancelBuyCashItemRs( bool result, string description );
		//Event
		private OnCancelBuyCashItemRs oncancelBuyCashItemRs;

		//Define callback method type
		public delegate void OnBuyItemPackWithGemRs( bool result, string description, int currentGem, List<Gift> changedGiftList );
		//Event
		private OnBuyItemPackWithGemRs onBuyItemPackWithGemRs;

		//Define callback method type
		public delegate void OnBuyItemWithGemRs( bool result, string description, int currentGem, List<Gift> changedGiftList );
		//Event
		private OnBuyItemWithGemRs onBuyItemWithGemRs;

		//====================================
		//=== buyLackIngredientWithGemRs =====
		//====================================
		public delegate void OnBuyLackIngredientWithGemRs( bool result, string description, int currentGem, List<Inventory> changedInventoryList );
		private OnBuyLackIngredientWithGemRs onBuyLackIngredientWithGemRs;

		public CashShopSystemListener() {
		}

		/// <summary>
		/// The base registration runs first. No reply reaches the parse methods until this method
		/// has been called.
		/// </summary>
		public override void registerEventListener( SmartFox smartFox ) {
			base.registerEventListener( smartFox );
			smartFox.AddEventListener( SFSEvent.EXTENSION_RESPONSE, onExtensionResponse );
		}

		public override void onExtensionResponse( BaseEvent evt ) {
			// The comparisons are exact and case-sensitive, so for example "BuyItemWithGemRs"
			// matches no branch and the event is dropped here.
			string cmd = ( string )evt.Params[ "cmd" ];
			if( cmd == "buyItemWithGemRs" ) {
				parseBuyItemWithGemRs( evt );
			}
			else if( cmd == "buyItemPackWithGemRs" ) {
				parseBuyItemPackWithGemRs( evt );
			}
			else if( cmd == "buyItemPackWithCashRs" ) {
				parseBuyItemPackWithCashRs( evt );
			}
			else if( cmd == "buyLackIngredientWithGemRs" ) {
				parseBuyLackIngredientWithGemRs( evt );
			}
			else if( cmd == "reserveCashItemPackRs" ) {
				parseReserveCashItemPackRs( evt );
			}
			else if( cmd == "cancelBuyCashItemRs" ) {
				parseCancelBuyCashItemRs( evt );
			}
		}

		/// <summary>
		/// Assignment replaces rather than adds, so only the latest handler is kept. Passing null
		/// turns the callback off, because the parser checks for null before invoking.
		/// </summary>
		public void setOnBuyLackIngredientWithGemRs( OnBuyLackIngredientWithGemRs onBuyLackIngredientWithGemRs ) {
			this.onBuyLackIngredientWithGemRs = onBuyLackIngredientWithGemRs;
		}

		public void parseBuyLackIngredientWithGemRs( BaseEvent evt ) {
			ISFSObject recieveParams = ( SFSObject )evt.Params[ "params" ];
			// result is true only when the server sends exactly "success"; any other value, such
			// as "fail", counts as failure.
			bool result = recieveParams.GetUtfString( "result" ) == "success";
			string description = recieveParams.GetUtfString( "description" );

			// On failure the callback receives -1 and an empty list, so handlers always get a
			// non-null list.
			int currentGem = -1;
			List<Inventory> changedInventoryList = new List<Inventory>();
			if( result ) {
				currentGem = recieveParams.GetInt( "currentGem" );

				ISFSArray changedInventoryListObjects = recieveParams.GetSFSArray( "changedInventoryList" );
				// Each element is deserialized through GetClass and cast to Inventory, and an
				// element of another class throws InvalidCastException. For example, a success
				// reply with three entries yields a three-item list; on failure this block is
				// skipped.
				for( int i = 0; i < changedInventoryListObjects.Size(); i++ ) {
					changedInventoryList.Add( ( Inventory )changedInventoryListObjects.GetClass( i ) );
				}
			}

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CashShopSystemListener [" +
					"receive buyLackIngredientWithGemRs " +
					"param: result=" + result + ", " +
					"description=" + description + ", " +
					"currentGem=" + currentGem + ", " +
					"changedInventoryList=" + LogUtility.listToString( changedInventoryList ) + "]" );
			}

			// Without a registered handler the parsed data is simply discarded after logging.
			if( onBuyLackIngredientWithGemRs != null ) {
				onBuyLackIngredientWithGemRs( result, description, currentGem, changedInventoryList );
			}
		}

		public void setOnBuyItemPackWithCashRs( OnBuyItemPackWithCashRs onBuyItemPackWithCashRs ) {
			this.onBuyItemPackWithCashRs = onBuyItemPackWithCashRs;
		}

		private void parseBuyItemPackWithCashRs( BaseEvent evt ) {
			ISFSObject recieveParams = ( SFSObject )evt.Params[ "params" ];
			bool result = recieveParams.GetUtfString( "result" ) == "success";
			string description = recieveParams.GetUtfString( "description" );

			// This reply carries no gem balance, so only the gift list is filled on success.
			List<Gift> changedGiftList = new List<Gift>();
			if( result ) {
				ISFSArray changedGiftListObjects = recieveParams.GetSFSArray( "changedGiftList" );
				for( int i = 0; i < changedGiftListObjects.Size(); i++ ) {
					changedGiftList.Add( ( Gift )changedGiftListObjects.GetClass( i ) );
				}
			}

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CashShopSystemListener [" +
					"receive buyItemPackWithCashRs " +
					"param: result=" + result + ", " +
					"description=" + description + ", " +
					"changedGiftList=" + LogUtility.listToString( changedGiftList ) + "]" );
			}

			if( onBuyItemPackWithCashRs != null ) {
				onBuyItemPackWithCashRs( result, description, changedGiftList );
			}
		}

		public void setOnReserveCashItemPackRs( OnReserveCashItemPackRs onReserveCashItemPackRs ) {
			this.onReserveCashItemPackRs = onReserveCashItemPackRs;
		}

		private void parseReserveCashItemPackRs( BaseEvent evt ) {
			ISFSObject recieveParams = ( SFSObject )evt.Params[ "params" ];
			bool result = recieveParams.GetUtfString( "result" ) == "success";
			string description = recieveParams.GetUtfString( "description" );

			// Unlike the other parsers, this one reads reserveAmount whether or not result is
			// success, so the callback receives the reply's value on failures too.
			int reserveAmount = recieveParams.GetInt( "reserveAmount" );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CashShopSystemListener [" +
					"receive ReserveCashItemPackRs " +
					"param: result=" + result + ", " +
					"description=" + description + ", " +
					"reserveAmount=" + reserveAmount + "]" );
			}

			if( onReserveCashItemPackRs != null ) {
				onReserveCashItemPackRs( result, description, reserveAmount );
			}
		}

		public void setOnCancelBuyCashItemRs( OnCancelBuyCashItemRs oncancelBuyCashItemRs ) {
			this.oncancelBuyCashItemRs = oncancelBuyCashItemRs;
		}

		/// <summary>
		/// Only result and description are parsed. This is the reply to the request that
		/// sendCancelReserveCashItemPack sends under "cancelBuyCashItem".
		/// </summary>
		private void parseCancelBuyCashItemRs( BaseEvent evt ) {
			ISFSObject recieveParams = ( SFSObject )evt.Params[ "params" ];
			bool result = recieveParams.GetUtfString( "result" ) == "success";
			string description = recieveParams.GetUtfString( "description" );

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CashShopSystemListener [" +
					"receive cancelBuyCashItemRs " +
					"param: result=" + result + ", " +
					"description=" + description + "]" );
			}

			if( oncancelBuyCashItemRs != null ) {
				oncancelBuyCashItemRs( result, description );
			}
		}

		public void setOnBuyItemPackWithGemRs( OnBuyItemPackWithGemRs onBuyItemPackWithGemRs ) {
			this.onBuyItemPackWithGemRs = onBuyItemPackWithGemRs;
		}

		private void parseBuyItemPackWithGemRs( BaseEvent evt ) {
			ISFSObject recieveParams = ( SFSObject )evt.Params[ "params" ];
			bool result = recieveParams.GetUtfString( "result" ) == "success";
			string description = recieveParams.GetUtfString( "description" );

			// This follows the same pattern as the lack-ingredient reply but uses Gift objects:
			// currentGem stays -1 and the list stays empty unless result is success.
			int currentGem = -1;
			List<Gift> changedGiftList = new List<Gift>();
			if( result ) {
				currentGem = recieveParams.GetInt( "currentGem" );

				ISFSArray changedGiftListObjects = recieveParams.GetSFSArray( "changedGiftList" );
				for( int i = 0; i < changedGiftListObjects.Size(); i++ ) {
					changedGiftList.Add( ( Gift )changedGiftListObjects.GetClass( i ) );
				}
			}

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CashShopSystemListener [" +
					"receive buyItemPackWithGemRs " +
					"param: result=" + result + ", " +
					"description=" + description + ", " +
					"currentGem=" + currentGem + ", " +
					"changedGiftList=" + LogUtility.listToString( changedGiftList ) + "]" );
			}

			if( onBuyItemPackWithGemRs != null ) {
				onBuyItemPackWithGemRs( result, description, currentGem, changedGiftList );
			}
		}

		public void setOnBuyItemWithGemRs( OnBuyItemWithGemRs onBuyItemWithGemRs ) {
			this.onBuyItemWithGemRs = onBuyItemWithGemRs;
		}

		private void parseBuyItemWithGemRs( BaseEvent evt ) {
			ISFSObject recieveParams = ( SFSObject )evt.Params[ "params" ];
			bool result = recieveParams.GetUtfString( "result" ) == "success";
			string description = recieveParams.GetUtfString( "description" );

			// This has the same shape as the pack reply above. The two differ only in the command
			// that routes here and in which delegate is invoked.
			int currentGem = -1;
			List<Gift> changedGiftList = new List<Gift>();
			if( result ) {
				currentGem = recieveParams.GetInt( "currentGem" );

				ISFSArray changedGiftListObjects = recieveParams.GetSFSArray( "changedGiftList" );
				for( int i = 0; i < changedGiftListObjects.Size(); i++ ) {
					changedGiftList.Add( ( Gift )changedGiftListObjects.GetClass( i ) );
				}
			}

			if( isDebugMode() ) {
				LogMsgInTextbox( LogUtility.getCurrentDateTimeString() + ":" + "CashShopSystemListener [" +
					"receive buyItemWithGemRs " +
					"param: result=" + result + ", " +
					"description=" + description + ", " +
					"currentGem=" + currentGem + ", " +
					"changedGiftList=" + LogUtility.listToString( changedGiftList ) + "]" );
			}

			if( onBuyItemWithGemRs != null ) {
				onBuyItemWithGemRs( result, description, currentGem, changedGiftList );
			}
		}
	}
}
