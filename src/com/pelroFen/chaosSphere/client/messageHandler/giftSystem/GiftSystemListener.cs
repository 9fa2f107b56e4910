/*
 * Turns gift-related server replies into typed callbacks. After registerEventListener hooks
 * onExtensionResponse to extension responses, that method picks a parser by the reply's cmd string
 * and ignores other commands. Each parser reads the params object and treats the reply as
 * successful only when result equals "success". It reads the payload only in that case, logs in
 * debug mode, and then calls the one delegate stored by the matching setter. On failure the
 * callback still fires, with zeros, an empty lastUpdateEnergy and empty lists.
 */
namespace com.pelroFen.chaosSphere.client.messageHandler.giftSystem
{
	using System.Collections.Generic;
	using Sfs2X;
	using Sfs2X.Core;
	using Sfs2X.Entities.Data;
	using com.pelroFen.chaosSphere.common.networkObject;
	using com.pelroFen.chaosSphere.client.utility;

	public class GiftSystemListener : BaseSystemListener
	{
		public delegate void OnGetGiftListRs(bool result,string description,List<Gift> giftList);
		/// <summary>
		/// OnTakeGiftRs and OnTakeAllGiftRs have the same parameter list but are separate delegate
		/// types, so one method can be given to both setters, while a delegate instance of one type
		/// can't be assigned to the other.
		/// </summary>
		public delegate void OnTakeGiftRs(bool result,
			string description,
			int currentGold,
			int currentGem,
			int currentMedal,
			int currentEnergy,
			string lastUpdateEnergy,
			List<Gift> giftList,
			List<Inventory> changedInventoryList);
		public delegate void OnTakeAllGiftRs(bool result,
			string description,
			int currentGold,
			int currentGem,
			int currentMedal,
			int currentEnergy,
			string lastUpdateEnergy,
			List<Gift> giftList,
			List<Inventory> changedInventoryList);
		public delegate void OnTakeFreeGemBySeeingAdRs(bool result,string description,int currentGem);


		/// <summary>
		/// Each reply has a single callback slot; it stays null until its setter runs, and until
		/// then the matching reply is still parsed and logged but reported to no one.
		/// </summary>
		private OnGetGiftListRs onGetGiftListRs;
		private OnTakeGiftRs onTakeGiftRs;
		private OnTakeAllGiftRs onTakeAllGiftRs;
		private OnTakeFreeGemBySeeingAdRs onTakeFreeGemBySeeingAdRs;	

		public GiftSystemListener()
		{
			//do nothing
		}

		/// <summary>
		/// Base registration runs first; the handler added here receives every extension response,
		/// not only gift ones, which is why onExtensionResponse filters by cmd.
		/// </summary>
		public override void registerEventListener(SmartFox smartFox)
		{
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(onExtensionResponse));
		}

		public override void onExtensionResponse(BaseEvent evt) {
			// The cmd must match one of the four names exactly, including the Rs suffix; any other
			// value falls through with no parsing and no callback.
			string cmd = (string)evt.Params["cmd"];
			if (cmd == "getGiftListRs") {
				parseGetGiftListRs(evt);
			} else if(cmd == "takeGiftRs"){
				parseTakeGiftRs(evt);
			} else if(cmd == "takeFreeGemBySeeingAdRs"){
				parseTakeFreeGemBySeeingAdRs(evt);
			} else if(cmd == "takeAllGiftRs"){
				parseAllTakeGiftRs(evt);
			} 
		}

		/// <summary>
		/// Assigns rather than combines, so a second call replaces the earlier callback and passing
		/// null silences it.
		/// </summary>
		public void setOnTakeAllGiftRs(OnTakeAllGiftRs onTakeAllGiftRs){
			this.onTakeAllGiftRs = onTakeAllGiftRs;
		}

