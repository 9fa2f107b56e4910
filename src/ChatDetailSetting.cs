/*
 * Fills one chat entry's NGUI widgets from a ChatCharacter. Each SetChat overload stores the
 * message, the channel key and an optional click callback in fields. It then calls one of two
 * layouts that read those fields. Messages from other players show avatar, level, an optional
 * guild emblem, and left-aligned name and text. The player's own messages hide the avatar frame
 * and mirror the name, time and text. Only the layout for other players attaches the click
 * callback.
 */
using UnityEngine;
using System;

public class ChatDetailSetting : MonoBehaviour
{
    public UIEventTrigger eventTrigger;
    public UISprite chatCharacterSprite;
    public UILabel chatCharacterLevel;
    public UILabel charCharacterName;
    public UILabel chatTime;
    public UILabel chatText;
    public GuildIconDetailSetting chatGuildIcon;

    private string type;
    private com.pelroFen.chaosSphere.common.networkObject.ChatCharacter chatData;
    private EventDelegate.Callback chatEvent;

    /// <summary>
    /// Wraps a localized channel label in brackets inside an NGUI color tag, which [-] closes. The
    /// four class channels share one color. Any key that matches none of the strings, including
    /// null, falls through to the private-chat label.
    /// </summary>
    private string SelectChatType(string type)
    {
        string newText = string.Empty;
        if (type == "world")
        {
            newText = "[FFFF00][" + Localization.Get("label_public_chat") + "][-]";
        }
        else if (type == "warrior")
        {
            newText = "[D100FFFF][" + Localization.Get("label_warrior_chat") + "][-]";
        }
        else if (type == "mage")
        {
            newText = "[D100FFFF][" + Localization.Get("label_mage_chat") + "][-]";
        }
        else if (type == "ranger")
        {
            newText = "[D100FFFF][" + Localization.Get("label_ranger_chat") + "][-]";
        }
        else if (type == "thief")
        {
            newText = "[D100FFFF][" + Localization.Get("label_assassin_chat") + "][-]";
        }
        else if (type == "guild")
        {
            newText = "[CE9C41FF][" + Localization.Get("label_guild_chat") + "][-]";
        }
        else
        {
            newText = "[1EFF00FF][" + Localization.Get("label_private_chat") + "][-]";
        }

        return newText;
    }

    private void SetOtherChatDetail()
    {
        string chatTime = ConvertChatTime(chatData.getChatTime());
        bool hasGuild = false;

        if (chatData.getGuildCharacter() != null)
        {
            string charGender = chatData.getGuildCharacter().getBriefCharacter().getGender();
            string charJob = chatData.getGuildCharacter().getBriefCharacter().getJob();
            int charLv = chatData.getGuildCharacter().getBriefCharacter().getLevel();
            string charName = chatData.getGuildCharacter().getBriefCharacter().getName();

            charCharacterName.text = SelectChatType(type) + " [B4B4B4FF]" + charName + "[-]";
            if (chatData.getGuildCharacter().getGuildEmblem() != null)
            {
                hasGuild = true;
            }
            // The sprite name is built from the raw gender and job strings. For example, gender
            // "Male" and job "warrior" give "Player_icon_Male_warrior", so the atlas needs a
            // sprite with exactly that spelling.
            chatCharacterSprite.spriteName = "Player_icon_" + charGender + "_" + charJob;
            chatCharacterLevel.text = "Lv." + charLv;
        }
        else
        {
            chatCharacterSprite.spriteName = string.Empty;
            chatCharacterLevel.text = string.Empty;

            // With no sender, the name label shows only the channel prefix and hasGuild stays
            // false, so the emblem is hidden further down.
            charCharacterName.text = SelectChatType(type);
        }

        // Turns back on the avatar frame that SetMyChatDetail hides, so a widget laid out both
        // ways shows it again.
        chatCharacterSprite.transform.parent.gameObject.SetActive(true);

        this.chatTime.text = "[B4B4B4FF]" + chatTime + "[-]";
        chatText.text = chatData.getMessage();

        //localPosition & pivot
        charCharacterName.pivot = UIWidget.Pivot.Left;
        // Fixed offsets and pivots put the name and text on the left and the time on the right;
        // SetMyChatDetail uses the mirrored values.
        charCharacterName.transform.localPosition = new Vector3(-148f, 23f, 0f);

        this.chatTime.pivot = UIWidget.Pivot.Right;
        this.chatTime.transform.localPosition = new Vector3(230f, 25f, 0f);

        chatText.pivot = UIWidget.Pivot.Left;
        chatText.transform.localPosition = new Vector3(-149f, 0f, 0f);

        if (hasGuild)
        {
            chatGuildIcon.gameObject.SetActive(true);
            chatGuildIcon.SetEmblem(chatData.getGuildCharacter().getGuildEmblem());
        }
        else
        {
            chatGuildIcon.gameObject.SetActive(false);
        }

        SetButtonListEvent();
    }

