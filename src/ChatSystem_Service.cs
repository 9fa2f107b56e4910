/*
 * Bridges the chat UI and the chat network handler. Outgoing public, private and guild requests
 * are tagged with the current player's character id, and replies and broadcasts come back through
 * listener callbacks registered in initialize. Quick chat actions only raise a cover on the
 * Chat_Controller until the matching reply lowers it. The private contact list and guild history
 * instead show the full loading screen and flip finish flags that callers can poll. The
 * Chat_Controller must be set through SetChatController before chat sends or their replies run,
 * since they call into it without a null check, and failed replies are logged and shown in a
 * popup.
 */
using UnityEngine;
using System;
using com.pelroFen.chaosSphere.common.networkObject;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.client.messageHandler.chatSystem;
using com.pelroFen.chaosSphere.client;
using System.Collections.Generic;

public class ChatSystem_Service : MonoBehaviour {

	private NetworkManager nwMgr;

	/// <summary>
	/// The handler sends requests to the server, and the listener delivers replies and broadcasts
	/// to the callbacks registered in initialize.
	/// </summary>
	private ChatSystemHandler chh;
	private ChatSystemListener chl;

	private CharacterManager character_manager;
	private UserDataManager user_manager;
	
	private PopupPanel_Setting Popup_Setting;

	private Chat_Controller chatController;

	/// <summary>
	/// False before the first request and while a contact-list request is outstanding, then true
	/// once its reply arrives, whether it succeeded or failed.
	/// </summary>
	private bool isFinishGetPrivateList = false;
	/// <summary>
	/// Follows the same pattern for the guild history request.
	/// </summary>
	private bool isFinishGetGuildData = false;

	/// <summary>
	/// initialize does not use the managers, so looking them up afterwards is enough; the sends
	/// below need character_manager, which is only assigned here.
	/// </summary>
	void Start () {
		initialize ();

		user_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<UserDataManager>();
		character_manager = GameObject.Find ("Game_System_Manager").GetComponentInChildren<CharacterManager> ();
	}

	public void initialize(){
		nwMgr = NetworkManager.getSingleton();
		
		// The handler and listener are fetched by type and cast, and each registration below
		// routes one reply or broadcast type to a method in this class.
		chh = (ChatSystemHandler) nwMgr.getSystemHandler( SystemHandlerType.CHAT_SYSTEM_HANDLER); 
		chl = (ChatSystemListener) nwMgr.getSystemListener( SystemListenerType.CHAT_SYSTEM_LISTENER);
		
		chl.setOnSendPublicChatRs(new ChatSystemListener.OnSendPublicChatRs(onSendPublicMessageRs));
		chl.setOnSendPublicChatBc(new ChatSystemListener.OnSendPublicChatBc(onSendPublicChatBc));

		chl.setOnGetPrivateChatCharacterListRs(new ChatSystemListener.OnGetPrivateChatCharacterListRs(onGetPrivateChatCharacterListRs));
		chl.setOnGetPrivateChatHistoryRs(new ChatSystemListener.OnGetPrivateChatHistoryRs(onSendGetPrivateChatHistoryRs));
		chl.setOnAddPrivateChatRs(new ChatSystemListener.OnAddPrivateChatRs(onAddPrivateChatRs));
		chl.setOnAddPrivateChatBc(new ChatSystemListener.OnAddPrivateChatBc(onAddPrivateChatBc));
		chl.setOnSendPrivateChatRs(new ChatSystemListener.OnSendPrivateChatRs(onSendPrivateChatRs));
		chl.setOnSendPrivateChatBc(new ChatSystemListener.OnSendPrivateChatBc(onSendPrivateChatBc));

		chl.setOnSendGuildChatRs(new ChatSystemListener.OnSendGuildChatRs(onSendGuildChatRs));
		chl.setOnSendGuildChatBc(new ChatSystemListener.OnSendGuildChatBc(onSendGuildChatBc));
		chl.setOnGetGuildChatHistoryRs(new ChatSystemListener.OnGetGuildChatHistoryRs(onGetGuildChatHistoryRs));
	}

