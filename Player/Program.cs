using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// dotnet run --project Player [--client]: plays the Unity player's part for the first scene,
    /// then runs frames until the game leaves it for the Menu scene, and ends there.
    /// </summary>
    public static class Program
    {
        /// <summary>Frames the first scene may take (about ten minutes of game time).</summary>
        public const int MAX_FRAMES = 30000;

        public static int Main(string[] args)
        {
            bool client = Array.IndexOf(args, "--client") >= 0;
            FirstScene.Load(client);
            bool reached = Engine.RunUntil(delegate { return SceneManager.GetActiveScene().name == FirstScene.NEXT_SCENE; }, MAX_FRAMES);
            Console.WriteLine("Scene reached: " + SceneManager.GetActiveScene().name);
            FirstScene.Unload();
            return reached ? 0 : 1;
        }
    }
}
