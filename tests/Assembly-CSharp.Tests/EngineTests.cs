/*
 * Tests the scene and timing helpers against the test Engine. Each test resets the engine, builds
 * objects, then advances frames with Step or Run. It then checks the active scene, PlayerPrefs and
 * which objects still exist. Frame-driven components are judged by the exact step on which they
 * act.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class EngineTests
    {
        [Fact]
        public void LoadSceneWithLoadingStoresTheTargetAndOpensTheLoadingScene()
        {
            Engine.Reset();
            GameObject menu = new GameObject("Menu_UI");

            GameSceneUtility.LoadSceneWithLoading("Battle_Dungeon");

            // LoadSceneWithLoading stores the real target in PlayerPrefs under "Next_Scene" and
            // switches to Loading inside the call itself, with no frame step in between.
            Assert.Equal("Battle_Dungeon", PlayerPrefs.GetString("Next_Scene"));
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.Equal("Loading", GameSceneUtility.GetCurrentSceneName());
            // A destroyed Unity object compares equal to null, so this proves the load tore down
            // the old scene's object.
            Assert.True(menu == null);
        }

        [Fact]
        public void AnAsyncLoadHeldBackWaitsAtNinetyPercentUntilReleased()
        {
            Engine.Reset();
            AsyncOperation load = GameSceneUtility.LoadAsyncScene("Menu");
            // While activation is held back, Unity caps an async load's progress at 0.9 and does
            // not finish it, however many frames run.
            load.allowSceneActivation = false;

            Engine.Run(3);
            Assert.Equal(SceneManager.FirstSceneName, GameSceneUtility.GetCurrentSceneName());
            Assert.False(load.isDone);
            Assert.Equal(0.9f, load.progress);

            // Releasing the hold lets one more step complete the load and make Menu the current
            // scene.
            load.allowSceneActivation = true;
            Engine.Step();
            Assert.True(load.isDone);
            Assert.Equal("Menu", GameSceneUtility.GetCurrentSceneName());
        }

        [Fact]
        public void OnlyTheObjectKeptByDontDestroyOnLoadSurvivesASceneLoad()
        {
            Engine.Reset();
            GameObject music = new GameObject("Music_Manager");
            music.AddComponent<DontDestroyMusic>();
            GameObject child = new GameObject("Music_Source");
            child.transform.SetParent(music.transform);
            GameObject other = new GameObject("Title_UI");
            Engine.Step();

            GameSceneUtility.LoadScene("Menu");

            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            Assert.True(music != null);
            // Find returns the very same child transform, so the kept object's hierarchy survives
            // the load intact.
            Assert.Same(child.transform, music.transform.Find("Music_Source"));
            Assert.True(other == null);
            Assert.Null(GameObject.Find("Title_UI"));
        }

        [Fact]
        public void DestroyTimeRemovesTheObjectAfterItsSecondsOfFrames()
        {
            Engine.Reset();
            GameObject effect = new GameObject("Hit_Effect");
            effect.AddComponent<Destroy_Time>().Time = 0.1f;

            // The 0.1 second object is still alive after five frame steps and gone on the sixth,
            // which pins the exact frame its timer runs out on.
            Engine.Run(5);
            Assert.True(effect != null);
            Engine.Step();
            Assert.True(effect == null);
            Assert.Null(GameObject.Find("Hit_Effect"));
        }

        [Fact]
        public void DisableTimerHidesAfterItsDelayAndRestartsOnEachEnable()
        {
            Engine.Reset();
            GameObject popup = new GameObject("Popup");
            popup.SetActive(false);
            SM_disableThisTime timer = popup.AddComponent<SM_disableThisTime>();
            timer.DelayTime = 0.1f;
            timer.useEnable = true;

            // Nine frames pass after the first enable but only five after the second. The popup
            // stays shown through them and hides on the sixth step after the re-enable, so the
            // countdown is measured from the latest enable.
            popup.SetActive(true);
            Engine.Run(4);
            popup.SetActive(false);
            popup.SetActive(true);
            Engine.Run(5);
            Assert.True(popup.activeSelf);
            Engine.Step();
            Assert.False(popup.activeSelf);
        }
    }
}
