/*
 * Converts the server's inventory and storage replies into typed lists and numbers, then hands
 * them to callbacks that game code has set. After registerEventListener subscribes
 * onExtensionResponse to extension responses, the reply's cmd string selects one parse method.
 * That method reads the params object and treats the reply as successful only when result equals
 * "success". It then fills its lists or numbers, logs them in debug mode, and calls the matching
 * callback if one is set. Each reply type has one callback field, so setting it again replaces the
 * previous one. Callbacks also run on failure, so they must check result before trusting the data.
 */
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

using System;
using System.Collections.Generic;

namespace com.pelroFen.chaosSphere.client.messageHandler.inventorySystem
{
	/// <summary>
	/// Relies on the inherited isDebugMode and LogMsgInTextbox, which every parse method uses for
	/// its debug output.
	/// </summary>
	public class InventorySystemListener : BaseSystemListener
	{
		/// <summary>
		/// One callback slot per reply type. Each stays null until its setter runs; while it is
		/// null, replies are still parsed and logged, but nothing is notified.
		/// </summary>
		private OnGetInventoryItemListRs onGetInventoryItemListRs;
		private OnGetStorageItemListRs onGetStorageItemListRs;
		private OnBuyInventorySlotRs onBuyInventorySlotRs;
		private OnBuyStorageSlotRs onBuyStorageSlotRs;
		private OnMoveItemToStrRs onMoveItemToStrRs;
		private OnMoveItemToStrRs onMoveItemToInvRs;
		private OnDropItemRs onDropItemRs;

		/// <summary>
		/// Every delegate receives result and description first. Each list argument is a list the
		/// parse method has just created, so it is never null; it is empty when nothing was read.
		/// </summary>
		public delegate void OnGetInventoryItemListRs(bool result, String description, List<Inventory> inventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList);
		public delegate void OnGetStorageItemListRs(bool result, String description, List<Storage> storageList);
		/// <summary>
		/// currentGem and the max slot count are -1 when the purchase failed, because the parse
		/// methods read them only on success.
		/// </summary>
		public delegate void OnBuyInventorySlotRs(bool result, String description, int currentGem, int maxInventorySlot);
		public delegate void OnBuyStorageSlotRs(bool result, String description, int currentGem, int maxStorageSlot);
		public delegate void OnMoveItemToStrRs(bool result, String description, List<Storage> changedStorageList, List<Inventory> changedInventoryList);
		public delegate void OnMoveItemToInvRs(bool result, String description, List<Storage> changedStorageList, List<Inventory> changedInventoryList);
		public delegate void OnDropItemRs(bool result, String description, List<Inventory> changedInventoryList);

		public InventorySystemListener()
		{
		}

		/// <summary>
		/// Base registration runs first, then onExtensionResponse is subscribed to this
		/// connection's extension responses.
		/// </summary>
		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}

		public override void onExtensionResponse(BaseEvent evt)
		{
			// cmd selects the parse method. Command names not matched below are left alone by this
			// listener.
			string cmd = (string)evt.Params["cmd"];

			if (cmd == "getInventoryItemListRs")
			{
				parseGetInventoryItemListRs(evt);
			}

			else if (cmd == "getStorageItemListRs")
			{
				parseGetStorageItemListRs(evt);
			}

			else if (cmd == "buyInventorySlotRs")
			{
				parseBuyInventorySlotRs(evt);
			}

			else if (cmd == "buyStorageSlotRs")
			{
				parseBuyStorageSlotRs(evt);
			}

			else if (cmd == "moveItemToStrRs")
			{
				parseMoveItemToStrRs(evt);
			}

			else if (cmd == "moveItemToInvRs")
			{
				parseMoveItemToInvRs(evt);
			}

			else if (cmd == "dropItemRs")
			{
				parseDropItemRs(evt);
			}
		}

		/// <summary>
		/// Replaces any earlier drop callback; passing null stops notifications for dropItemRs.
		/// </summary>
		public void setOnDropItemRs(OnDropItemRs onDropItemRs)
		{
			this.onDropItemRs = onDropItemRs;
		}

