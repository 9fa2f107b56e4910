/*
 * Runs the loading screen between scenes. It shows a random localized tip, sets the time scale for
 * the target scene, frees memory and runs pooled-effect commands stored in PlayerPrefs. It then
 * loads the scene named by Next_Scene asynchronously. A coroutine drives the load, while Update
 * writes the percentage to the progress label once StartLoading is set. Activation of the new
 * scene is held back until the coroutine's last step.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadingScene : MonoBehaviour {
    private UILabel Progress_Text;
    private AsyncOperation async_parameter;
    private AsyncOperation async_gc;

    public UILabel Content_Label;

    private int LoadingProgress;

    private bool StartLoading;

    // Use this for initialization
    void Start () {

        // The int overload excludes the upper bound, so the keys label_loading_tips01 to
        // label_loading_tips08 are chosen.
        int randomNumber = UnityEngine.Random.Range(1, 9);
        Content_Label.text = Localization.Get("label_loading_tips0"+ randomNumber);

        Progress_Text = GameObject.Find("Progress_BAR").GetComponent<UILabel>();

        StartCoroutine(DisplayLoading());

        Progress_Text.text = "Loading...0%";
    }


    // Update is called once per frame
    void Update () {
	    // This reads async_parameter only after the coroutine has assigned it; before that the
	    // label keeps its 0% text.
	    if (StartLoading)
        {
            // The 10-point offset makes a progress of 0.9, where Unity stops while activation is
            // disallowed, read as 100%; a progress of 0.5 reads as 60%.
            LoadingProgress = (int)(async_parameter.progress * 100) + 10;
            Progress_Text.text = "Loading..." + LoadingProgress + "%";
        }
    }

    //得到下一個場景的預訂名稱，開始使用Coroutine來進行目標場景前置資源預先讀取的動作
    IEnumerator DisplayLoading()
    {
        float t = Time.realtimeSinceStartup;

        // Dungeon and Battle get their default time scales; any other scene runs at the normal
        // speed of 1.0.
        if (PlayerPrefs.GetString("Next_Scene") == "Dungeon")
        {
            GameTimeUtility.SetDungeonTimeScale(GameTimeUtility.DEFAULTDUNGEONTIME);
        }
        else if (PlayerPrefs.GetString("Next_Scene") == "Battle")
        {
            GameTimeUtility.SetBattleTimeScale(GameTimeUtility.DEFAULTBATTLETIME);
        }
        else
        {
            GameTimeUtility.SetTimeScale(1.0f);
        }

        //先將記憶體回收一次。
        System.GC.Collect();
        async_gc = Resources.UnloadUnusedAssets();
        yield return async_gc.isDone;
        Debug.Log("Clean Complete in " + (Time.realtimeSinceStartup - t));

        //延遲幾秒，讓Loadinc
        yield return new WaitForSeconds(0.1f);

        //切換場景時刪除現有無用Prefab
        ManageResourcePool();

        // High priority lets background loading take more time per frame, at some cost to frame
        // rate.
        Application.backgroundLoadingPriority = ThreadPriority.High;

        // The pool commands have already run at this point, so the effect pools are set before the
        // next scene begins loading.
        async_parameter = GameSceneUtility.LoadAsyncScene(PlayerPrefs.GetString("Next_Scene"));
        // Holding activation stops the loaded scene from switching in until the coroutine's final
        // step sets this flag back to true.
        async_parameter.allowSceneActivation = false;
        StartLoading = true;

        //延遲幾秒，讓Loading動畫播完後再切換場景。
        yield return async_parameter.isDone;
        Debug.Log("Load Complete in " + (Time.realtimeSinceStartup - t));
        
        yield return new WaitForSeconds(0.1f);
        async_parameter.allowSceneActivation = true;
    }

    //切換場景時刪除現有無用Prefab
    void ManageResourcePool()
    {
        //切換場景連動資源預讀
        string resType = PlayerPrefs.GetString("LoadResourceType");

        // LoadResourceType holds comma-separated commands; an empty value skips the manager
        // lookups entirely.
        if (resType != string.Empty)
        {

        CharacterManager charManger = GameObject.Find("Game_System_Manager").GetComponentInChildren<CharacterManager>();
        Game_ResourcePool_Manager poolManager = GameObject.Find("Game_ResourcePool_Manager").GetComponent<Game_ResourcePool_Manager>();

        // For example, "loadCharacterBattleEffect,clearPvpCharacterBattleEffect" splits into two
        // commands that run in order; unknown words fall through and do nothing.
        string[] preLoadArray = resType.Split(',');
            Debug.Log(resType+ " "+ preLoadArray.Length);
            for (int i = 0; i < preLoadArray.Length; i++)
            {
                if (preLoadArray[i] == "loadCharacterBattleEffect")
                {
                    // The player's effect pool is built only when none exists, so repeated loads
                    // do not duplicate it.
                    if (poolManager.GetEffectListCountByType(Game_ResourcePool_Manager.EffectType.characterBattleEffect) == 0)
                    {
                        poolManager.CreateEffectPool(charManger.GetCurrentPlayerCharacter(), Game_ResourcePool_Manager.EffectType.characterBattleEffect);
                    }
                }
                else if (preLoadArray[i] == "loadPvpCharacterBattleEffect")
                {
                    // One pvp pool is created for each enemy in the list, with no check of the
                    // existing count.
                    for (int h = 0; h < charManger._pvpEnemyList.Count; h++)
                    {
                        poolManager.CreateEffectPool(charManger._pvpEnemyList[h], Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
                    }
                }
                else if (preLoadArray[i] == "clearCharacterBattleEffect")
                {
                    poolManager.ClearEffectPool(Game_ResourcePool_Manager.EffectType.characterBattleEffect);
                }
                else if (preLoadArray[i] == "clearPvpCharacterBattleEffect")
                {
                    poolManager.ClearEffectPool(Game_ResourcePool_Manager.EffectType.pvpCharacterBattleEffect);
                }
                else
                {
                    
                }
            }
            // Clearing the key makes each stored set of commands run only once.
            PlayerPrefs.SetString("LoadResourceType", string.Empty);
        }
    }
}
