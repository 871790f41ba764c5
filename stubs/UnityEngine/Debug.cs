// Stands in for Unity's Debug: each message prints one line to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        static void Write(string level, object message)
        {
            Console.WriteLine(level + (message == null ? "Null" : message.ToString().Replace("\r", "").Replace("\n", " | ")));
        }
    }
}
