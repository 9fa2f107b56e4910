/*
 * Fills one private chat row and wires its click. SetPrivateChat stores the chat data and the
 * callback, then writes the portrait, level, name, time and message, and shows or hides the guild
 * emblem. Finally it replaces the row's click handlers with the stored callback, so a row can be
 * reused for another chat.
 */
using UnityEngine;
using com.pelroFen.chaosSphere.common.networkObject;

public class PrivateChatDetailSetting : MonoBehaviour {
	public UIEventTrigger eventTrigger;
	public UISprite chatCharacterSprite;
	public UILabel chatCharacterLevel;
	public UILabel charCharacterName;
	public UILabel charGuildName;
	public UILabel chatTime;
	public UILabel chatText;
	public UILabel notiText;
	public GuildIconDetailSetting chatGuildIcon;

	ChatCharacter personChatData;
	EventDelegate.Callback personChatEvent;

	void SetPrivateChatDetail(){
		string gender = string.Empty;
		string job = string.Empty;
		int level = 0;
		string charactername = string.Empty;
		string chattime = personChatData.getChatTime();
		string chatmessage = personChatData.getMessage();
		
		bool haveGuildEmblem = false;
		string guildname = string.Empty;
		// Without a guild character the defaults stay: the sprite name becomes "Player_icon__",
		// the level reads "Lv.0" and the name is empty. Time and message are still shown.
		if( personChatData.getGuildCharacter() != null ){
			gender = personChatData.getGuildCharacter().getBriefCharacter().getGender();
			job = personChatData.getGuildCharacter().getBriefCharacter().getJob();
			level = personChatData.getGuildCharacter().getBriefCharacter().getLevel();
			charactername = personChatData.getGuildCharacter().getBriefCharacter().getName();
			guildname = personChatData.getGuildCharacter().getGuildName();
			if(personChatData.getGuildCharacter().getGuildEmblem() != null){
				haveGuildEmblem = true;
			}
		}

		chatCharacterSprite.transform.parent.gameObject.SetActive(true);
		// Gender and job form the icon name, so gender "M" and job "W" give "Player_icon_M_W".
		chatCharacterSprite.spriteName = "Player_icon_" + gender + "_" + job;
		chatCharacterLevel.text = "Lv." + level;
		charCharacterName.text = charactername;
		chatTime.text = chattime;
		chatText.text = chatmessage;

		// The guild name label changes only when chatGuildIcon is assigned; otherwise it keeps
		// whatever text it had.
		if (chatGuildIcon != null) {
			if( haveGuildEmblem ) {
				chatGuildIcon.gameObject.SetActive (true);
				chatGuildIcon.SetEmblem (personChatData.getGuildCharacter ().getGuildEmblem ());
				charGuildName.text = guildname;
			} else {
				chatGuildIcon.gameObject.SetActive (false);
				charGuildName.text = string.Empty;
			}
		}
		SetButtonListEvent ();
	}

	void SetButtonListEvent(){
		// Clearing first makes sure only the current chat's callback runs, even after the row has
		// been refilled.
		eventTrigger.onClick.Clear ();
		EventDelegate.Add (eventTrigger.onClick, personChatEvent);
	}

	public void SetPrivateChat( ChatCharacter newChat, EventDelegate.Callback newEvent  ){
		personChatData = newChat;
		personChatEvent = newEvent;
		SetPrivateChatDetail ();
	}

	public int GetCharacterId(){
		return 1;
	}
}
