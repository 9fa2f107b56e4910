/*
 * Listens for the "useItemVoucherRs" extension response, decodes the changed inventory item and
 * the voucher code, and hands them to one registered callback. Other commands are ignored.
 */
using System;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.voucherSystem
{
	public class VoucherSystemListener : BaseSystemListener 
	{
		public delegate void OnUseItemVoucherRs(bool result, String description, Inventory inventory, String voucherCode);

		private OnUseItemVoucherRs onUseItemVoucherRs;

		public VoucherSystemListener () 
		{
		}

		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(onExtensionResponse));
		}

		public override void onExtensionResponse (BaseEvent evt)
		{
			String cmd = (string) evt.Params["cmd"];

			if (cmd == "useItemVoucherRs")
			{
				parseUseItemVoucherRs(evt);
			}
		}

		public void setOnUseItemVoucherRs(OnUseItemVoucherRs onUseItemVoucherRs)
		{
			this.onUseItemVoucherRs = onUseItemVoucherRs;
		}
		
		/// <summary>
		/// The inventory starts as a new empty Inventory, so the debug log's ToString has an object
		/// when neither branch replaces it. On success both the changed inventory and the voucher
		/// code are read. On a failure whose description is exactly "itemExpired", only the changed
		/// inventory is read and the voucher code stays empty.
		/// </summary>
		private void parseUseItemVoucherRs (BaseEvent evt)
		{
			ISFSObject responseObject = (SFSObject) evt.Params["params"];
			bool result = responseObject.GetUtfString("result") == "success";
			String description = responseObject.GetUtfString("description");
			Inventory inventory = new Inventory();
			String voucherCode = String.Empty;
			if (result)
			{
				inventory = (Inventory) responseObject.GetClass("changedInventory");
				voucherCode = responseObject.GetUtfString("voucherCode");
			} else if (description == "itemExpired")
			{
				inventory = (Inventory) responseObject.GetClass("changedInventory");
			}

			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() 
					+ ":DungeonSystemListener [receive useItemRs param: result=" + result 
					+ ", description=" + description 
					+ ", changedInventory=" + inventory.ToString() + ", voucherCode=" + voucherCode +"]");
			}
			
			if (onUseItemVoucherRs != null)
			{
				onUseItemVoucherRs(result, description, inventory, voucherCode);
				
			}
		}
	}
}
