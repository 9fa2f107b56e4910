using UnityEngine;

public class GameLogUtility : MonoBehaviour
{
    public static void Log_Tutorial(string text)
    {
#if NSDEBUG
        Debug.Log("<color=#FF00FF>[LOG] : TUTORIAL " + text + "</color>");
#endif
    }

    public static void Log_Timing(string text)
    {
#if NSDEBUG
        Debug.Log("<color=#FF00FF>[LOG] : TIMING " + text + "</color>");
#endif
    }

    public static void Log_Battle(string text)
    {
#if NSDEBUG
        Debug.Log("<color=#FF00FF>[LOG] : BATTLE " + text + "</color>");
#endif
    }

    public static void Log_Battle(string text, int type)
    {
#if NSDEBUG
        switch (type)
        {
            case 0:
                Debug.Log("<color=#FF00FF>[LOG] : BATTLE " + text + "</color>");
                break;

            case 1:
                Debug.LogWarning("<color=#00FF00>[LOG] : BATTLE " + text + "</color>");
                break;

            case 2:
                Debug.LogWarning("<color=#FFFF00>[LOG] : BATTLE " + text + "</color>");
                break;

            case 3:
                Debug.LogWarning("<color=#FF0000>[LOG] : BATTLE " + text + "</color>");
                break;
        }
#endif
    }
}
