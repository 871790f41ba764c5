// Stands in for Unity's Time: a fixed frame step of 1/30 s, so a run is the same every time.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 1f / 30f; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time = frameCount * deltaTime;
        }
    }
}
