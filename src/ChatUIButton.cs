/*
 * Looks up the chat controller by the "Chat" tag when it is first needed, registers this button's
 * label as the notification label in Start, and asks the controller to open the chat in CallChat.
 */
using UnityEngine;

public class ChatUIButton : MonoBehaviour
{
    public UILabel notiLabel;

    private ChatUIController chatUIController;

    void Start()
    {
        if (chatUIController == null)
        {
            chatUIController = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
        }

        chatUIController.SetNotiObject(notiLabel);
    }

    public void CallChat()
    {
        if (chatUIController == null)
        {
            chatUIController = GameObject.FindWithTag("Chat").GetComponent<ChatUIController>();
        }

        chatUIController.ShowChat();
    }
}
