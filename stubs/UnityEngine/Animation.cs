// Stand-in for the Unity engine: legacy animations and animators. Nothing moves. The clips are
// not shipped, so each named state is a blank clip (length 0) made on first use; a state plays
// for its length at its speed, and at least until the frame after it began (so a wait for it to
// play sees it), and queued states follow the one before.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private readonly Queue<AnimationState> queue = new Queue<AnimationState>();
        private AnimationState current;

        public AnimationCullingType cullingType { get; set; } = AnimationCullingType.BasedOnRenderers;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!states.TryGetValue(name, out state))
                {
                    state = new AnimationState(name);
                    states[name] = state;
                }
                return state;
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return current != null && !current.Finished();
            }
        }

        public bool Play(string animation)
        {
            queue.Clear();
            current = this[animation];
            current.Begin(Time.time);
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public AnimationState PlayQueued(string animation)
        {
            AnimationState state = this[animation];
            if (!isPlaying)
            {
                Play(animation);
            }
            else
            {
                queue.Enqueue(state);
            }
            return state;
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            return PlayQueued(animation);
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && current.name == name;
        }

        public void Stop()
        {
            queue.Clear();
            current = null;
        }

        public void Stop(string name)
        {
            if (current != null && current.name == name)
            {
                Stop();
            }
        }

        /// <summary>Moves past the states that have finished to the queued ones.</summary>
        private void Advance()
        {
            while (current != null && current.Finished() && queue.Count > 0)
            {
                float end = current.EndTime();
                current = queue.Dequeue();
                current.Begin(end);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(states.Values).GetEnumerator();
        }
    }

    public class AnimationState
    {
        private float startTime;
        private float setTime;
        private int startFrame;

        internal AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; private set; }

        public float speed { get; set; } = 1f;

        /// <summary>The clip's length: 0, as the clips are not shipped.</summary>
        public float length
        {
            get { return 0f; }
        }

        public float time
        {
            get { return setTime + (Time.time - startTime) * speed; }
            set
            {
                setTime = value;
                startTime = Time.time;
            }
        }

        internal void Begin(float at)
        {
            startTime = at;
            setTime = 0f;
            startFrame = Time.frameCount;
        }

        internal bool Finished()
        {
            return speed == 0f ? false : time >= length && Time.frameCount > startFrame + 1;
        }

        internal float EndTime()
        {
            return speed == 0f ? startTime : startTime + (length - setTime) / speed;
        }
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The state last asked to play.</summary>
        internal string playing;

        public void Play(string stateName)
        {
            playing = stateName;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Plays nothing; keeps its clip and settings, and whether it was told to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>No physics runs; forces change the velocity the body keeps (mass 1).</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
            velocity += force * Time.fixedDeltaTime;
        }
    }
}
