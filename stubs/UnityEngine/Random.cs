// Stand-in for Unity's Random: seedable pseudo-random numbers backed by System.Random, only the members the project calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_lock = new object();
        private static System.Random s_rng = new System.Random(Environment.TickCount);

        public static void InitState(int seed)
        {
            lock (s_lock)
                s_rng = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included, as Unity's Random.value.
        public static float value
        {
            get { lock (s_lock) return (float)(s_rng.Next() / (double)(int.MaxValue - 1)); }
        }

        // Max is exclusive; min == max returns min; min > max gives a value in (max, min], as Unity does.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (s_lock)
            {
                if (minInclusive < maxExclusive) return (int)s_rng.NextInt64(minInclusive, maxExclusive);
                return (int)s_rng.NextInt64((long)maxExclusive + 1, (long)minInclusive + 1);
            }
        }

        // Both ends inclusive; the order of the two bounds does not matter.
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * value;
    }
}
