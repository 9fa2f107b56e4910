// Stand-in for the Unity engine: random numbers. Seedable with InitState, so runs can repeat.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>A number from min (inclusive) to max (exclusive); from max (exclusive) to min when max is below.</summary>
        public static int Range(int min, int max)
        {
            return max == min ? min : max > min ? generator.Next(min, max) : generator.Next(max + 1, min + 1);
        }

        /// <summary>A number from min to max, both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }
    }
}
