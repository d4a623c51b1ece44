// Stand-in for UnityEngine.Random (seedable with InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int seed) => s_Random = new System.Random(seed);

        // 0..1, both ends included.
        public static float value => s_Random.Next(int.MaxValue) / (float)(int.MaxValue - 1);

        // max excluded; min when max <= min.
        public static int Range(int min, int max) => max > min ? s_Random.Next(min, max) : min;

        // max included.
        public static float Range(float min, float max) => min + (max - min) * value;

        [Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max) => Range(min, max);
    }
}
