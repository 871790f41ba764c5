// Stands in for Unity's Android bridge (AndroidJNI): only what the game's scripts call. Logs; no Java.
using System;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            Debug.Log("[Android] CallObjectMethod with " + (args == null ? 0 : args.Length) + " argument(s)");
            return IntPtr.Zero;
        }
    }
}
