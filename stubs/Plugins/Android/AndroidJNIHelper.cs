// Stands in for Unity's Android bridge (AndroidJNIHelper): only what the game's scripts call. Logs; no Java.
using System;

namespace UnityEngine
{
    public static class AndroidJNIHelper
    {
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
        {
            Debug.Log("[Android] GetMethodID " + methodName + " " + signature);
            return IntPtr.Zero;
        }

        public static jvalue[] CreateJNIArgArray(object[] args)
        {
            return new jvalue[args == null ? 0 : args.Length];
        }

        // One line naming the arguments of a logged call.
        internal static string Describe(object[] args)
        {
            if (args == null)
            {
                return string.Empty;
            }
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                parts[i] = args[i] == null ? "null" : args[i].ToString();
            }
            return string.Join(", ", parts);
        }
    }
}
