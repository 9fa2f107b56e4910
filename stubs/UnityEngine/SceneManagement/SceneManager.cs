// Stand-in for the Unity engine: scenes. Scenes themselves are not written: loading one makes it
// the active scene by name, destroys the objects not kept across loads and raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        public Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(sceneName);
        }

        public bool isLoaded
        {
            get { return IsValid() && (SceneManager.GetActiveScene().name == sceneName || SceneManager.IsLoaded(sceneName)); }
        }

        public int buildIndex
        {
            // Unity gives the scene's index in the build settings; here every scene reports -1.
            get { return -1; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (go.transform.parent == null && go.scene.name == sceneName)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.sceneName == b.sceneName;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Scene && (Scene)obj == this;
        }

        public override int GetHashCode()
        {
            return sceneName == null ? 0 : sceneName.GetHashCode();
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        /// <summary>The name of the first scene, before any load (the stand-in's own).</summary>
        public const string FirstSceneName = "Preload";

        private static Scene activeScene = new Scene(FirstSceneName);
        private static readonly List<string> additiveScenes = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount
        {
            get { return 1 + additiveScenes.Count; }
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static Scene GetSceneByName(string name)
        {
            return IsLoaded(name) ? new Scene(name) : new Scene(null);
        }

        internal static bool IsLoaded(string name)
        {
            return activeScene.name == name || additiveScenes.Contains(name);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!IsLoaded(scene.name))
            {
                return false;
            }
            Scene previous = activeScene;
            additiveScenes.Remove(scene.name);
            additiveScenes.Add(previous.name);
            activeScene = scene;
            if (activeSceneChanged != null)
            {
                activeSceneChanged(previous, scene);
            }
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            // Unity loads the scene at that build index; here it loads a scene named "Scene"
            // followed by the index.
            LoadScene("Scene" + sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Scene scene = new Scene(sceneName);
            // Unity performs the load in the next frame; here objects are destroyed and
            // sceneLoaded is raised before LoadScene returns.
            if (mode == LoadSceneMode.Single)
            {
                Scene previous = activeScene;
                Engine.UnloadScene();
                additiveScenes.Clear();
                activeScene = scene;
                Time.levelLoadTime = Time.time;
                Raise(sceneUnloaded, previous);
                Raise(activeSceneChanged, previous, scene);
            }
            else if (!IsLoaded(sceneName))
            {
                // Unity loads another copy of a scene that is already loaded; here a repeated
                // additive load only logs and raises sceneLoaded again.
                additiveScenes.Add(sceneName);
            }
            Debug.Log("Scene loaded: " + sceneName);
            Raise(sceneLoaded, scene, mode);
        }

        /// <summary>Calls each listener; one that throws is logged, as the engine does, and the rest still run.</summary>
        private static void Raise(Delegate listeners, params object[] args)
        {
            foreach (Delegate listener in listeners == null ? new Delegate[0] : listeners.GetInvocationList())
            {
                try
                {
                    listener.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        /// <summary>Loads the scene at the end of the current frame; the operation is then done. While
        /// allowSceneActivation is false, the load waits at progress 0.9 and is tried again each frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            Action activate = null;
            activate = delegate
            {
                if (!operation.allowSceneActivation)
                {
                    operation.progressSoFar = 0.9f;
                    Engine.AtEndOfFrame(activate);
                    return;
                }
                LoadScene(sceneName, mode);
                operation.Complete();
            };
            Engine.AtEndOfFrame(activate);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            // Unity destroys the scene's objects and raises sceneUnloaded; here the name is only
            // dropped from the additive list, so the active scene is never unloaded.
            additiveScenes.Remove(sceneName);
            operation.Complete();
            return operation;
        }

        internal static void Reset()
        {
            activeScene = new Scene(FirstSceneName);
            additiveScenes.Clear();
            // a new run has no scripts listening yet
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
