/*
 * Parses the event-system replies and hands them to callbacks. After registerEventListener
 * subscribes onExtensionResponse, each extension response is checked against getCurrentEventListRs
 * and getActivityRewardRs and passed to the matching parser. That parser reads result and
 * description and calls its single callback slot if one is set. The event list is converted to
 * GameEvent objects, while the activity reward's changedGiftList is passed on as the raw
 * ISFSArray.
 */
using System.Collections.Generic;
using com.pelroFen.chaosSphere.client.utility;
using com.pelroFen.chaosSphere.common.networkObject;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace com.pelroFen.chaosSphere.client.messageHandler.eventSystem {
	public class EventSystemListener : BaseSystemListener {
		public delegate void OnGetCurrentEventListRs(bool result, string description, List<GameEvent> eventList);
		private OnGetCurrentEventListRs onGetCurrentEventListRs;

		/// <summary>
		/// changedGiftList is handed over unconverted, and it is read whether or not the request
		/// succeeded.
		/// </summary>
		public delegate void OnGetActivityRewardRs(bool result, string description, ISFSArray changedGiftList);
		private OnGetActivityRewardRs onGetActivityRewardRs;
		
		public EventSystemListener(){}
		
		public override void registerEventListener(Sfs2X.SmartFox smartFox) {
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, onExtensionResponse);
		}
		
		/// <summary>
		/// The two checks are separate ifs rather than else-if; cmd can match at most one, so only
		/// one parser runs.
		/// </summary>
		public override void onExtensionResponse(BaseEvent evt) {
			string cmd = (string)evt.Params["cmd"];
			if(cmd == "getCurrentEventListRs") {
				parseGetCurrentEventListRs(evt);
			}
			if(cmd == "getActivityRewardRs") {
				parseGetActivityRewardRs(evt);
			}
		}

		public void setOnGetCurrentEventListRs(OnGetCurrentEventListRs onGetCurrentEventListRs)
		{
			this.onGetCurrentEventListRs = onGetCurrentEventListRs;
		}

		public void setOnActivityRewardRs(OnGetActivityRewardRs onGetActivityRewardRs)
		{
			this.onGetActivityRewardRs = onGetActivityRewardRs;
		}

		
		private void parseGetCurrentEventListRs(BaseEvent evt) {
			ISFSObject dataObj = (SFSObject) evt.Params["params"];

			bool result = dataObj.GetUtfString("result") == "success" ? true : false;
			string description = dataObj.GetUtfString("description");
			// Stays empty on failure, so the callback never receives null here.
			List<GameEvent> gameEventList = new List<GameEvent>();
			
			if (result) {
				ISFSArray gameEventListData = dataObj.GetSFSArray("eventList");
				for(int i=0; i<gameEventListData.Size(); i++) {
					 gameEventList.Add((GameEvent)gameEventListData.GetClass(i));
				}
			}
			
			// テスト用
			if(isDebugMode()) {
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EventSystemListener [receive getCurrentEventListRs param: result=" + result + ", description=" + description + ", gameEventList=" + LogUtility.listToString(gameEventList) + "]");
			}
			
			if(this.onGetCurrentEventListRs != null) {
				this.onGetCurrentEventListRs(result, description, gameEventList);
			}
		}

		private void parseGetActivityRewardRs(BaseEvent evt) {
			ISFSObject dataObj = (SFSObject) evt.Params["params"];
			
			bool result = dataObj.GetUtfString("result") == "success" ? true : false;
			string description = dataObj.GetUtfString("description");
			// Read before result is checked, so on failure the callback gets whatever the server
			// sent under this key.
			ISFSArray changedGiftList = dataObj.GetSFSArray("changedGiftList");
			
			if (result) {
				// Debug logging happens only on success with a non-empty list; a successful reply
				// with an empty list logs nothing.
				if(changedGiftList.Count > 0) {
				 	if(isDebugMode()) {
						LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EventSystemListener [receive getActivityRewardRs param: result=" + result + ", description=" + description + ", changeGiftList=" + LogUtility.sfsArrayToString(changedGiftList) + "]");
				 	}
					
				}
				
			}else{
				// Failures are written to the textbox whether or not debug mode is on.
				LogMsgInTextbox(LogUtility.getCurrentDateTimeString() + ":EventSystemListener [receive getActivityRewardRs param: result=" + result + ", description=" + description);
			}
			
			if(this.onGetActivityRewardRs != null) {
				this.onGetActivityRewardRs(result, description, changedGiftList);
			}
		}
	}
}