	/// <summary>
	/// 1 shows the loading screen and 0 hides it; any other value does nothing.
	/// </summary>
	private void Loading(int value)
	{
		if(value == 1)
		{
			GameSceneUtility.CallLoading(true, true);
		}
		else if(value == 0)
		{
			GameSceneUtility.CallLoading(false, true);
		}
	}

	public bool Get_FinishGetPrivateList()
	{
		return isFinishGetPrivateList;
	}

	public bool Get_FinishGetGuildData()
	{
		return isFinishGetGuildData;
	}

#region ---------------主要防呆方式：除了聊天，其餘需Blocker(聊天:不需"阻止玩家操作,支持玩家聊天",及"顯示Loading.action")---------------

	//chat
	public void SetChatController(Chat_Controller newController)
	{
		chatController = newController;
	}

	//所有頻道發送
	public void sendPublicMessage(String word, String type){
		// Null or empty text is dropped silently, with no cover raised and nothing sent.
		if (word != null && word != string.Empty) {
			chatController.SetCover (true);
			// The character id is held as a string and parsed on every send, so a non-numeric id
			// makes int.Parse throw before the request is made.
			chh.sendSendPublicChat (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id), type, word);
		}
	}

	//取得私訊名單
	public void sendGetPrivateChatCharacterList(){
		// Unlike the chat sends, this request blocks the whole screen and clears the finish flag
		// until onGetPrivateChatCharacterListRs runs.
		Loading (1);
		isFinishGetPrivateList = false;
		chh.sendGetPrivateChatCharacterList (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id));
	}

	//取得私訊歷史紀錄
	public void sendGetPrivateChatHistory(int targetId,string chatTime,int msgCount){
		chatController.SetCover (true);
		// chatTime and msgCount are passed through unchanged, and the reply arrives in
		// onSendGetPrivateChatHistoryRs.
		chh.sendGetPrivateChatHistory (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id), targetId, chatTime, msgCount);
	}
	
	//新增私訊
	public void sendAddPrivateChat(int targetId, string targetName){
		chatController.SetCover (true);
		// A target id of 0 means the target is given by name and the id slot is sent as null; any
		// other id is sent with a null name.
		if(targetId==0){
			chh.sendAddPrivateChat (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id), null, targetName);
		}else{
			chh.sendAddPrivateChat(int.Parse(character_manager.GetCurrentPlayerCharacter()._id), targetId, null);
		}
	}
	
	//私訊發送
	public void sendPrivateChat(int targetId, String word){
		if (word != null && word != string.Empty) {
			chatController.SetCover (true);
			chh.sendSendPrivateChat (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id), targetId, word);
		}
	}

	//公會訊息發送
	public void sendGuildChat(String word){
		if (word != null && word != string.Empty) {
			chatController.SetCover (true);
			chh.sendSendGuildChat (int.Parse (character_manager.GetCurrentPlayerCharacter ()._id), word);
		}
	}
	
	//取得公會訊息歷史資訊
	public void sendGetGuildChatHistory(string chatTime, int msgCount){
		Loading (1);
		isFinishGetGuildData = false;
		chh.sendGetGuildChatHistory (int.Parse(character_manager.GetCurrentPlayerCharacter()._id), chatTime, msgCount);
	}

#endregion

