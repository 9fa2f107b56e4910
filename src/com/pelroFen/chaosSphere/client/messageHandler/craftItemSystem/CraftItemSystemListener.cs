/*
 * Decodes the craft and refine replies and the "refineItemBc" message into plain values and lists
 * of networkObject types, and hands them to one callback each. registerEventListener subscribes
 * onExtensionResponse, which picks a parse method by "cmd" and ignores every other command. Each
 * parse method reads the "params" object, fills defaults for fields that are not read, logs in
 * debug mode, and invokes its delegate only if a setter has supplied one. Each setter replaces any
 * earlier callback.
 */
using System.Collections.Generic;

using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Sfs2X.Logging;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.utility;


namespace com.pelroFen.chaosSphere.client.messageHandler.craftItemSystem
{
	public class CraftItemSystemListener : BaseSystemListener
	{
		/// <summary>
		/// When result is false, currentGold and currentGem are -1 and craftSuccess is false.
		/// changedInventoryList is never null.
		/// </summary>
		public delegate void OnCraftItemRs(bool result,string description,bool craftSuccess, int currentGold, int currentGem,
		                                   List<Inventory> changedInventoryList);
		
		public delegate void OnRefineItemRs(bool result,string description,bool refineSuccess, int currentGold, int currentGem,
		                                    List<Inventory> changedInventoryList,List<ChangedPair> changedBaseStatusList,List<ActiveStatusEffect> changedStatusEffectList);
		public delegate void OnRefineItemBc (string characterName,int itemId);

		private OnCraftItemRs onCraftItemRs;
		private OnRefineItemRs onRefineItemRs;
		private OnRefineItemBc onRefineItemBc;

		public CraftItemSystemListener () {
			
		}

		
		public override void registerEventListener(Sfs2X.SmartFox smartFox) {
			base.registerEventListener(smartFox);

			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}
			
		public override void onExtensionResponse(BaseEvent evt) {
			string cmd = (string)evt.Params ["cmd"];
			
			if (cmd == "craftItemRs") {
				parseCraftItemRs(evt);	
			} else if(cmd=="refineItemRs") {
				parseRefineItemRs(evt);
			} else if(cmd=="refineItemBc") {
				parseRefineItemBc(evt);
			}
		}
		
		public void setOnCraftItemRs(OnCraftItemRs onCraftItemRs) {
			this.onCraftItemRs = onCraftItemRs;
		}
		
		/// <summary>
		/// Example: a reply with result "success", craftSuccess true and a two-element
		/// "changedInventoryList" gives result true and a list of two Inventory objects. A reply
		/// with result "failed" gives result false, gold and gem of -1, and whatever inventory
		/// entries were sent, or none.
		/// </summary>
		private void parseCraftItemRs(BaseEvent evt) {
			ISFSObject param=(SFSObject) evt.Params["params"];					
			bool result=param.GetUtfString("result")=="success";
			string description =param.GetUtfString ("description");
			List<Inventory> changedInventoryList=new List<Inventory>();
			
			int currentGold=-1;
			int currentGem=-1;
			bool craftSuccess=false;
			
			if(result) {
				currentGold=param.GetInt("currentGold");
				currentGem=param.GetInt("currentGem");
				craftSuccess=param.GetBool("craftSuccess");							
				// On success the array is read and iterated without a null check. On failure it is
				// read only if present.
				ISFSArray changedInventoryItemList=param.GetSFSArray("changedInventoryList");
				for(int i=0;i<changedInventoryItemList.Size();i++) {
					// GetClass must return an Inventory here; any other object makes the cast
					// throw InvalidCastException.
					changedInventoryList.Add((Inventory)changedInventoryItemList.GetClass(i));
				}
			} else {
				ISFSArray changedInventoryItemList=param.GetSFSArray("changedInventoryList");
				if(changedInventoryItemList!=null) {
					for(int i=0;i<changedInventoryItemList.Size();i++) {
						changedInventoryList.Add((Inventory)changedInventoryItemList.GetClass(i));
					}
				}
			}
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CraftItemSystemListener [receive craftItemRs param: result="+result+", description="+description+", craftSuccess="+craftSuccess+", currentGold="
				                +currentGold+", currentGem="+currentGem+", changedInventoryList="+LogUtility.listToString<Inventory>(changedInventoryList)+"]");
			}	
			