		/// <summary>
		/// Reads changedInventoryList on success, and also on a failure whose description is
		/// "itemExpired". On that failure the callback still receives the inventory entries the
		/// server sent, alongside result false.
		/// </summary>
		private void parseDropItemRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Inventory> changedInventoryList;

			// The explicit cast throws InvalidCastException unless params holds an SFSObject.
			receivedParams = (SFSObject)evt.Params["params"];

			// Only an exact, case-sensitive "success" counts as success; any other result value is
			// a failure.
			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			changedInventoryList = new List<Inventory>();
			if (result == true)
			{
				ISFSArray changedInventoryISFSArray = receivedParams.GetSFSArray("changedInventoryList");
				for (int i = 0; i < changedInventoryISFSArray.Size(); i++)
				{
					// The cast throws InvalidCastException if an array element is not an
					// Inventory.
					changedInventoryList.Add((Inventory)changedInventoryISFSArray.GetClass(i));
				}
			}
			else if (description == "itemExpired")
			{
				// On an "itemExpired" failure, only the inventory array is read; for any other
				// failure the list stays empty.
				ISFSArray changedInventoryISFSArray = receivedParams.GetSFSArray("changedInventoryList");
				for (int i = 0; i < changedInventoryISFSArray.Size(); i++)
				{
					changedInventoryList.Add((Inventory)changedInventoryISFSArray.GetClass(i));
				}
			}

