// Stand-in for the Unity engine: time, advanced by Engine a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta = Engine.FrameTime;

        public static float timeScale { get; set; } = 1f;

        public static float time { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        internal static float levelLoadTime;

        public static float deltaTime
        {
            get { return frameDelta * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return frameDelta; }
        }

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
        }

        internal static void EndFrame(float delta)
        {
            frameDelta = delta;
            frameCount++;
            time += delta * timeScale;
            unscaledTime += delta;
            realtimeSinceStartup += delta;
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
            levelLoadTime = 0f;
        }
    }
}
