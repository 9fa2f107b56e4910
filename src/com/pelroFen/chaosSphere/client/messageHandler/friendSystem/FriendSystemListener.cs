/*
 * Turns SmartFox extension responses for the friend system into typed callbacks, picking them out
 * by their "cmd" string. registerEventListener has to run first: it lets the base class register
 * its listeners and then subscribes onExtensionResponse to EXTENSION_RESPONSE. Each parse method
 * reads the "params" object, turns "result" into a bool and reads "description". It unpacks any
 * payload only on success, logs when debug mode is on, and calls the single callback stored by the
 * matching setter. Callbacks should be set before their responses arrive; a response with no
 * callback set is parsed, logged if debugging, and dropped.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using com.pelroFen.chaosSphere.client.utility;
using Sfs2X.Core;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

namespace com.pelroFen.chaosSphere.client.messageHandler.friendSystem
{
	public class FriendSystemListener : BaseSystemListener
	{
		/// <summary>
		/// One callback slot per response type. Each setter overwrites its slot, so only the most
		/// recently set delegate is called; setting null stops forwarding for that response.
		/// </summary>
		private OnGetFriendCharacterDataRs onGetFriendCharacterDataRs;
		private OnEndBattlePvpFriend onEndBattlePvpFriend;
		private OnStartBattlePvpFriend onStartBattlePvpFriend;
		private OnGetFriendListRs onGetFriendListRs;
		private OnAcceptFriendRs onAcceptFriendRs;
		private OnDeleteFriendRs onDeleteFriendRs;
		private OnGetOutGoingFriendRequestListRs onGetOutGoingFriendRequestListRs;
		private OnGetInCommingFriendRequestListRs onGetInCommingFriendRequestListRs;
		private OnAddFriendRs onAddFriendRs;
		private OnSearchPlayerRs onSearchPlayerRs;
		private OnGetRandomCharacterListRs onGetRandomCharacterListRs;

		public FriendSystemListener()
		{
		}
		
		
		/// <summary>
		/// The base registration runs before this class adds its own EXTENSION_RESPONSE handler.
		/// </summary>
		public override void registerEventListener(SmartFox smartFox){
			base.registerEventListener(smartFox);
			smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(onExtensionResponse));
		}

		/// <summary>
		/// Matching is exact and case-sensitive on the "cmd" string, for example "getFriendListRs"
		/// goes to parseGetFriendListRs. Any command not listed falls through every branch and is
		/// ignored without error.
		/// </summary>
		public override void onExtensionResponse(BaseEvent evt){
			string cmd = (string)evt.Params["cmd"];
			if (cmd == "getRandomCharacterListRs"){
				parseGetRandomCharacterListRs (evt);
			} else if (cmd == "searchPlayerRs"){
				parseSearchPlayerRs (evt);
			} else if (cmd == "addFriendRs"){
				parseAddFriendRs (evt);
			} else if (cmd == "getIncomingFriendRequestListRs"){
				parseGetInComingFriendRequestListRs (evt);
			} else if (cmd == "getOutgoingFriendRequestListRs"){
				parseGetOutGoingFriendRequestListRs (evt);
			} else if (cmd == "deleteFriendRs"){
				parseDeleteFriendRs (evt);
			} else if (cmd == "acceptFriendRs"){
				parseAcceptFriendRs (evt);
			} else if (cmd == "getFriendListRs"){
				parseGetFriendListRs(evt);
			} else if (cmd == "startPvpBattleWithFriendRs"){
				parseStartPvpBattleWithFriendRs(evt);
			} else if (cmd == "endPvpBattleWithFriendRs"){
				parseEndPvpBattleWithFriendRs (evt);
			} else if (cmd == "getFriendCharacterDataRs"){
				parseGetFriendCharacterDataRs (evt);
			} 
		}			
		
		public void setOnGetFriendCharacterDataRs(OnGetFriendCharacterDataRs onGetFriendCharacterDataRs){
			this.onGetFriendCharacterDataRs = onGetFriendCharacterDataRs;
		}
		
		/// <summary>
		/// result is true only when "result" equals "success" exactly; "fail", "Success" or any
		/// other value gives false. On failure the callback still receives a freshly constructed
		/// CharacterData, not null, and the debug log's toString call has an object to work on.
		/// </summary>
		private void parseGetFriendCharacterDataRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			CharacterData friendCharacterData = new CharacterData ();
			
			if (result){
				// The cast is a direct cast, so a class object of another type here throws
				// InvalidCastException instead of yielding null.
				friendCharacterData = (CharacterData) sfsObject.GetClass ("friendCharacterData");		
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  getFriendCharacterDataRs param: result="+result+", description="+description+", friendCharacterData="+friendCharacterData.toString()+"]");	
			}
			if (onGetFriendCharacterDataRs != null){
				onGetFriendCharacterDataRs (result, description, friendCharacterData);
			}
		}

		/// <summary>
		/// On a failed result the CharacterData argument is a default-constructed instance, so
		/// receivers should check result before reading it.
		/// </summary>
		public delegate void  OnGetFriendCharacterDataRs (bool result, string description, CharacterData friendCharacterData);

		public void setOnEndBattlePvpFriend(OnEndBattlePvpFriend onEndBattlePvpFriend){
			this.onEndBattlePvpFriend = onEndBattlePvpFriend;
		}
		
		/// <summary>
		/// This response carries no payload beyond result and description, so the callback gets
		/// just those two values.
		/// </summary>
		private void parseEndPvpBattleWithFriendRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  endPvpBattleWithFriendRs param: result="+result+", description="+description+"]");	
			}
			if (onEndBattlePvpFriend != null){
				onEndBattlePvpFriend (result, description);
			}
		}

		public delegate void  OnEndBattlePvpFriend (bool result, string description);

		public void setOnStartBattlePvpFriend(OnStartBattlePvpFriend onStartBattlePvpFriend){
			this.onStartBattlePvpFriend = onStartBattlePvpFriend;
		}

		/// <summary>
		/// Same pattern as the friend-data response, with the opponent read from "pvpCharacter"
		/// only when result is true.
		/// </summary>
		private void parseStartPvpBattleWithFriendRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			CharacterData pvpCharacter = new CharacterData ();

			if (result){
				pvpCharacter = (CharacterData) sfsObject.GetClass ("pvpCharacter");			
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  startPvpBattleWithFriendRs param: result="+result+", description="+description+", pvpCharacter="+pvpCharacter.toString()+"]");	
			}
			if (onStartBattlePvpFriend != null){
				onStartBattlePvpFriend (result, description, pvpCharacter);
			}
		}

		public delegate void OnStartBattlePvpFriend(bool result, string description, CharacterData pvpCharacter);

		public void setOnGetFriendListRs(OnGetFriendListRs onGetFriendListRs){
			this.onGetFriendListRs = onGetFriendListRs;
		}
		
		/// <summary>
		/// The callback always gets a list, never null. It is empty on failure or when "friendList"
		/// is absent. Otherwise it holds one FriendCharacter per array entry in array order, for
		/// example three entries in give three items out.
		/// </summary>
		private void parseGetFriendListRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");

			ISFSArray characterList = null;
			List<FriendCharacter> friendList = new List<FriendCharacter> ();
		
			if (result){
				characterList = sfsObject.GetSFSArray ("friendList");
				if (characterList != null){					
					for (int i=0; i<characterList.Count; i++){
						// Each element is cast directly to FriendCharacter, so an element of
						// another class throws InvalidCastException and the callback is not
						// reached.
						friendList.Add ((FriendCharacter)characterList.GetClass (i));
					}
				}
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  getFriendListRs param: result="+result+", description="+description+", friendList="+LogUtility.listToString<FriendCharacter>(friendList)+"]");	
			}
			if (onGetFriendListRs != null){
				onGetFriendListRs (result, description, friendList);
			}
		}

		public delegate void OnGetFriendListRs(bool result, string description, List<FriendCharacter> friendList);

		public void setOnAcceptFriendRs(OnAcceptFriendRs onAcceptFriendRs){
			this.onAcceptFriendRs = onAcceptFriendRs;
		}
		
		/// <summary>
		/// Like the add and delete responses, it reports only success and the server's description.
		/// </summary>
		private void parseAcceptFriendRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");

			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  acceptFriendRs param: result="+result+", description="+description+"]");	
			}
			if (onAcceptFriendRs != null){
				onAcceptFriendRs (result, description);
			}
		}

		public delegate void OnAcceptFriendRs(bool result, string description);

		public void setOnDeleteFriendRs(OnDeleteFriendRs onDeleteFriendRs){
			this.onDeleteFriendRs = onDeleteFriendRs;
		}
		
		private void parseDeleteFriendRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  deleteFriendRs param: result="+result+", description="+description+"]");	
			}
			if (onDeleteFriendRs != null){
				onDeleteFriendRs (result, description);
			}
		}

		public delegate void OnDeleteFriendRs(bool result, string description);

		public void setOnGetInCommingFriendRequestListRs(OnGetInCommingFriendRequestListRs onGetInCommingFriendRequestListRs){
			this.onGetInCommingFriendRequestListRs = onGetInCommingFriendRequestListRs;
		}
		
		/// <summary>
		/// Reads the array under "incomingFriendRequestList". As with the friend list, failure or a
		/// missing array gives an empty list rather than null.
		/// </summary>
		private void parseGetInComingFriendRequestListRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			ISFSArray characterList = null;
			List<FriendCharacter> incommingFriendRequestList = new List<FriendCharacter> ();
			
			if (result){
				characterList = sfsObject.GetSFSArray ("incomingFriendRequestList");
				if (characterList != null){					
					for (int i=0; i<characterList.Count; i++){
						incommingFriendRequestList.Add ((FriendCharacter)characterList.GetClass (i));
					}
				}
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  getIncomingFriendRequestListRs param: result="+result+", description="+description+", incommingFriendRequestList="+LogUtility.listToString<FriendCharacter>(incommingFriendRequestList)+"]");	
			}
			if (onGetInCommingFriendRequestListRs != null){
				onGetInCommingFriendRequestListRs (result, description, incommingFriendRequestList);
			}
		}

		public delegate void OnGetInCommingFriendRequestListRs(bool result, string description, List<FriendCharacter> outgoingFriendRequestList);

		public void setOnGetOutGoingFriendRequestListRs(OnGetOutGoingFriendRequestListRs onGetOutGoingFriendRequestListRs){
			this.onGetOutGoingFriendRequestListRs = onGetOutGoingFriendRequestListRs;
		}
		
		/// <summary>
		/// The array key is "outgoingFriendRequestList". Empty-list handling and the per-element
		/// cast match the other list responses.
		/// </summary>
		private void parseGetOutGoingFriendRequestListRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			ISFSArray characterList = null;
			List<FriendCharacter> outgoingFriendRequestList = new List<FriendCharacter> ();
			
			if (result){
				characterList = sfsObject.GetSFSArray ("outgoingFriendRequestList");
				if (characterList != null){					
					for (int i=0; i<characterList.Count; i++){
						outgoingFriendRequestList.Add ((FriendCharacter)characterList.GetClass (i));
					}
				}
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  getOutgoingFriendRequestListRs param: result="+result+", description="+description+", outgoingFriendRequestList="+LogUtility.listToString<FriendCharacter>(outgoingFriendRequestList)+"]");	
			}
			if (onGetOutGoingFriendRequestListRs != null){
				onGetOutGoingFriendRequestListRs (result, description, outgoingFriendRequestList);
			}
		}

		public delegate void OnGetOutGoingFriendRequestListRs(bool result, string description, List<FriendCharacter> requestFriendCharacterList);

		public void setOnAddFriendRs(OnAddFriendRs onAddFriendRs){
			this.onAddFriendRs = onAddFriendRs;
		}
		
		/// <summary>
		/// result is derived the same way, where only the exact string "success" counts as true.
		/// </summary>
		private void parseAddFriendRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  addFriendRs param: result="+result+", description="+description+"]");	
			}
			if (onAddFriendRs != null){
				onAddFriendRs (result, description);
			}
		}

		public delegate void OnAddFriendRs(bool result, string description);

		public void setOnSearchPlayerRs(OnSearchPlayerRs onSearchPlayerRs){
			this.onSearchPlayerRs = onSearchPlayerRs;
		}
		
		/// <summary>
		/// A failed search passes a default-constructed FriendCharacter, so a "not found" reply
		/// reaches the callback as result false with a non-null object.
		/// </summary>
		private void parseSearchPlayerRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			
			FriendCharacter foundCharacter = new FriendCharacter ();
			
			if (result){
				foundCharacter = (FriendCharacter) sfsObject.GetClass ("foundCharacter");			
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  searchPlayerRs param: result="+result+", description="+description+", foundCharacter="+foundCharacter.toString()+"]");	
			}
			if (onSearchPlayerRs != null){
				onSearchPlayerRs (result, description, foundCharacter);
			}
		}

		public delegate void OnSearchPlayerRs(bool result, string description, FriendCharacter foundCharacter);
		
		public void setOnGetRandomCharacterListRs(OnGetRandomCharacterListRs onGetRandomCharacterListRs){
			this.onGetRandomCharacterListRs = onGetRandomCharacterListRs;
		}
		
		/// <summary>
		/// Reads the "randomCharacterList" array. The callback receives those characters in array
		/// order, or an empty list on failure or a missing array.
		/// </summary>
		private void parseGetRandomCharacterListRs(BaseEvent evt){
			ISFSObject sfsObject = (SFSObject)evt.Params ["params"];
			bool result = sfsObject.GetUtfString ("result") == "success";
			string description = sfsObject.GetUtfString ("description");
			ISFSArray characterList = null;
			List<FriendCharacter> randomCharacterList = new List<FriendCharacter> ();

			if (result){
				characterList = sfsObject.GetSFSArray ("randomCharacterList");
				if (characterList != null){					
					for (int i=0; i<characterList.Count; i++){
						randomCharacterList.Add ((FriendCharacter)characterList.GetClass (i));
					}
				}
			}
			if (isDebugMode()){
				LogMsgInTextbox (LogUtility.getCurrentDateTimeString () + ":FriendSystemListener [receive  getRandomCharacterListRs param: result="+result+", description="+description+", characterList="+LogUtility.listToString<FriendCharacter>(randomCharacterList)+"]");	
			}
			if (onGetRandomCharacterListRs != null){
				onGetRandomCharacterListRs (result, description, randomCharacterList);
			}
		}

		public delegate void OnGetRandomCharacterListRs(bool result, string description, List<FriendCharacter> randomCharacterList);

	}	
}
