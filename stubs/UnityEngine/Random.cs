// Stand-in for UnityEngine.Random (Unity engine): random numbers in a range.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        // Max excluded; min when the range is empty.
        public static int Range(int min, int max)
        {
            return max > min ? _random.Next(min, max) : min;
        }
    }
}