#region ---------------Rs---------------
	private void onSendPublicMessageRs(bool result, string description){
		// The cover is lowered whatever the outcome, and on failure the server description is also
		// logged and shown.
		if (result) {
			//Yes
		} else {
			addLog("onSendPublicMessageRs fail. description=" + description);
			PopupLog(description);
		}
		
		//關閉蓋板
		chatController.SetCover (false);
	}

	private void onSendPublicChatBc(ChatCharacter chatCharacter, string channel){
		// Public broadcasts are routed by the channel name the server sent with them.
		chatController.ReceiveChat ( channel, chatCharacter);
	}

	private void onGetPrivateChatCharacterListRs(bool result, string description, int characterId, List<ChatCharacter> chatCharacters){
		if (result) {
			//將名單資料顯現在私訊頻道中
			chatController.SetPersonChatList(chatCharacters);
		} else {
			addLog("onGetPrivateChatCharacterListRs fail. description=" + description);
			PopupLog(description);
		}
		// Set after either outcome, so a caller waiting on this flag is released even when the
		// list could not be loaded.
		isFinishGetPrivateList = true;
		Loading (0);
	}
	
	private void onSendGetPrivateChatHistoryRs(bool result, string description, int characterId, int targetId, List<ChatMessage> chatMessages){
		if (result) {
			//聊天資料整理
			chatController.GetPersonChatDataResult(targetId,chatMessages);
		} else {
			addLog("onSendGetPrivateChatHistoryRs fail ,description=" + description);
			PopupLog(description);
		}
		
		//關閉蓋板
		chatController.SetCover (false);
	}
	
	/// <summary>
	/// The reply to this player's own add request passes true to AddPersonChatResult, while
	/// additions from broadcasts pass false.
	/// </summary>
	private void onAddPrivateChatRs(bool result, string description, int speakerId, ChatCharacter chatCharacter){
		if (result) {
			chatController.AddPersonChatResult(chatCharacter,true);
		} else {
			addLog("onAddPrivateChatRs fail ,description=" + description);
			PopupLog(description);
		}
		//Close cover
		chatController.SetCover (false);
	}
	
	// 當有私人訊息新增時，聊天列表會新增
	private void onAddPrivateChatBc(int listenerId, ChatCharacter chatCharacter){
		//將聊天好友加入選單中
		if (chatCharacter.getGuildCharacter().getBriefCharacter().getCharacterId() != int.Parse(character_manager.GetCurrentPlayerCharacter()._id)) {
			// Broadcasts whose character is the current player are skipped, so only another
			// character's addition reaches the list here.
			chatController.AddPersonChatResult(chatCharacter,false);
		}
	}

	private void onSendPrivateChatRs(bool result,string description){
		if (result) {
			//Yes
		} else {
			addLog("onSendPrivateChatRs fail ,description=" + description);
			PopupLog(description);
		}
		//關閉蓋板
		chatController.SetCover (false);
	}

	private void onSendPrivateChatBc(int listenerId, ChatMessage chatMessage){  // broadcast to target or speaker
		// Both sides key the conversation by the other party. If player 7 receives from 12,
		// listenerId is 7 and the channel is person_12. If 7 sends to 12, listenerId is 12 and the
		// channel is again person_12.
		if (listenerId.ToString () == character_manager.GetCurrentPlayerCharacter()._id) {   // 接收
			chatController.ReceiveChat("person_"+chatMessage.getSpeakerId(), chatMessage,chatMessage.getSpeakerId());
		} else {                                                            // 發送
			chatController.ReceiveChat("person_"+listenerId, chatMessage,listenerId);
		}
	}

	private void onSendGuildChatRs(bool result, string description){
		if (result) {
			// yes
		} else {
			addLog("onSendGuildChatRs fail, description=" + description);
			PopupLog(description);
		}
		chatController.SetCover (false);
	}

	private void onSendGuildChatBc(ChatMessage chatMessage){
		// Guild messages share one channel, so 0 is passed where private messages pass the partner
		// id.
		chatController.ReceiveChat("guild",chatMessage,0);
	}

	private void onGetGuildChatHistoryRs(bool result, string description, int characterId, List<ChatMessage> chatMessages){
		if (result) {
			
			// 取得資料後 須回傳進chatController
			chatController.GetGuildChatDataResult (chatMessages);
		}else{
			addLog("onGetGuildChatHistoryRs fail description=" + description);
			PopupLog(description);
		}
		
		isFinishGetGuildData = true;
		Loading (0);
	}
#endregion

	
	//Popup error
	private void PopupLog(string description){
		// The popup panel is found once and cached; if it cannot be found, the popup is skipped.
		if(Popup_Setting == null){
			GameObject obj = GameObject.Find("Camera/Message_Popup_Panel");
			if(obj != null){
				Popup_Setting = obj.GetComponent<PopupPanel_Setting>();
			}
		}
		
		if(Popup_Setting != null){
			// The server description goes through Notification_Popup_Message.CheckMessage before
			// display.
			Popup_Setting.SettingPopup(string.Empty,Notification_Popup_Message.CheckMessage(description),false,false);
			Popup_Setting.PlayTweenScale(true);
		}
	}
	
	private void addLog(String log) {
		Debug.Log(log);
	}
}
