using UnityEngine;
using System;
using System.Collections.Generic;
using com.pelroFen.chaosSphere.common.networkObject;

/// <summary>
/// The chat panel inside the persistent chat overlay (ChatUIController). Keeps the messages of each
/// channel ("world" and the class channels, "guild", "person_&lt;characterId&gt;") and the private
/// chat list, shows the current channel's rows (ChatDetailSetting) and the private list
/// (PrivateChatDetailSetting), sends what is typed through ChatSystem_Service, and counts unread
/// messages on the badge label of the current scene while the chat is hidden.
/// </summary>
public class Chat_Controller : MonoBehaviour {

	public GameObject chatDetailPrefab;
	public GameObject privateChatDetailPrefab;
	public Transform chatGrid;
	public Transform personGrid;
	public UIInput chatInput;
	public GameObject cover;
	public string currentChannel = "world";
	public int maxChatCount = 30;

	private ChatSystem_Service chat_service;
	private FriendSystem_Service friend_service;
	private CharacterManager character_manager;
	private Dictionary<string, List<ChatCharacter>> chatList = new Dictionary<string, List<ChatCharacter>>();
	private List<ChatCharacter> personChatList = new List<ChatCharacter>();
	private UILabel notiObject;
	private int notiCount = 0;
	private bool isShowChat = false;

	void Start () {
		chat_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<ChatSystem_Service>();
		friend_service = GameObject.Find("Game_Service_Manager").GetComponentInChildren<FriendSystem_Service>();
		character_manager = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
		chat_service.SetChatController(this);
		friend_service.SetChatController(this);
	}

	private int Get_MyCharacterId () {
		return int.Parse(character_manager.GetCurrentPlayerCharacter()._id);
	}

	public List<ChatCharacter> Get_ChatList (string channel) {
		if (!chatList.ContainsKey(channel)) {
			chatList.Add(channel, new List<ChatCharacter>());
		}
		return chatList[channel];
	}

	public List<ChatCharacter> Get_PersonChatList () {
		return personChatList;
	}

	public int Get_NotiCount () {
		return notiCount;
	}

	public void SetCover (bool isOn) {
		if (cover != null) {
			cover.SetActive(isOn);
		}
	}

	// ***** Receive *****
	public void ReceiveChat (string channel, ChatCharacter chatCharacter) {
		AddChat(channel, chatCharacter, true);
	}

	public void ReceiveChat (string channel, ChatMessage chatMessage, int characterId) {
		AddChat(channel, ToChatCharacter(chatMessage), true);
	}

	private ChatCharacter ToChatCharacter (ChatMessage chatMessage) {
		// A private or guild message carries only the speaker id; the speaker is looked up in the
		// private chat list, else shown without portrait.
		ChatCharacter person = personChatList.Find(x => x.getGuildCharacter().getBriefCharacter().getCharacterId() == chatMessage.getSpeakerId());
		GuildCharacter speaker = person != null ? person.getGuildCharacter() : null;
		return new ChatCharacter(speaker, chatMessage.getChatTime(), chatMessage.getMessage());
	}

	private void AddChat (string channel, ChatCharacter chatCharacter, bool isNew) {
		List<ChatCharacter> list = Get_ChatList(channel);
		list.Add(chatCharacter);
		if (list.Count > maxChatCount) {
			list.RemoveAt(0);
		}
		if (IsShowChannel(channel)) {
			ShowChannel(currentChannel);
		}
		if (isNew && (!isShowChat || !IsShowChannel(channel))) {
			notiCount++;
			HideNotiObject(true);
		}
	}

	private bool IsShowChannel (string channel) {
		// Every public channel shows in the world view.
		if (currentChannel == "world") {
			return channel != "guild" && !channel.StartsWith("person_");
		}
		return channel == currentChannel;
	}

	public void GetGuildChatDataResult (List<ChatMessage> chatMessages) {
		Get_ChatList("guild").Clear();
		foreach (ChatMessage chatMessage in chatMessages) {
			AddChat("guild", ToChatCharacter(chatMessage), false);
		}
	}

	public void GetPersonChatDataResult (int targetId, List<ChatMessage> chatMessages) {
		Get_ChatList("person_" + targetId).Clear();
		foreach (ChatMessage chatMessage in chatMessages) {
			AddChat("person_" + targetId, ToChatCharacter(chatMessage), false);
		}
		ChangeChannel("person_" + targetId);
	}

	public void SetPersonChatList (List<ChatCharacter> chatCharacters) {
		personChatList = chatCharacters;
		ShowPersonList();
	}

