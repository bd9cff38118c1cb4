// Stand-in for the Unity engine, not the engine: UnityEngine.Random, the shared random number generator.
namespace UnityEngine
{
    /// <summary>Shared pseudo-random source, as Unity's static Random.</summary>
    public static class Random
    {
        private static readonly System.Random ms_Random = new System.Random();

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            var t = ms_Random.NextInt64(0, (1 << 24) + 1) / (float)(1 << 24);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>An int from min up to but not including max; min when they are equal.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            // Unity swaps reversed bounds, keeping the first one inclusive.
            return minInclusive < maxExclusive ? ms_Random.Next(minInclusive, maxExclusive) : ms_Random.Next(maxExclusive + 1, minInclusive + 1);
        }
    }
}
