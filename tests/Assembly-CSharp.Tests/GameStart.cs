/*
 * Boots the game for tests and reaches into its managers. Boot clears any earlier run, loads the
 * first scene in the given mode and steps frames until the next scene is active. Service and
 * Manager search under the two named roots.
 */
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The game as the Player starts it: the first scene played to the Menu scene.</summary>
    public static class GameStart
    {
        public static GameServer.GameServer Boot(bool clientMode)
        {
            FirstScene.Unload();
            FirstScene.Load(clientMode);
            // The frame cap stops a stalled start from looping forever; missing the next scene
            // within it fails the test here.
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == FirstScene.NEXT_SCENE, Program.MAX_FRAMES));
            return FirstScene.Server;
        }

        public static T Service<T>() where T : Component
        {
            // Passing true includes components on inactive children, which GetComponentInChildren
            // skips by default.
            return GameObject.Find("Game_Service_Manager").GetComponentInChildren<T>(true);
        }

        public static T Manager<T>() where T : Component
        {
            return GameObject.Find("Game_System_Manager").GetComponentInChildren<T>(true);
        }
    }
}
