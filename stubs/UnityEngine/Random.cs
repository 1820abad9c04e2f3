// Stand-in for Unity's Random: one shared generator, reseeded by InitState.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // From 0 to 1, both ends included.
        public static float value
        {
            get { return generator.Next(0, 16777217) / 16777216f; }
        }

        // min included, max excluded; min when they are equal. If max is below min the range is (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return generator.Next(min, max);
            if (min == max) return min;
            return min - generator.Next(0, min - max);
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
