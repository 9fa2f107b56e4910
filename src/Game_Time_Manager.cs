/*
 * Keeps a running game clock: it takes a start time from the server in SERVER mode or from the
 * local clock otherwise, then advances it with real elapsed time about once a second. Coroutines
 * are started and stopped by name so the running loop can be ended before a new time is fetched.
 */
using UnityEngine;
using System.Collections;

public class Game_Time_Manager : MonoBehaviour
{
    private string serverTime;
    private string runningTime;
    private System.DateTime currentGameTime;
    public MainSystem_Service main_service;

    [SerializeField]
    private bool haveServerTime;

    // Update is called once per frame
    void Update()
    {

    }

    public void Set_HaveServerTime(bool newHaveServerTime)
    {
        haveServerTime = newHaveServerTime;
    }

    public IEnumerator Get_NewServerTime()
    {
        if (!haveServerTime)
        {
            StopRunCurrentGameTime();
            if (PlayerPrefs.GetString("GAME_MODE") == "SERVER")
            {
                main_service.sendGetServerTime();
                // Waits for the service's finish flag before reading; Convert.ToDateTime parses
                // the string using the current culture.
                yield return new WaitUntil(() => main_service.isFinishGetServerTime);
                serverTime = main_service.Get_NewServerTime();
                currentGameTime = System.Convert.ToDateTime(serverTime);
            }
            else
            {
                yield return new WaitForSeconds(0f);// simluation delay
                currentGameTime = System.DateTime.Now;
                serverTime = currentGameTime.ToString();
            }
            StartCoroutine("StartRunCurrentGameTime");
        }
        else
        {
            haveServerTime = false;
        }
    }

    public System.DateTime Get_CurrentGameTime()
    {
        return currentGameTime;
    }

    public bool IsDayTime()
    {
        // Hours 6 through 17 count as day.
        return currentGameTime.Hour >= 6 && currentGameTime.Hour < 18;
    }

    private void StopRunCurrentGameTime()
    {
        StopCoroutine("StartRunCurrentGameTime");
        StopCoroutine("RunGameTimeWithRealTime");
    }

    /// <summary>
    /// Loops without end: after each tick it records the time as text and starts itself again.
    /// </summary>
    private IEnumerator StartRunCurrentGameTime()
    {
        yield return StartCoroutine("RunGameTimeWithRealTime");
        runningTime = currentGameTime.ToString();
        StartCoroutine("StartRunCurrentGameTime");
    }

    /// <summary>
    /// Sums real frame durations until at least one second has passed, then adds the exact sum, so
    /// 1.02 s advances the clock by 1020 ms.
    /// </summary>
    private IEnumerator RunGameTimeWithRealTime()
    {
        float countTime = 0;
        float startTime = Time.realtimeSinceStartup;
        while (countTime < 1)
        {
            countTime += Time.realtimeSinceStartup - startTime;
            startTime = Time.realtimeSinceStartup;
            yield return 0;
        }
        currentGameTime = currentGameTime.AddMilliseconds(countTime * 1000);
        yield return null;
    }
}
