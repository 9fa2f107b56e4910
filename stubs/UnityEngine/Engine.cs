// The stand-in's own frame loop (not an engine API): the host (the Player, a test) calls
// Engine.Step/Run to play frames. A frame runs Start for new scripts, Update, the coroutines,
// the invokes, LateUpdate, the end-of-frame coroutines and the pending destroys, then advances
// time by a fixed step, so runs repeat exactly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds of game time a frame lasts.</summary>
        public const float FrameTime = 0.02f;

        private const double FrameSeconds = 0.02;

        /// <summary>True when a time that is due has come; float sums of steps may miss it by a rounding.</summary>
        internal static bool Reached(float now, float due)
        {
            return now >= due - 1E-04f;
        }

        /// <summary>The number of the frame being played, or of the last one played between frames.</summary>
        internal static int frame;

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal sealed class PendingInvoke
        {
            internal readonly string methodName;
            internal float time;
            internal readonly float repeatRate;

            internal PendingInvoke(string methodName, float time, float repeatRate)
            {
                this.methodName = methodName;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            gameObjects.Remove(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return gameObjects.ToArray();
        }

        private static readonly List<Action> endOfFrame = new List<Action>();

        /// <summary>Runs the action at the end of the current frame (scene loads).</summary>
        internal static void AtEndOfFrame(Action action)
        {
            endOfFrame.Add(action);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void Awaken(Behaviour behaviour)
        {
            CallMethod(behaviour, "Awake", null);
            if (behaviour is MonoBehaviour)
            {
                toStart.Add((MonoBehaviour)behaviour);
            }
        }

        /// <summary>Destroys what is left of the objects not kept across scene loads.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroyOnLoad && !go.destroyed)
                {
                    go.DestroyNow();
                }
            }
        }

        /// <summary>Plays one frame.</summary>
        public static void Step()
        {
            frame++;
            Time.BeginFrame();
            foreach (MonoBehaviour behaviour in toStart.ToArray())
            {
                if (behaviour.destroyed)
                {
                    toStart.Remove(behaviour);
                }
                else if (behaviour.isActiveAndEnabled)
                {
                    toStart.Remove(behaviour);
                    CallMethod(behaviour, "Start", null);
                }
            }
            MonoBehaviour[] scripts = AllScripts();
            foreach (MonoBehaviour script in scripts)
            {
                if (Runs(script))
                {
                    CallMethod(script, "Update", null);
                }
            }
            foreach (MonoBehaviour script in AllScripts())
            {
                foreach (Coroutine coroutine in script.coroutines.ToArray())
                {
                    if (!coroutine.WaitsForEndOfFrame && !script.destroyed && coroutine.Ready())
                    {
                        coroutine.Step();
                    }
                }
                foreach (PendingInvoke invoke in script.invokes.ToArray())
                {
                    if (Reached(Time.time, invoke.time) && Runs(script))
                    {
                        if (invoke.repeatRate > 0f)
                        {
                            invoke.time += invoke.repeatRate;
                        }
                        else
                        {
                            script.invokes.Remove(invoke);
                        }
                        CallMethod(script, invoke.methodName, null);
                    }
                }
            }
            foreach (MonoBehaviour script in AllScripts())
            {
                if (Runs(script))
                {
                    CallMethod(script, "LateUpdate", null);
                }
            }
            foreach (MonoBehaviour script in AllScripts())
            {
                foreach (Coroutine coroutine in script.coroutines.ToArray())
                {
                    if (coroutine.WaitsForEndOfFrame && !script.destroyed)
                    {
                        coroutine.Step();
                    }
                }
            }
            List<KeyValuePair<Object, float>> due = toDestroy.FindAll(pending => Reached(Time.time, pending.Value));
            toDestroy.RemoveAll(pending => Reached(Time.time, pending.Value));
            foreach (KeyValuePair<Object, float> pending in due)
            {
                if (!pending.Key.destroyed)
                {
                    pending.Key.DestroyNow();
                }
            }
            foreach (Action action in endOfFrame.ToArray())
            {
                endOfFrame.Remove(action);
                action();
            }
            // Game time advances by exactly 0.02 s each frame, however long the frame really took,
            // unlike Unity, where the step follows the real frame duration.
            Time.EndFrame(FrameSeconds);
        }

        /// <summary>Plays the given number of frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Plays frames until the condition holds; false if it still fails after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>Destroys every object, starts time again and turns store payments off (for a new run in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            gameObjects.Clear();
            toStart.Clear();
            toDestroy.Clear();
            endOfFrame.Clear();
            frame = 0;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Purchasing.UnityPurchasing.AcceptPayments = false;
        }

        private static bool Runs(MonoBehaviour script)
        {
            return !script.destroyed && script.isActiveAndEnabled && script.awoken;
        }

        private static MonoBehaviour[] AllScripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in gameObjects.ToArray())
            {
                foreach (Component component in go.components)
                {
                    if (component is MonoBehaviour)
                    {
                        scripts.Add((MonoBehaviour)component);
                    }
                }
            }
            return scripts.ToArray();
        }

        private static MethodInfo FindMethod(Type type, string methodName, object argument)
        {
            string key = type.FullName + "." + methodName + (argument == null ? "" : "/" + argument.GetType().FullName);
            MethodInfo method;
            if (methodCache.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = candidate.GetParameters();
                    if (parameters.Length == 0 || (parameters.Length == 1 && (argument == null ? !parameters[0].ParameterType.IsValueType || true : parameters[0].ParameterType.IsInstanceOfType(argument))))
                    {
                        if (method == null || (argument != null && parameters.Length == 1) || (argument == null && parameters.Length == 0))
                        {
                            method = candidate;
                        }
                    }
                }
            }
            methodCache[key] = method;
            return method;
        }

        /// <summary>Calls a method by name, as SendMessage and the life cycle do; false when there is none.</summary>
        internal static bool CallMethod(Component target, string methodName, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, argument);
            if (method == null)
            {
                return false;
            }
            object result = Call(target, method, argument);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && target is MonoBehaviour && !target.destroyed)
            {
                ((MonoBehaviour)target).StartCoroutine(routine);
            }
            return true;
        }

        /// <summary>Calls a method by name and returns its result (for StartCoroutine by name).</summary>
        internal static object Invoke(Component target, string methodName, object argument)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, argument);
            return method == null ? null : Call(target, method, argument);
        }

        private static object Call(Component target, MethodInfo method, object argument)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new object[] { argument ?? (parameters[0].ParameterType.IsValueType ? Activator.CreateInstance(parameters[0].ParameterType) : null) };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
