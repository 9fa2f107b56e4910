/*
 * Holds speed presets, stores the player's chosen battle and dungeon time scales, and decides
 * whether a daily-login request is due. Each Set method applies the value to Unity's global
 * Time.timeScale at once and saves it under its own PlayerPrefs key. The Get methods only read the
 * saved value back. The daily check compares the saved last-login time against a 06:05 boundary
 * taken from the game clock.
 */
using System;
using UnityEngine;

public class GameTimeUtility : MonoBehaviour
{
    /// <summary>
    /// These are public static fields rather than constants, so other code can change the presets
    /// at run time.
    /// </summary>
    public static float DEFAULTBATTLETIME = 1.1f;
    public static float DEFAULTDUNGEONTIME = 1.4f;

    public static float SPEED2XBATTLETIME = 2f;
    public static float SPEED2XDUNGEONTIME = 2f;

    public static void SetTimeScale(float newTime) {
        Time.timeScale = newTime;
    }

    public static void SetBattleTimeScale(float newTime)
    {
        SetTimeScale(newTime);
        PlayerPrefs.SetFloat("BattleTimeScale", newTime);
    }

    public static float GetBattleTimeScale()
    {
        // PlayerPrefs.GetFloat returns 0 for a key that has never been written, so callers see 0
        // until a battle scale has been set.
        return PlayerPrefs.GetFloat("BattleTimeScale");
    }

    public static void SetDungeonTimeScale(float newTime)
    {
        SetTimeScale(newTime);
        PlayerPrefs.SetFloat("DungeonTimeScale", newTime);
    }

    public static float GetDungeonTimeScale()
    {
        return PlayerPrefs.GetFloat("DungeonTimeScale");
    }

    //Check if is greater than 6am
    public static bool WantGetDailyLogin()
    {
        bool WantGetDailyLogin;

        Game_Time_Manager timeManager = GameObject.Find("Game_System_Manager").GetComponent<Game_Time_Manager>();

        string dailyLoginLocalDate = PlayerPrefs.GetString("GetDailyLoginDate");

        if (String.IsNullOrEmpty(dailyLoginLocalDate))
            WantGetDailyLogin = true;
        else
        {
            DateTime dailyLoginDate = Convert.ToDateTime(PlayerPrefs.GetString("GetDailyLoginDate"));

            DateTime nowTime = timeManager.Get_CurrentGameTime();
            string serverCurrentTime = nowTime.ToString("yyyy-MM-dd") + " 06:00:00";

            DateTime GetDailyLoginStartTime = Convert.ToDateTime(serverCurrentTime);

            
            // Before 06:00 the boundary moves back to the previous day's 06:05; from 06:00 on it
            // is today's 06:05. For example, at 02:00 a login saved at 07:00 the previous day is
            // not before the boundary, so no request is due.
            if (nowTime.TimeOfDay < GetDailyLoginStartTime.TimeOfDay)
            {
                GetDailyLoginStartTime = GetDailyLoginStartTime.AddMinutes(5); //5 minutes to response
                GetDailyLoginStartTime = GetDailyLoginStartTime.AddDays(-1);
            }
            else
            {
                GetDailyLoginStartTime = GetDailyLoginStartTime.AddMinutes(5); //5 minutes to response
            }

            if (dailyLoginDate < GetDailyLoginStartTime)
            {
                WantGetDailyLogin = true;
                Debug.Log("send daily login");
            }
            else
            {
                WantGetDailyLogin = false;
                Debug.Log("no");
            }
        }

        return WantGetDailyLogin;
    }
}