			// Logging happens before the callback, so the log shows the parsed values even if the
			// callback throws.
			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive DropItemRs param: result=" + result + ", description=" + description + ", changedInventoryList=" + LogUtility.listToString<Inventory>(changedInventoryList) + "]");
			}

			if (onDropItemRs != null)
			{
				onDropItemRs(result, description, changedInventoryList);
			}
		}

		/// <summary>
		/// Stores the move-to-inventory callback, replacing any earlier one; the move-to-storage
		/// callback is set separately.
		/// </summary>
		public void setOnMoveItemToInvRs(OnMoveItemToStrRs onMoveItemToInvRs)
		{
			this.onMoveItemToInvRs = onMoveItemToInvRs;
		}

		/// <summary>
		/// On success, reads both the storage and the inventory changes. On an "itemExpired"
		/// failure, reads only changedStorageList, the reverse of parseMoveItemToStrRs, which reads
		/// only the inventory list on that failure. Example: a failed reply with description
		/// "itemExpired" yields (false, "itemExpired", storage entries, empty inventory list).
		/// </summary>
		private void parseMoveItemToInvRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Storage> changedStorageList;
			List<Inventory> changedInventoryList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			changedStorageList = new List<Storage>();
			changedInventoryList = new List<Inventory>();
			if (result == true)
			{
				// Storage changes are read before inventory changes; the two lists are built
				// independently, so the order only affects which cast fails first on bad data.
				ISFSArray changedStorageISFSArray = receivedParams.GetSFSArray("changedStorageList");
				for (int i = 0; i < changedStorageISFSArray.Size(); i++)
				{
					changedStorageList.Add((Storage)changedStorageISFSArray.GetClass(i));
				}
				ISFSArray changedInventoryISFSArray = receivedParams.GetSFSArray("changedInventoryList");
				for (int i = 0; i < changedInventoryISFSArray.Size(); i++)
				{
					changedInventoryList.Add((Inventory)changedInventoryISFSArray.GetClass(i));
				}
			}
			else if (description == "itemExpired")
			{
				ISFSArray changedStorageISFSArray = receivedParams.GetSFSArray("changedStorageList");
				for (int i = 0; i < changedStorageISFSArray.Size(); i++)
				{
					changedStorageList.Add((Storage)changedStorageISFSArray.GetClass(i));
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive MoveItemToInvRs param: result=" + result + ", description=" + description + ", changedStorageList=" + LogUtility.listToString<Storage>(changedStorageList) + ", changedInventoryList=" + LogUtility.listToString<Inventory>(changedInventoryList) + "]");
			}

			// Uses the field filled by setOnMoveItemToInvRs, not the move-to-storage field.
			if (onMoveItemToInvRs != null)
			{
				onMoveItemToInvRs(result, description, changedStorageList, changedInventoryList);
			}
		}

		/// <summary>
		/// Replaces any earlier move-to-storage callback.
		/// </summary>
		public void setOnMoveItemToStrRs(OnMoveItemToStrRs onMoveItemToStrRs)
		{
			this.onMoveItemToStrRs = onMoveItemToStrRs;
		}

		/// <summary>
		/// Same structure as parseMoveItemToInvRs, except that an "itemExpired" failure reads the
		/// inventory array instead of the storage array.
		/// </summary>
		private void parseMoveItemToStrRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Storage> changedStorageList;
			List<Inventory> changedInventoryList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			changedStorageList = new List<Storage>();
			changedInventoryList = new List<Inventory>();
			if (result == true)
			{
				ISFSArray changedStorageISFSArray = receivedParams.GetSFSArray("changedStorageList");
				for (int i = 0; i < changedStorageISFSArray.Size(); i++)
				{
					changedStorageList.Add((Storage)changedStorageISFSArray.GetClass(i));
				}
				ISFSArray changedInventoryISFSArray = receivedParams.GetSFSArray("changedInventoryList");
				for (int i = 0; i < changedInventoryISFSArray.Size(); i++)
				{
					changedInventoryList.Add((Inventory)changedInventoryISFSArray.GetClass(i));
				}
			}
			else if (description == "itemExpired")
			{
				ISFSArray changedInventoryISFSArray = receivedParams.GetSFSArray("changedInventoryList");
				for (int i = 0; i < changedInventoryISFSArray.Size(); i++)
				{
					changedInventoryList.Add((Inventory)changedInventoryISFSArray.GetClass(i));
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive MoveItemToStrRs param: result=" + result + ", description=" + description + ", changedStorageList=" + LogUtility.listToString<Storage>(changedStorageList) + ", changedInventoryList=" + LogUtility.listToString<Inventory>(changedInventoryList) + "]");
			}

			if (onMoveItemToStrRs != null)
			{
				onMoveItemToStrRs(result, description, changedStorageList, changedInventoryList);
			}
		}

		public void setOnBuyStorageSlotRs(OnBuyStorageSlotRs onBuyStorageSlotRs)
		{
			this.onBuyStorageSlotRs = onBuyStorageSlotRs;
		}

		/// <summary>
		/// currentGem and maxStorageSlot start at -1 and are overwritten only on success. For
		/// example, a failed reply reaches the callback as (false, description, -1, -1), while a
		/// successful one carries the server's gem balance and new slot limit.
		/// </summary>
		private void parseBuyStorageSlotRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			int currentGem;
			int maxStorageSlot;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			currentGem = -1;
			maxStorageSlot = -1;
			// The integer fields are not read on failure, so their absence from a failed reply
			// does not matter.
			if (result == true)
			{
				currentGem = receivedParams.GetInt("currentGem");
				maxStorageSlot = receivedParams.GetInt("maxStorageSlot");
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive BuyStorageSlotRs param: result=" + result + ", description=" + description + ", currentGem=" + currentGem + ", maxStorageSlot=" + maxStorageSlot + "]");
			}

			if (onBuyStorageSlotRs != null)
			{
				onBuyStorageSlotRs(result, description, currentGem, maxStorageSlot);
			}
		}

		public void setOnBuyInventorySlotRs(OnBuyInventorySlotRs onBuyInventorySlotRs)
		{
			this.onBuyInventorySlotRs = onBuyInventorySlotRs;
		}

		/// <summary>
		/// Mirrors parseBuyStorageSlotRs, reading maxInventorySlot instead; on failure both numbers
		/// likewise reach the callback as -1.
		/// </summary>
		private void parseBuyInventorySlotRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			int currentGem;
			int maxInventorySlot;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			currentGem = -1;
			maxInventorySlot = -1;
			if (result == true)
			{
				currentGem = receivedParams.GetInt("currentGem");
				maxInventorySlot = receivedParams.GetInt("maxInventorySlot");
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive BuyInventorySlotRs param: result=" + result + ", description=" + description + ", currentGem=" + currentGem + ", maxInventorySlot=" + maxInventorySlot + "]");
			}

			if (onBuyInventorySlotRs != null)
			{
				onBuyInventorySlotRs(result, description, currentGem, maxInventorySlot);
			}
		}

		/// <summary>
		/// Replaces any earlier storage-list callback.
		/// </summary>
		public void setOnGetStorageItemListRs(OnGetStorageItemListRs onGetStorageItemListRs)
		{
			this.onGetStorageItemListRs = onGetStorageItemListRs;
		}

		/// <summary>
		/// On success, every element of storageList becomes a Storage in order; on failure, the
		/// callback gets an empty list.
		/// </summary>
		private void parseGetStorageItemListRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Storage> storageList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			storageList = new List<Storage>();
			if (result == true)
			{
				ISFSArray storageISFSArray = receivedParams.GetSFSArray("storageList");
				for (int i = 0; i < storageISFSArray.Size(); i++)
				{
					storageList.Add((Storage)storageISFSArray.GetClass(i));
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive getStorageItemListRs param: result=" + result + ", description=" + description + ", storageList=" + LogUtility.listToString<Storage>(storageList) + "]");
			}

			if (onGetStorageItemListRs != null)
			{
				onGetStorageItemListRs(result, description, storageList);
			}
		}

		public void setOnGetInventoryItemListRs(OnGetInventoryItemListRs onGetInventoryItemListRs)
		{
			this.onGetInventoryItemListRs = onGetInventoryItemListRs;
		}

		/// <summary>
		/// On success, reads inventoryList unconditionally. changedBaseStatusList and
		/// changedStatusEffectList are optional: each is read only when present, so a reply
		/// carrying only inventoryList yields two empty change lists.
		/// </summary>
		private void parseGetInventoryItemListRs(BaseEvent evt)
		{
			ISFSObject receivedParams;
			bool result;
			string description;
			List<Inventory> inventoryList;
			List<ChangedPair> changedBaseStatusList;
			List<ActiveStatusEffect> changedStatusEffectList;

			receivedParams = (SFSObject)evt.Params["params"];

			result = receivedParams.GetUtfString("result") == "success";
			description = receivedParams.GetUtfString("description");
			inventoryList = new List<Inventory>();
			changedBaseStatusList = new List<ChangedPair>();
			changedStatusEffectList = new List<ActiveStatusEffect>();
			if (result == true)
			{
				ISFSArray inventoryISFSArray = receivedParams.GetSFSArray("inventoryList");
				for (int i = 0; i < inventoryISFSArray.Size(); i++)
				{
					inventoryList.Add((Inventory)inventoryISFSArray.GetClass(i));
				}

				// A null array means the reply carried no base-status changes, and
				// changedBaseStatusList then stays empty.
				if (receivedParams.GetSFSArray("changedBaseStatusList") != null)
				{
					ISFSArray changedBaseStatusISFSArray = receivedParams.GetSFSArray("changedBaseStatusList");

					for (int i = 0; i < changedBaseStatusISFSArray.Size(); i++)
					{
						changedBaseStatusList.Add((ChangedPair)changedBaseStatusISFSArray.GetClass(i));
					}
				}

				// The status-effect changes are checked the same way, independently of the
				// base-status array.
				if (receivedParams.GetSFSArray("changedStatusEffectList") != null)
				{
					ISFSArray changedStatusEffectISFSArray = receivedParams.GetSFSArray("changedStatusEffectList");

					for (int i = 0; i < changedStatusEffectISFSArray.Size(); i++)
					{
						changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectISFSArray.GetClass(i));
					}
				}
			}

			if (isDebugMode() == true)
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":InventorySystemListener [receive getInventoryItemListRs param: result=" + result + ", description= " + description + ", inventoryList=" + LogUtility.listToString<Inventory>(inventoryList) + ", changedBaseStatusList=" + LogUtility.listToString<ChangedPair>(changedBaseStatusList) + ", changedStatusEffectList=" + LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList) + "]");
			}

			// All three lists are passed even on failure, in which case each is empty.
			if (onGetInventoryItemListRs != null)
			{
				onGetInventoryItemListRs(result, description, inventoryList, changedBaseStatusList, changedStatusEffectList);
			}
		}
	}
}
