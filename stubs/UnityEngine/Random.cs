// Stands in for Unity's Random: only the members the game's scripts call.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Random = new System.Random();

        // In [0, 1], both ends inclusive.
        public static float value
        {
            get
            {
                // Unlike Unity's Random, this can be called from any thread, not only the main
                // thread.
                lock (s_Lock)
                {
                    return s_Random.Next(0x1000001) / 16777216f;
                }
            }
        }

        // In [min, max], both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // In [min, max): max is exclusive; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            lock (s_Lock)
            {
                return s_Random.Next(min, max);
            }
        }
    }
}
