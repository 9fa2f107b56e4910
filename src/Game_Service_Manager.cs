/*
 * Records the chosen game mode in PlayerPrefs on Awake, keeps itself alive across scene loads, and
 * enables the main service the first time the Menu scene loads.
 */
using UnityEngine;

using com.pelroFen.chaosSphere.client;
using com.pelroFen.chaosSphere.client.messageHandler;
using com.pelroFen.chaosSphere.common.networkObject;
using UnityEngine.SceneManagement;

public class Game_Service_Manager : MonoBehaviour
{

    public enum GAME_MODE
    {
        CLIENT,
        SERVER
    }
    public GAME_MODE game_mode;
    public MainSystem_Service main_service;
    public bool isSetStartServer;

    // Use this for initialization
    void Awake()
    {
        if (game_mode == GAME_MODE.CLIENT)
        {
            // Both modes mark the player offline; only server mode also stores Menu as the reset
            // scene.
            PlayerPrefs.SetString("GAME_MODE", "CLIENT");

            //set status
            PlayerPrefs.SetString("PlayerStatus", "offline");
        }
        else if (game_mode == GAME_MODE.SERVER)
        {
            PlayerPrefs.SetString("GAME_MODE", "SERVER");
            PlayerPrefs.SetString("ResetConnectionScene", "Menu");

            PlayerPrefs.SetString("PlayerStatus", "offline");
        }
    }

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void OnEnable()
    {
        // Paired with OnDisable so the handler is not left registered twice.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Registered with SceneManager.sceneLoaded while this component is enabled.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Menu")
        {

            // The flag stays true for this object's lifetime, so later Menu loads leave
            // main_service alone even if it has been disabled.
            if (!isSetStartServer && !main_service.enabled)
            {
                main_service.enabled = true;
                isSetStartServer = true;
            }
        }
    }
}