		private void parseAllTakeGiftRs(BaseEvent evt){
			const string debugLabel = "GiftSystemListener [receive takeAllGiftRs param";
			ISFSObject ret = (SFSObject)evt.Params["params"];
			// Any value other than exactly "success" counts as failure.
			bool result = ret.GetUtfString("result")=="success";
			string description = ret.GetUtfString("description");
			// These defaults stand for the failure case: the callback gets 0 for each counter, an
			// empty string and empty, non-null lists.
			int currentGold = 0;
			int currentGem = 0;
			int currentMedal = 0;
			int currentEnergy = 0;
			string lastUpdateEnergy = string.Empty;
			List<Gift> giftList = new List<Gift> ();
			List<Inventory> changedInventoryList = new List<Inventory> ();
			if (result) {
				currentGold = ret.GetInt("currentGold");
				currentGem = ret.GetInt("currentGem");
				currentMedal = ret.GetInt("currentMedal");
				currentEnergy = ret.GetInt("currentEnergy");
				lastUpdateEnergy = ret.GetUtfString("lastUpdateEnergy");
				// Take replies use the key changedGiftList, unlike the giftList key read by
				// parseGetGiftListRs; each element comes back from GetClass and is cast to Gift.
				ISFSArray giftArr = ret.GetSFSArray("changedGiftList");
				for(int i=0;i<giftArr.Size();i++) {
					giftList.Add((Gift)giftArr.GetClass(i));
				}
				ISFSArray invenArr = ret.GetSFSArray("changedInventoryList");
				for(int i=0;i<invenArr.Size();i++) {
					changedInventoryList.Add((Inventory)invenArr.GetClass(i));
				}
			}
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":"+debugLabel
					+ ": result="+result
					+", description="+description
					+", currentGold= "+currentGold
					+", currentGem= "+currentGem
					+", currentMedal= "+currentMedal
					+", currentEnergy= "+currentEnergy
					+", changedGiftList= " + LogUtility.listToString<Gift>(giftList)
					+ ", changedInventoryList="+ LogUtility.listToString<Inventory>(changedInventoryList)
					+ "]");
			}

			// The callback fires after logging, for both success and failure, so the receiver must
			// check result before trusting the numbers.
			if (onTakeAllGiftRs != null) {
				onTakeAllGiftRs (result,description,currentGold,currentGem,currentMedal,currentEnergy,lastUpdateEnergy,giftList,changedInventoryList);
			}

		}

		public void setOnTakeGiftRs(OnTakeGiftRs onTakeGiftRs){
			this.onTakeGiftRs = onTakeGiftRs;
		}

		/// <summary>
		/// Reads the same keys as parseAllTakeGiftRs; only the callback slot and the log label
		/// differ.
		/// </summary>
		private void parseTakeGiftRs(BaseEvent evt){
			const string debugLabel = "GiftSystemListener [receive takeGiftRs param";
			ISFSObject ret = (SFSObject)evt.Params["params"];
			bool result = ret.GetUtfString("result")=="success";
			string description = ret.GetUtfString("description");
			int currentGold = 0;
			int currentGem = 0;
			int currentMedal = 0;
			int currentEnergy = 0;
			string lastUpdateEnergy = string.Empty;
			List<Gift> giftList = new List<Gift> ();
			List<Inventory> changedInventoryList = new List<Inventory> ();
			if (result) {
				currentGold = ret.GetInt("currentGold");
				currentGem = ret.GetInt("currentGem");
				currentMedal = ret.GetInt("currentMedal");
				currentEnergy = ret.GetInt("currentEnergy");
				lastUpdateEnergy = ret.GetUtfString("lastUpdateEnergy");
				ISFSArray giftArr = ret.GetSFSArray("changedGiftList");
				for(int i=0;i<giftArr.Size();i++) {
					giftList.Add((Gift)giftArr.GetClass(i));
				}
				ISFSArray invenArr = ret.GetSFSArray("changedInventoryList");
				for(int i=0;i<invenArr.Size();i++) {
					changedInventoryList.Add((Inventory)invenArr.GetClass(i));
				}
			}
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":"+debugLabel
					+ ": result="+result
					+", description="+description
					+", currentGold= "+currentGold
					+", currentGem= "+currentGem
					+", currentMedal= "+currentMedal
					+", currentEnergy= "+currentEnergy
					+", changedGiftList= " + LogUtility.listToString<Gift>(giftList)
					+ ", changedInventoryList="+ LogUtility.listToString<Inventory>(changedInventoryList)
					+ "]");
			}

			if (onTakeGiftRs != null) {
				onTakeGiftRs (result,description,currentGold,currentGem,currentMedal,currentEnergy,lastUpdateEnergy,giftList,changedInventoryList);
			}

		}

		public void setOnGetGiftListRs(OnGetGiftListRs onGetGiftListRs){
			this.onGetGiftListRs = onGetGiftListRs;
		}

		private void parseGetGiftListRs(BaseEvent evt){
			const string debugLabel = "GiftSystemListener [receive getGiftListRs param";
			ISFSObject ret = (SFSObject)evt.Params["params"];
			bool result = ret.GetUtfString("result")=="success";
			string description = ret.GetUtfString("description");
			List<Gift> giftList = new List<Gift> ();
			// A successful reply with an empty array also yields an empty list, so only result
			// tells success from failure.
			if (result) {
				ISFSArray giftArr = ret.GetSFSArray("giftList");
				for(int i=0;i<giftArr.Size();i++) {
					giftList.Add((Gift)giftArr.GetClass(i));
				}
			}
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":"+debugLabel
					+ ": result="+result
					+", description="+description
					+", giftList="+ LogUtility.listToString<Gift>(giftList)
					+ "]");
			}

			if (onGetGiftListRs != null) {
				onGetGiftListRs (result,description,giftList);
			}
		}

		public void setOnTakeFreeGemBySeeingAdRs(OnTakeFreeGemBySeeingAdRs onTakeFreeGemBySeeingAdRs){
			this.onTakeFreeGemBySeeingAdRs = onTakeFreeGemBySeeingAdRs;
		}

		private void parseTakeFreeGemBySeeingAdRs(BaseEvent evt){
			const string debugLabel = "GiftSystemListener [receive takeFreeGemBySeeingAdRs param";
			ISFSObject ret = (SFSObject)evt.Params["params"];
			bool result = ret.GetUtfString("result")=="success";
			string description = ret.GetUtfString("description");
			int currentGem=0;
			// Only currentGem is read; on failure the callback receives 0, which is not a real
			// balance.
			if (result) {
				currentGem = ret.GetInt("currentGem");
			}
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString()+":"+debugLabel
					+ ": result="+result
					+", description="+description
					+", currentGem= "+currentGem
					+ "]");
			}

			if (onTakeFreeGemBySeeingAdRs != null) {
				onTakeFreeGemBySeeingAdRs (result,description,currentGem);
			}
		}
	}
}
