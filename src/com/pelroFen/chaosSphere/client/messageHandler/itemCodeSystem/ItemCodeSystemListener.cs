/*
 * Parses the server's replies about invite rewards and item codes, then passes the results to
 * callbacks set by game code. registerEventListener subscribes onExtensionResponse, which uses the
 * reply's cmd to pick a parse method. Each parse method treats the reply as successful only when
 * result is exactly "success", reads the extra data only in that case, logs in debug mode, and
 * then calls its callback if one is set. Three reply types carry a gift list, one an invite count
 * and one a status string. Callbacks run on failure too, receiving an empty gift list, a zero
 * count or the initial status value.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.itemCodeSystem
{
	/// <summary>
	/// Each reply type has a single callback slot. A setter overwrites it, and setting it to null
	/// turns notification off while parsing and logging continue.
	/// </summary>
	public class ItemCodeSystemListener : BaseSystemListener
	{
		private OnClaimManualInviteRs onClaimManualInviteRs;
		private OnGetManualInviteCountRs onGetManualInviteCountRs;
		private OnClaimSuccessManualInviteRs onClaimSuccessManualInviteRs;
		private OnClaimItemCodeRs onClaimItemCodeRs;
		private OnGetItemCodeSysStatusRs onGetItemCodeSysStatusRs;

		/// <summary>
		/// The three gift delegates share one signature. Their list is never null: it is empty when
		/// the claim failed or the reply had no changedGiftList.
		/// </summary>
		public delegate void OnClaimManualInviteRs(bool result, string description, List<Gift> changedGiftList);
		public delegate void OnGetManualInviteCountRs(bool result, string description, int manualInviteCount);
		public delegate void OnClaimSuccessManualInviteRs(bool result, string description, List<Gift> changedGiftList);
		public delegate void OnClaimItemCodeRs(bool result, string description, List<Gift> changedGiftList);
		public delegate void OnGetItemCodeSysStatusRs(bool result, string description, string status);

		public ItemCodeSystemListener()
		{
		}

		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			// Only the five command names matched in onExtensionResponse are parsed here; any
			// other cmd is left alone.
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}

		public override void onExtensionResponse(BaseEvent evt)
		{
			string cmd = (string)evt.Params["cmd"];

			if (cmd == "claimManualInviteRs")
			{
				parseClaimManualInviteRs(evt);
			}

			else if (cmd == "getManualInviteCountRs")
			{
				parseGetManualInviteCountRs(evt);
			}

			else if (cmd == "claimSuccessManualInviteRs")
			{
				parseClaimSuccessManualInviteRs(evt);
			}

			else if (cmd == "claimItemCodeRs")
			{
				parseClaimItemCodeRs(evt);
			}

			else if (cmd == "getItemCodeSysStatusRs")
			{
				parseGetItemCodeSysStatusRs(evt);
			}
		}

		public void setOnGetItemCodeSysStatusRs(OnGetItemCodeSysStatusRs onGetItemCodeSysStatusRs)
		{
			this.onGetItemCodeSysStatusRs = onGetItemCodeSysStatusRs;
		}

		/// <summary>
		/// status keeps its initial value unless the reply succeeded, so on failure the status key
		/// is never read.
		/// </summary>
		private void parseGetItemCodeSysStatusRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			string status="";

			receivedParams = (SFSObject)evt.Params["params"];

			// Any result other than the exact string "success" is treated as failure.
			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			if (result == true)
			{
				status = receivedParams.GetUtfString("status");
			}
			
			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemListener [receive getItemCodeSysStatusRs param: result=" + result + ", description=" + description + ", status=" + status + "]");
			}

			if(onGetItemCodeSysStatusRs!=null)
			{
				onGetItemCodeSysStatusRs(result, description, status);
			}
		}

		public void setOnClaimItemCodeRs(OnClaimItemCodeRs onClaimItemCodeRs)
		{
			this.onClaimItemCodeRs = onClaimItemCodeRs;
		}

		/// <summary>
		/// Reads changedGiftList only when the claim succeeded and the array is present; otherwise
		/// the callback gets an empty list. Example: a successful reply without the array yields
		/// (true, description, empty list), which looks the same as a success that changed no
		/// gifts.
		/// </summary>
		private void parseClaimItemCodeRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Gift> changedGiftList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			changedGiftList = new List<Gift>();
			// The && short-circuits, so on failure the gift array is not looked up at all.
			if (result == true && receivedParams.GetSFSArray("changedGiftList") != null)
			{
				ISFSArray changedGiftISFSArray = receivedParams.GetSFSArray("changedGiftList");
				for (int i = 0; i < changedGiftISFSArray.Size(); i++)
				{
					// The cast throws InvalidCastException if an element is not a Gift.
					changedGiftList.Add((Gift)changedGiftISFSArray.GetClass(i));
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemListener [receive claimItemCodeRs param: result=" + result + ", description=" + description + ", changedGiftList=" + LogUtility.listToString<Gift>(changedGiftList) + "]");
			}

			// The log is written before the callback, so debug output appears even if the callback
			// throws.
			if (onClaimItemCodeRs != null)
			{
				onClaimItemCodeRs(result, description, changedGiftList);
			}
		}

		public void setOnClaimSuccessManualInviteRs(OnClaimSuccessManualInviteRs onClaimSuccessManualInviteRs)
		{
			this.onClaimSuccessManualInviteRs = onClaimSuccessManualInviteRs;
		}

		/// <summary>
		/// Same parsing as parseClaimItemCodeRs, under a different command name, log label and
		/// callback.
		/// </summary>
		private void parseClaimSuccessManualInviteRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Gift> changedGiftList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			changedGiftList = new List<Gift>();
			if (result == true && receivedParams.GetSFSArray("changedGiftList") != null)
			{
				ISFSArray changedGiftISFSArray = receivedParams.GetSFSArray("changedGiftList");
				for (int i = 0; i < changedGiftISFSArray.Size(); i++)
				{
					changedGiftList.Add((Gift)changedGiftISFSArray.GetClass(i));
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemListener [receive claimSuccessManualInviteRs param: result=" + result + ", description=" + description + ", changedGiftList=" + LogUtility.listToString<Gift>(changedGiftList) + "]");
			}

			if (onClaimSuccessManualInviteRs != null)
			{
				onClaimSuccessManualInviteRs(result, description, changedGiftList);
			}
		}

		public void setOnGetManualInviteCountRs(OnGetManualInviteCountRs onGetManualInviteCountRs)
		{
			this.onGetManualInviteCountRs = onGetManualInviteCountRs;
		}

		/// <summary>
		/// manualInviteCount defaults to 0 and is read only on success. A callback therefore cannot
		/// tell a failure from a real count of zero without checking result.
		/// </summary>
		private void parseGetManualInviteCountRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			int manualInviteCount;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			manualInviteCount = 0;
			if (result == true)
			{
				manualInviteCount = receivedParams.GetInt("manualInviteCount");
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemListener [receive getManualInviteCountRs param: result=" + result + ", description=" + description + ", manualInviteCount=" + manualInviteCount + "]");
			}

			if (onGetManualInviteCountRs != null)
			{
				onGetManualInviteCountRs(result, description, manualInviteCount);
			}
		}

		public void setOnClaimManualInviteRs(OnClaimManualInviteRs onClaimManualInviteRs)
		{
			this.onClaimManualInviteRs = onClaimManualInviteRs;
		}

		/// <summary>
		/// Identical to the other two gift-list parses; only the log text and the callback differ.
		/// </summary>
		private void parseClaimManualInviteRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Gift> changedGiftList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			changedGiftList = new List<Gift>();
			if (result == true && receivedParams.GetSFSArray("changedGiftList") != null)
			{
				ISFSArray changedGiftISFSArray = receivedParams.GetSFSArray("changedGiftList");
				for (int i = 0; i < changedGiftISFSArray.Size(); i++)
				{
					changedGiftList.Add((Gift)changedGiftISFSArray.GetClass(i));
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":ItemCodeSystemListener [receive claimManualInviteRs param: result=" + result + ", description=" + description + ", changedGiftList=" + LogUtility.listToString<Gift>(changedGiftList) + "]");
			}

			if (onClaimManualInviteRs != null)
			{
				onClaimManualInviteRs(result, description, changedGiftList);
			}
		}
	}
}
