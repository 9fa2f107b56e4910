/*
 * Sends inventory and storage requests to the server extension. Each send method builds a fresh
 * SFSObject of parameters, logs it in debug mode, wraps it in an ExtensionRequest named after the
 * action, and returns the bool from the base sendMessage unchanged. Nothing here waits for or
 * reads the server's reply.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Util;
using Sfs2X.Requests;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;

namespace com.pelroFen.chaosSphere.client.messageHandler.inventorySystem
{
	public class InventorySystemHandler : BaseSystemHandler
	{
		public InventorySystemHandler() : base()
		{
			
		}
		/// <summary>
		/// The returned bool is sendMessage's result as is; the server's answer to the request is
		/// not examined here.
		/// </summary>
		public bool sendGetInventoryItemList(int characterId)
		{
			SFSObject paramObj = SFSObject.NewInstance();
			paramObj.PutInt("characterId", characterId);
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendGetInventoryItemList send getInventoryItemList message: characterId="+characterId+"]");
			}
			return sendMessage(new ExtensionRequest("getInventoryItemList",paramObj));
		}
		/// <summary>
		/// Storage requests send an empty parameter object with no characterId, unlike the
		/// inventory requests, which always include one.
		/// </summary>
		public bool sendGetStorageItemList()
		{
			SFSObject paramObj = SFSObject.NewInstance();
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendGetStorageItemList send getStorageItemList message]");
			}
			return sendMessage(new ExtensionRequest("getStorageItemList",paramObj));
		}
		public bool sendBuyInventorySlot(int characterId)
		{
			SFSObject paramObj = SFSObject.NewInstance();
			paramObj.PutInt("characterId", characterId);
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendBuyInventorySlot send buyInventorySlot message: characterId="+characterId+"]");
			}
			return sendMessage(new ExtensionRequest("buyInventorySlot",paramObj));
		}
		public bool sendBuyStorageSlot()
		{
			SFSObject paramObj = SFSObject.NewInstance();
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendBuyStorageSlot send buyStorageSlot message]");
			}
			return sendMessage(new ExtensionRequest("buyStorageSlot",paramObj));
		}
		/// <summary>
		/// Each InventoryAmount is serialized with AddClass in list order under "moveItemList". An
		/// empty list sends an empty array, and a null list throws NullReferenceException in the
		/// foreach before anything is sent.
		/// </summary>
		public bool sendMoveItemToStr(int characterId, List<InventoryAmount> moveItemList)
		{
			SFSObject paramObj = SFSObject.NewInstance();
			paramObj.PutInt("characterId", characterId);
			ISFSArray moveItemListParam = new SFSArray();
			foreach(InventoryAmount item in moveItemList)
			{
				moveItemListParam.AddClass(item);
			}
			paramObj.PutSFSArray("moveItemList", moveItemListParam);
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendMoveItemToStr send moveItemToStr message: characterId="+characterId+" moveItemList="+LogUtility.listToString(moveItemList)+"]");
			}
			return sendMessage(new ExtensionRequest("moveItemToStr",paramObj));
		}
		/// <summary>
		/// Same key and payload shape as sendMoveItemToStr; the direction of the move is carried
		/// only by the command name "moveItemToInv".
		/// </summary>
		public bool sendMoveItemToInv(int characterId, List<InventoryAmount> moveItemList)
		{
			SFSObject paramObj = SFSObject.NewInstance();
			paramObj.PutInt("characterId", characterId);
			ISFSArray moveItemListParam = new SFSArray();
			foreach(InventoryAmount item in moveItemList)
			{
				moveItemListParam.AddClass(item);
			}
			paramObj.PutSFSArray("moveItemList", moveItemListParam);
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendMoveItemToInv send moveItemToInv message: characterId="+characterId+" moveItemList="+LogUtility.listToString(moveItemList)+"]");
			}
			return sendMessage(new ExtensionRequest("moveItemToInv",paramObj));
		}
		/// <summary>
		/// Same list encoding and null or empty behaviour as the move requests, but stored under
		/// the key "dropItemList".
		/// </summary>
		public bool sendDropItem(int characterId, List<InventoryAmount> dropItemList)
		{
			SFSObject paramObj = SFSObject.NewInstance();
			paramObj.PutInt("characterId", characterId);
			ISFSArray dropItemListParam = new SFSArray();
			foreach(InventoryAmount item in dropItemList)
			{
				dropItemListParam.AddClass(item);
			}
			paramObj.PutSFSArray("dropItemList", dropItemListParam);
			if (isDebugMode())
			{
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":InventorySystemHandler [sendDropItem send dropItem message: characterId="+characterId+" dropItemList="+LogUtility.listToString(dropItemList)+"]");
			}
			return sendMessage(new ExtensionRequest("dropItem",paramObj));
		}
	}
}
