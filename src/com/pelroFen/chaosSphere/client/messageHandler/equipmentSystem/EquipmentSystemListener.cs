/*
 * Turns the server's equipment replies into typed callbacks. registerEventListener subscribes
 * onExtensionResponse, which routes on the "cmd" string to one of three parsers and ignores any
 * other command. Each parser reads "result", which is true only for the exact string "success",
 * and "description". It unpacks the payload on success and, for the two equip replies, also the
 * inventory list when description is itemExpired. It then logs in debug mode and invokes the
 * callback set through the matching setter, if any. Each callback is a single slot, so calling a
 * setter again replaces the earlier handler.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.client.messageHandler.equipmentSystem
{
	public class EquipmentSystemListener : BaseSystemListener {
		/// <summary>
		/// On failure the three lists arrive empty and power is 0, except that an itemExpired
		/// failure may still carry inventory changes.
		/// </summary>
		public delegate void OnEquipItemRs(bool result, string description, List<Inventory> changedInventory, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int power);
		private OnEquipItemRs onEquipItemRs;
		public delegate void OnEquipSphereRs(bool result, string description, List<Inventory> changedInventoryList, List<ChangedPair> changedBaseStatusList, List<ActiveStatusEffect> changedStatusEffectList, int power);
		private OnEquipSphereRs onEquipSphereRs;
		/// <summary>
		/// On failure maxBagSlot and currentGem arrive as -1.
		/// </summary>
		public delegate void OnBuyBagSlotRs(bool result, string description, int maxBagSlot, int currentGem);
		private OnBuyBagSlotRs onBuyBagSlotRs;
		
		public EquipmentSystemListener(){}
		
		/// <summary>
		/// Base registration runs first; the extension-response subscription added next is what
		/// lets the three parsers receive anything.
		/// </summary>
		public override void registerEventListener(Sfs2X.SmartFox smartFox) {
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}
		
		/// <summary>
		/// The cast assumes each extension response carries a string cmd; commands other than the
		/// three replies pass through with no effect.
		/// </summary>
		public override void onExtensionResponse(BaseEvent evt) {
			string cmd = (string)evt.Params["cmd"];
			if(cmd == "equipItemRs") {
				parseEquipItemRs(evt);
			}
			else if(cmd == "equipSphereRs") {
				parseEquipSphereRs(evt);
			}
			else if(cmd == "buyBagSlotRs") {
				parseBuyBagSlotRs(evt);
			}
		}

		public void setOnBuyBagSlotRs(OnBuyBagSlotRs onBuyBagSlotRs)
		{
			this.onBuyBagSlotRs = onBuyBagSlotRs;
		}

		private void parseBuyBagSlotRs(BaseEvent evt)
		{
			ISFSObject dataObj = (SFSObject) evt.Params["params"];

			// Any value other than exactly "success" yields false.
			bool result = dataObj.GetUtfString("result") == "success" ? true : false;
			string description = dataObj.GetUtfString("description");
			// -1 is what the callback receives on failure, because the server fields are read only
			// when result is true.
			int maxBagSlot = -1;
			int currentGem = -1;

			if (result)
			{
				maxBagSlot = dataObj.GetInt("maxBagSlot");
				currentGem = dataObj.GetInt("currentGem");
			}

			// テスト用
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EquipmentSystemListener [receive buyBagSlotRs param: result=" + result + ", description=" + description + ", maxBagSlot=" + maxBagSlot + ", currentGem=" + currentGem + "]");
			}

			// With no callback set, the reply is parsed and logged but goes nowhere.
			if(this.onBuyBagSlotRs != null) {
				this.onBuyBagSlotRs(result, description, maxBagSlot, currentGem);
			}
		}
		
		public void setOnEquipSphereRs(OnEquipSphereRs onEquipSphereRs)
		{
			this.onEquipSphereRs = onEquipSphereRs;
		}
		
		private void parseEquipSphereRs(BaseEvent evt) {
			ISFSObject dataObj = (SFSObject) evt.Params["params"];
			
			bool result = dataObj.GetUtfString("result") == "success" ? true : false;
			string description = dataObj.GetUtfString("description");
			// Lists start empty rather than null, so the callback gets usable lists on every path,
			// including failure.
			List<Inventory> changedInventoryList = new List<Inventory>();
			List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
			List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
			int power = 0;
			
			if (result) {
				// 変更情報リスト
				ISFSArray changedInventoryListData = dataObj.GetSFSArray("changedInventoryList");
				for(int i=0; i<changedInventoryListData.Size(); i++) {
					// The cast relies on the server putting Inventory objects in this array; a
					// different type throws InvalidCastException.
					changedInventoryList.Add((Inventory)changedInventoryListData.GetClass(i));
				}
				// 変更情報リスト
				ISFSArray changedBaseStatusListData = dataObj.GetSFSArray("changedBaseStatusList");
				for(int i=0; i<changedBaseStatusListData.Size(); i++) {
					changedBaseStatusList.Add((ChangedPair)changedBaseStatusListData.GetClass(i));
				}
				// 変更情報リスト
				ISFSArray changedStatusEffectListData = dataObj.GetSFSArray("changedStatusEffectList");
				for(int i=0; i<changedStatusEffectListData.Size(); i++) {
					changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectListData.GetClass(i));
				}
				power= dataObj.GetInt("power");
			} else if (description == "itemExpired") {
				ISFSArray changedInventoryListData = dataObj.GetSFSArray("changedInventoryList");
				for(int i=0; i<changedInventoryListData.Size(); i++) {
					changedInventoryList.Add((Inventory)changedInventoryListData.GetClass(i));
				}
			}

			// テスト用
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EquipmentSystemListener [receive equipSphereRs param: result=" + result + ", description=" + description + ", changedInventoryList=" + LogUtility.listToString(changedInventoryList) + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList) + ", changedStatusEffectList=" + LogUtility.listToString(changedStatusEffectList) + ", power=" + power + "]");
			}
			
			if(this.onEquipSphereRs != null) {
				this.onEquipSphereRs(result, description, changedInventoryList, changedBaseStatusList, changedStatusEffectList, power);
			}
		}
		
		public void setOnEquipItemRs(OnEquipItemRs onEquipItemRs)	
		{
			this.onEquipItemRs = onEquipItemRs;
		}
		
		private void parseEquipItemRs(BaseEvent evt) {
			ISFSObject dataObj = (SFSObject) evt.Params["params"];
			
			bool result = dataObj.GetUtfString("result") == "success" ? true : false;
			string description = dataObj.GetUtfString("description");
			List<Inventory> changedInventoryList = new List<Inventory>();
			List<ChangedPair> changedBaseStatusList = new List<ChangedPair>();
			List<ActiveStatusEffect> changedStatusEffectList = new List<ActiveStatusEffect>();
			// power stays 0 on failure; on success the server value replaces it.
			int power = 0;
			
			if (result) {
				// 変更情報リスト
				ISFSArray changedInventoryListData = dataObj.GetSFSArray("changedInventoryList");
				for(int i=0; i<changedInventoryListData.Size(); i++) {
					changedInventoryList.Add((Inventory)changedInventoryListData.GetClass(i));
				}
				// 変更情報リスト
				ISFSArray changedBaseStatusListData = dataObj.GetSFSArray("changedBaseStatusList");
				changedBaseStatusList = new List<ChangedPair>();
				for(int i=0; i<changedBaseStatusListData.Size(); i++) {
					changedBaseStatusList.Add((ChangedPair)changedBaseStatusListData.GetClass(i));
				}

				// 変更情報リスト
				ISFSArray changedStatusEffectListData = dataObj.GetSFSArray("changedStatusEffectList");
				for(int i=0; i<changedStatusEffectListData.Size(); i++) {
					changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffectListData.GetClass(i));
				}

				power = dataObj.GetInt("power");
			} else if (description == "itemExpired") {
				ISFSArray changedInventoryListData = dataObj.GetSFSArray("changedInventoryList");
				for(int i=0; i<changedInventoryListData.Size(); i++) {
					changedInventoryList.Add((Inventory)changedInventoryListData.GetClass(i));
				}
				// 変更情報リストはからなので、何もしない
			}

			// テスト用
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EquipmentSystemListener [receive EquipItemRs param: result=" + result + ", description=" + description + ", changedInventoryList=" + LogUtility.listToString(changedInventoryList) + ", changedBaseStatusList=" + LogUtility.listToString(changedBaseStatusList) + ", changedStatusEffectList" + LogUtility.listToString(changedStatusEffectList) + ", power=" + power + "]");
			}

			if(this.onEquipItemRs != null) {
				this.onEquipItemRs(result, description, changedInventoryList, changedBaseStatusList, changedStatusEffectList, power);
			}
		}
		
	}
}
