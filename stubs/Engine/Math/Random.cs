// Stand-in for Unity's UnityEngine.Random: Range over one shared System.Random; InitState seeds it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // The int form excludes max (returns min when max <= min); the float form lies between min and max.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
    }
}
