// Stands in for Unity's Android bridge (AndroidJavaObject): only what the game's scripts call. Logs; no Java.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A Java object by class name; each call is logged, raw handles are IntPtr.Zero.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
            : this(className)
        {
            Debug.Log("[Android] new " + className + "(" + AndroidJNIHelper.Describe(args) + ")");
        }

        protected AndroidJavaObject(string className)
        {
            _className = className;
        }

        public IntPtr GetRawClass()
        {
            return IntPtr.Zero;
        }

        public IntPtr GetRawObject()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }
    }
}
