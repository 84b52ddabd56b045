// Stand-in for UnityEngine's Random: one shared generator; Range(int, int) excludes max, Range(float, float)
// includes both ends.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>Seeds the generator: the same seed gives the same numbers again.</summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>In [min, max); min when equal; in (max, min] when max is below min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            return minInclusive < maxExclusive
                ? rng.Next(minInclusive, maxExclusive)
                : rng.Next(maxExclusive + 1, minInclusive + 1);
        }

        /// <summary>In [min, max], both ends reachable.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return minInclusive + (maxInclusive - minInclusive) * t;
        }
    }
}
