// Stand-in for the Unity engine: time, advanced by Engine a fixed step each frame. Time is summed
// in double precision, so that after n frames it reads n steps exactly (0.1 after five 0.02 steps).
namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta = Engine.FrameTime;

        public static float timeScale { get; set; } = 1f;

        private static double scaledTotal;
        private static double unscaledTotal;

        public static float time
        {
            get { return (float)scaledTotal; }
        }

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

        public static float unscaledTime
        {
            get { return (float)unscaledTotal; }
        }

        public static float realtimeSinceStartup
        {
            // Counts frame steps, not wall-clock time as in Unity.
            get { return (float)unscaledTotal; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float smoothDeltaTime
        {
            // Unity smooths this over recent frames; here it is just deltaTime.
            get { return deltaTime; }
        }

        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
        }

        internal static void EndFrame(double delta)
        {
            frameDelta = (float)delta;
            frameCount++;
            scaledTotal += delta * timeScale;
            unscaledTotal += delta;
        }

        internal static void Reset()
        {
            scaledTotal = 0.0;
            unscaledTotal = 0.0;
            frameCount = 0;
            timeScale = 1f;
            levelLoadTime = 0f;
        }
    }
}
