// Stands in for Unity's Random: only the members the game's scripts call.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly object s_Lock = new object();
        private static System.Random s_Random = new System.Random();
        private static int s_Seed;

        // Setting the seed restarts the sequence, as in Unity.
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                lock (s_Lock)
                {
                    s_Seed = value;
                    s_Random = new System.Random(value);
                }
            }
        }

        // In [0, 1], both ends inclusive.
        public static float value
        {
            get
            {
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

        // Uniform inside the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // Uniform inside the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }
    }
}