    private void SetMyChatDetail()
    {
        string chatTime = ConvertChatTime(chatData.getChatTime());

        // Without a guild character the name label is not written here, so it keeps whatever text
        // it held before.
        if (chatData.getGuildCharacter() != null)
        {
            string charName = chatData.getGuildCharacter().getBriefCharacter().getName();
            charCharacterName.text = SelectChatType(type) + " [B4B4B4FF]" + charName + "[-]";
        }

        chatCharacterSprite.transform.parent.gameObject.SetActive(false);

        this.chatTime.text = "[B4B4B4FF]" + chatTime + "[-]";
        chatText.text = chatData.getMessage();

        //localPosition & pivot
        charCharacterName.pivot = UIWidget.Pivot.Right;
        charCharacterName.transform.localPosition = new Vector3(230f, 23f, 0f);

        this.chatTime.pivot = UIWidget.Pivot.Left;
        this.chatTime.transform.localPosition = new Vector3(-244f, 25f, 0f);

        chatText.pivot = UIWidget.Pivot.Right;
        chatText.transform.localPosition = new Vector3(230f, 0f, 0f);
        
    }

    private void SetButtonListEvent()
    {
        // Clearing first leaves exactly one handler. Otherwise each SetChat on the same widget
        // would add another handler, and a single click would fire them all.
        eventTrigger.onClick.Clear();
        EventDelegate.Add(eventTrigger.onClick, chatEvent);
    }

    /// <summary>
    /// Reduces a timestamp string to zero-padded 24-hour HH:mm:ss. An empty string gives the
    /// current local time instead. A null string reaches Convert.ToDateTime, which returns
    /// DateTime.MinValue and so gives "00:00:00". Text that can't be parsed under the current
    /// culture throws FormatException.
    /// </summary>
    private string ConvertChatTime(string fullTime)
    {
        if (fullTime != string.Empty)
        {
            return (Convert.ToDateTime(fullTime)).ToString("HH:mm:ss");
        }

        return DateTime.Now.ToString("HH:mm:ss");
    }
    public void SetChat(bool isMyChat, com.pelroFen.chaosSphere.common.networkObject.ChatCharacter newMsg, string chatType, EventDelegate.Callback newEvent = null)
    {
        chatData = newMsg;
        type = chatType;
        chatEvent = newEvent;
        if (isMyChat)
        {
            SetMyChatDetail();
        }
        else
        {
            SetOtherChatDetail();
        }
    }

    public void SetChat(bool isMyChat, com.pelroFen.chaosSphere.common.networkObject.GuildCharacter newCharacter, com.pelroFen.chaosSphere.common.networkObject.ChatMessage newMsg, string chatType, EventDelegate.Callback newEvent = null)
    {
        // Combines a separately delivered sender and message into one ChatCharacter, so both
        // layouts read the same getters; only the message's time and text are copied in.
        chatData = new com.pelroFen.chaosSphere.common.networkObject.ChatCharacter(newCharacter, newMsg.getChatTime(), newMsg.getMessage());
        type = chatType;
        chatEvent = newEvent;
        if (isMyChat)
        {
            SetMyChatDetail();
        }
        else
        {
            SetOtherChatDetail();
        }
    }
}
