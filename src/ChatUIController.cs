/*
 * Keeps one chat panel alive across scene loads and places it for each scene. Awake makes the
 * object persistent and subscribes to scene load and unload. In Class_select and Battle the panel
 * is moved to an anchor's world position each time ShowChat runs. In Dungeon it is reparented
 * under an autoplay panel at a fixed offset. Leaving any of these scenes clears the anchor and
 * hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ChatUIController : MonoBehaviour
{
    public UIPanel chatPanel;
    public Chat_Controller chatController;

    private Transform positionRef;
    private string sceneName;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    void OnSceneUnloaded(Scene scene)
    {
        if (scene.name == "Class_select" || scene.name == "Dungeon" || scene.name == "Battle")
        {
            sceneName = string.Empty;
            positionRef = null;
            chatPanel.transform.localPosition = Vector3.zero;
            // Passing isAuto as true skips CheckChatCondition(false), so a scene change hides the
            // panel without the call that a manual close makes.
            HideChat(true);
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Class_select" || scene.name == "Dungeon" || scene.name == "Battle")
        {
            sceneName = scene.name;
            GetChatPosition();
        }
    }

    private void GetChatPosition()
    {
        if (sceneName == "Class_select")
        {
            positionRef = GameObject.Find("UI_Root/Camera/Anchor/Home_Panel/Right_Anchor").transform;
        }
        else if (sceneName == "Dungeon")
        {
            chatPanel.transform.parent = GameObject.Find("UI/Camera/MainCamAnchor/AutoPlay_Panel").transform;
            chatPanel.transform.localPosition = new Vector3(0f, -350f, 0f);
        }
        else if (sceneName == "Battle")
        {
            positionRef = GameObject.Find("UI/Camera/Anchor/Right_Panel/ChatPoint").transform;
        }
    }

    private void SetChatPosition()
    {
        if (sceneName == "Class_select" || sceneName == "Battle")
        {
            // Looks the anchor up again if it was cleared or not yet found. GameObject.Find
            // returns null for a missing path, and reading .transform on that null throws.
            if (positionRef == null)
            {
                GetChatPosition();
            }

            chatPanel.transform.position = positionRef.position;
        }
    }

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void ShowChat()
    {
        SetChatPosition();
        chatController.CheckChatCondition(true);
        chatPanel.alpha = 1f;
        chatController.SetIsShowChat(true);
    }

    public void HideChat(bool isAuto = false)
    {
        if (!isAuto)
        {
            chatController.CheckChatCondition(false);
        }
        chatPanel.alpha = 0f;
        chatController.SetIsShowChat(false);
    }

    public void ReturnChatToParent()
    {
        // Moves the panel back under this persistent object, undoing the Dungeon reparent; a child
        // is destroyed along with its parent when that scene unloads.
        chatPanel.transform.parent = this.transform;
    }

    /// <summary>
    /// Coroutine that clears old messages and waits for guild data only when haveGuild is true. It
    /// then requests the private chat list and waits until that finishes.
    /// </summary>
    public IEnumerator UseNewChat(bool haveGuild = false)
    {
        chatController.ClearOldChat();
        if (haveGuild)
        {
            chatController.GetGuildChatData();
            yield return new WaitUntil(() => chatController.GetFinishGetGuildData());
        }
        chatController.ShowPersonChatList();
        yield return new WaitUntil(() => chatController.GetFinishGetPrivateList());
    }

    public void ClearGuildChat()
    {
        chatController.ClearGuildChat();
    }

    public void SetNotiObject(UILabel newNotiObject)
    {
        chatController.SetNotiObject(newNotiObject);
        chatController.HideNotiObject(false);
    }
}
