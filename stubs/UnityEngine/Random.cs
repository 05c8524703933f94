// Stand-in for the Unity engine's Random: draws from a System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // From 0 to 1, both included.
        public static float value
        {
            get { return (float)(_random.Next(0, 16777217) / 16777216.0); }
        }

        // Both bounds included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // The max is excluded; with the bounds reversed the result lies in (max, min], as in Unity.
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return _random.Next(min, max);
            }
            if (min > max)
            {
                return _random.Next(max + 1, min + 1);
            }
            return min;
        }
    }
}
