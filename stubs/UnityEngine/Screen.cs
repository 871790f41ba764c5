// Stands in for Unity's Screen: the size of the screen the host plays on.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }
}
