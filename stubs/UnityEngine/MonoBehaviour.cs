// Stand-in for the Unity engine: scripts, their coroutines and invokes. The frame loop that
// drives them is Engine (the stand-in's own).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.PendingInvoke> invokes = new List<Engine.PendingInvoke>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException("routine");
            }
            if (!isActiveAndEnabled && gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.Invoke(this, methodName, value);
            IEnumerator routine = result as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Coroutine coroutine = StartCoroutine(routine);
            if (coroutine != null)
            {
                coroutine.methodName = methodName;
            }
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.Runs(routine))
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.methodName == methodName)
                {
                    coroutine.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new Engine.PendingInvoke(methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new Engine.PendingInvoke(methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            invokes.RemoveAll(i => i.methodName == methodName);
        }

        public bool IsInvoking()
        {
            return invokes.Count > 0;
        }

        public bool IsInvoking(string methodName)
        {
            return invokes.Exists(i => i.methodName == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of enumerators and what the top one waits for. What it
    /// yields in a frame is checked from the next frame on; one that waits for another coroutine
    /// goes on as soon as that one ends in a later frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private readonly IEnumerator root;
        private object waitingFor;
        private float resumeTime;
        private int yieldFrame = -1;
        private readonly List<Coroutine> waiters = new List<Coroutine>();
        internal string methodName;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        /// <summary>
        /// This property is public here. Unity's Coroutine exposes no isDone property.
        /// </summary>
        public bool isDone { get; private set; }

        internal bool WaitsForEndOfFrame
        {
            get { return waitingFor is WaitForEndOfFrame; }
        }

        internal bool Runs(IEnumerator routine)
        {
            return root == routine;
        }

        internal void Stop()
        {
            isDone = true;
            stack.Clear();
            owner.coroutines.Remove(this);
        }

        /// <summary>True when what the coroutine waits for is over.</summary>
        internal bool Ready()
        {
            object wait = waitingFor;
            if (yieldFrame == Engine.frame)
            {
                return false;
            }
            if (wait == null)
            {
                return true;
            }
            if (wait is WaitForSeconds)
            {
                return Engine.Reached(Time.time, resumeTime);
            }
            if (wait is WaitForSecondsRealtime)
            {
                return Engine.Reached(Time.realtimeSinceStartup, resumeTime);
            }
            // Here WaitForFixedUpdate counts as over on any later frame. Unity resumes it only
            // after the next fixed (physics) update, and a frame may hold none or several of
            // those.
            if (wait is WaitForEndOfFrame || wait is WaitForFixedUpdate)
            {
                return true;
            }
            if (wait is Coroutine)
            {
                return ((Coroutine)wait).isDone;
            }
            if (wait is AsyncOperation)
            {
                return ((AsyncOperation)wait).isDone;
            }
            if (wait is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)wait).keepWaiting;
            }
            return true;
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Step()
        {
            while (!isDone)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (isDone)
                {
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    waitingFor = null;
                    if (stack.Count == 0)
                    {
                        Stop();
                        // what waits for this coroutine goes on at once, in the same frame
                        foreach (Coroutine waiter in waiters)
                        {
                            if (!waiter.isDone && waiter.waitingFor == this && !waiter.owner.destroyed)
                            {
                                waiter.waitingFor = null;
                                waiter.Step();
                            }
                        }
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is Coroutine)
                {
                    ((Coroutine)current).waiters.Add(this);
                }
                waitingFor = current;
                yieldFrame = Engine.frame;
                if (current is WaitForSeconds)
                {
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    resumeTime = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)current).waitTime;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                // waitUntil is set on the first check and never cleared, so yielding the same
                // instance again after its wait has ended finishes at once. Unity clears it when
                // the wait ends, so an instance can be yielded again.
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                return !Engine.Reached(Time.realtimeSinceStartup, waitUntil);
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;
        private readonly Func<bool> doneWhen;

        internal AsyncOperation()
        {
        }

        /// <summary>An operation that is done when the condition holds (work in the background).</summary>
        internal AsyncOperation(Func<bool> doneWhen)
        {
            this.doneWhen = doneWhen;
        }

        /// <summary>
        /// Only Complete raises completed, so an operation made with doneWhen never raises it, and
        /// a handler added after completion is never called. Unity calls a handler added to an
        /// already finished operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        public bool isDone
        {
            get { return done || (doneWhen != null && doneWhen()); }
        }

        internal float progressSoFar;

        public float progress
        {
            get { return isDone ? 1f : progressSoFar; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        internal void Complete()
        {
            done = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