	public void AddPersonChatResult (ChatCharacter chatCharacter, bool isOpenChat) {
		int characterId = chatCharacter.getGuildCharacter().getBriefCharacter().getCharacterId();
		if (!personChatList.Exists(x => x.getGuildCharacter().getBriefCharacter().getCharacterId() == characterId)) {
			personChatList.Insert(0, chatCharacter);
			ShowPersonList();
		}
		if (isOpenChat) {
			OpenPersonChat(characterId);
		}
	}

	// ***** Request *****
	public void GetGuildChatData () {
		chat_service.sendGetGuildChatHistory(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), maxChatCount);
	}

	public bool GetFinishGetGuildData () {
		return chat_service.Get_FinishGetGuildData();
	}

	public void ShowPersonChatList () {
		chat_service.sendGetPrivateChatCharacterList();
	}

	public bool GetFinishGetPrivateList () {
		return chat_service.Get_FinishGetPrivateList();
	}

	public void OpenPersonChat (int characterId) {
		chat_service.sendGetPrivateChatHistory(characterId, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), maxChatCount);
	}

	public void AddPersonChat (string characterName) {
		chat_service.sendAddPrivateChat(0, characterName);
	}

	public void OnClickSend () {
		string word = chatInput.value;
		if (currentChannel == "guild") {
			chat_service.sendGuildChat(word);
		}
		else if (currentChannel.StartsWith("person_")) {
			chat_service.sendPrivateChat(int.Parse(currentChannel.Substring("person_".Length)), word);
		}
		else {
			chat_service.sendPublicMessage(word, currentChannel);
		}
		chatInput.value = string.Empty;
	}

	public void VisitCharacter (int characterId) {
		friend_service.SetChatController(this);
		friend_service.sendGetFriendCharacterData(characterId);
	}

	public void VisitCharacterResult () {
		GameSceneUtility.LoadSceneWithLoadingAndPreviousScene("Visit", GameSceneUtility.GetCurrentSceneName());
	}

	// ***** Show *****
	public void ChangeChannel (string channel) {
		currentChannel = channel;
		ShowChannel(channel);
	}

	private void ShowChannel (string channel) {
		if (chatGrid == null || chatDetailPrefab == null) {
			return;
		}
		NGUITools.DestroyChildren(chatGrid);
		foreach (KeyValuePair<string, List<ChatCharacter>> pair in chatList) {
			if (!IsShowChannel(pair.Key)) {
				continue;
			}
			foreach (ChatCharacter chat in pair.Value) {
				ChatDetailSetting row = NGUITools.AddChild(chatGrid.gameObject, chatDetailPrefab).GetComponent<ChatDetailSetting>();
				bool isMyChat = chat.getGuildCharacter() != null && chat.getGuildCharacter().getBriefCharacter().getCharacterId() == Get_MyCharacterId();
				int characterId = chat.getGuildCharacter() != null ? chat.getGuildCharacter().getBriefCharacter().getCharacterId() : 0;
				row.SetChat(isMyChat, chat, pair.Key.StartsWith("person_") ? "person" : pair.Key, () => { if (characterId != 0) { VisitCharacter(characterId); } });
			}
		}
	}

	private void ShowPersonList () {
		if (personGrid == null || privateChatDetailPrefab == null) {
			return;
		}
		NGUITools.DestroyChildren(personGrid);
		foreach (ChatCharacter person in personChatList) {
			int characterId = person.getGuildCharacter().getBriefCharacter().getCharacterId();
			PrivateChatDetailSetting row = NGUITools.AddChild(personGrid.gameObject, privateChatDetailPrefab).GetComponent<PrivateChatDetailSetting>();
			row.SetPrivateChat(person, () => OpenPersonChat(characterId));
		}
	}

	public void ClearOldChat () {
		chatList.Clear();
		personChatList = new List<ChatCharacter>();
		notiCount = 0;
		currentChannel = "world";
		ShowChannel(currentChannel);
		ShowPersonList();
	}

	public void ClearGuildChat () {
		Get_ChatList("guild").Clear();
		if (currentChannel == "guild") {
			ChangeChannel("world");
		}
	}

	// ***** Badge and state *****
	public void SetNotiObject (UILabel newNotiObject) {
		notiObject = newNotiObject;
	}

	public void HideNotiObject (bool isShow) {
		if (notiObject == null) {
			return;
		}
		notiObject.text = notiCount.ToString();
		notiObject.gameObject.SetActive(isShow && notiCount > 0);
	}

	public void SetIsShowChat (bool isShow) {
		isShowChat = isShow;
		if (isShow) {
			notiCount = 0;
			HideNotiObject(false);
		}
	}

	/// <summary>
	/// Keeps the player's own choice to have the chat open or closed.
	/// </summary>
	public void CheckChatCondition (bool isOpen) {
		PlayerPrefs.SetInt("ChatCondition", isOpen ? 1 : 0);
	}
}