			if(onCraftItemRs!=null) {
				onCraftItemRs(result,description,craftSuccess,currentGold,currentGem,changedInventoryList);
			}
			
			
		}
		
		public void setOnRefineItemRs(OnRefineItemRs onRefineItemRs) {
			this.onRefineItemRs = onRefineItemRs;
		}
		
		/// <summary>
		/// Unlike parseCraftItemRs, this method reads the three arrays whatever the result and
		/// skips each one when it is null. The callback therefore always gets three lists, which
		/// are empty when nothing was sent.
		/// </summary>
		private void parseRefineItemRs(BaseEvent evt) {
			ISFSObject param=(SFSObject) evt.Params["params"];					
			bool result=param.GetUtfString("result")=="success";
			string description =param.GetUtfString ("description");
			
			List<Inventory> changedInventoryList=new List<Inventory>();
			List<ChangedPair> changedBaseStatusList=new List<ChangedPair>();
			List<ActiveStatusEffect> changedStatusEffectList=new List<ActiveStatusEffect>();
			
			int currentGold=-1;
			int currentGem=-1;
			bool refineSuccess=false;
			
			// refineSuccess, currentGold and currentGem stay false, -1 and -1 unless result is
			// "success".
			if(result) {
				refineSuccess=param.GetBool("refineSuccess");
				currentGold=param.GetInt("currentGold");
				currentGem=param.GetInt("currentGem");						
			} 
			
			ISFSArray changedInventoryItemList=param.GetSFSArray("changedInventoryList");
			if(changedInventoryItemList!=null) {
				for(int i=0;i<changedInventoryItemList.Size();i++) {
					changedInventoryList.Add((Inventory)changedInventoryItemList.GetClass(i));
				}
			}
			
			ISFSArray changedBaseStatus = param.GetSFSArray ("changedBaseStatusList");
			if(changedBaseStatus!=null) {
				for(int i=0;i<changedBaseStatus.Size();i++) {
					// Each element must be a ChangedPair, just as the next loop requires
					// ActiveStatusEffect; otherwise the cast throws.
					changedBaseStatusList.Add((ChangedPair)changedBaseStatus.GetClass(i));
				}
			}
			
			ISFSArray changedStatusEffect = param.GetSFSArray ("changedStatusEffectList");
			if(changedStatusEffect!=null) {
				for(int i=0;i<changedStatusEffect.Size();i++) {
					changedStatusEffectList.Add((ActiveStatusEffect)changedStatusEffect.GetClass(i));
				}
			}
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CraftItemSystemListener [receive refineItemRs param: result="+result+", description="+description+", refineSuccess="+refineSuccess+", currentGold="
				                +currentGold+", currentGem="+currentGem+", changedInventoryList="+LogUtility.listToString<Inventory>(changedInventoryList)+", changedBaseStatusList="+LogUtility.listToString<ChangedPair>(changedBaseStatusList)
				                +", changedStatusEffectList="+LogUtility.listToString<ActiveStatusEffect>(changedStatusEffectList)+"]");
			}	
			
			if(onRefineItemRs!=null) {
				onRefineItemRs(result,description,refineSuccess,currentGold,currentGem,changedInventoryList,changedBaseStatusList,changedStatusEffectList);
			}
			
			
		}
		
		public void setOnRefineItemBc(OnRefineItemBc onRefineItemBc) {
			this.onRefineItemBc = onRefineItemBc;
			
		}
		
		/// <summary>
		/// This message carries no result field; only a character name and an item id are read and
		/// passed on.
		/// </summary>
		private void parseRefineItemBc(BaseEvent evt) {
			ISFSObject param=(SFSObject) evt.Params["params"];			
			string characterName=param.GetUtfString ("characterName");
			int itemId=(int)param.GetInt("itemId");
			
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":CraftItemSystemListener [receive refineItemBc param: characterName="+characterName+", itemId="+itemId+"]");
			}	
			
			if(onRefineItemBc!=null) {
				onRefineItemBc(characterName,itemId);
			}
		}
	}
}
