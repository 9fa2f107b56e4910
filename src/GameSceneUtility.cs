/*
 * Wraps Unity scene loading and the current scene's name. Every public load call uses Single mode.
 * Some calls first store the target or previous scene name in PlayerPrefs under "Next_Scene" or
 * "LastScene" before opening the "Loading" scene, leaving the values for later code to read.
 * CallLoading shows or hides an object named "Loading".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneUtility : MonoBehaviour
{
    /// <summary>
    /// A mode of 0 replaces all loaded scenes; any other value adds the scene beside them.
    /// </summary>
    private static void LoadSyncSceneCommand(string sceneName, int mode)
    {
        if (0 == mode)
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
        }
        
        else
        {
            SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }
    }
    private static AsyncOperation LoadAsyncSceneCommand(string sceneName, int mode)
    {
        if (0 == mode)
        {
            return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
    }

    /// <summary>
    /// The key must be written before the switch, since the Loading scene starts once this call
    /// returns.
    /// </summary>
    public static void LoadSceneWithLoading(string sceneName)
    {
        PlayerPrefs.SetString("Next_Scene", sceneName);
        LoadSyncSceneCommand("Loading", 0);
    }
    public static void LoadSceneWithLoadingAndPreviousScene(string sceneName, string previousSceneName)
    {
        PlayerPrefs.SetString("Next_Scene", sceneName);
        PlayerPrefs.SetString("LastScene", previousSceneName);
        LoadSyncSceneCommand("Loading", 0);
    }
    public static void LoadSceneWithPreviousScene(string sceneName, string previousSceneName)
    {
        PlayerPrefs.SetString("LastScene", previousSceneName);
        LoadSyncSceneCommand(sceneName, 0);
    }
    public static void LoadScene(string sceneName)
    {
        LoadSyncSceneCommand(sceneName, 0);
    }
    public static AsyncOperation LoadAsyncScene(string sceneName)
    {
        return LoadAsyncSceneCommand(sceneName, 0);
    }

    public static string GetCurrentSceneName()
    {
        string _SceneName = SceneManager.GetActiveScene().name;
        // A scene named, for example, "Forest_BattleStage2" is reported as "Battle".
        if (_SceneName.Contains("_BattleStage") == true)
        {
            _SceneName = "Battle";
        }

        return _SceneName;
    }
    
    /// <summary>
    /// Hiding by zero scale keeps the object active, so GameObject.Find can still locate it on
    /// later calls.
    /// </summary>
    public static void CallLoading(bool isOpen, bool isCounting = true)
    {
        GameObject _LoadingObject = GameObject.Find("Loading");
        if (_LoadingObject != null)
        {
            if (isOpen == true)
            {
                _LoadingObject.transform.localScale = Vector3.one;
            }
            else
            {
                _LoadingObject.transform.localScale = Vector3.zero;
            }
        }
    }
}
