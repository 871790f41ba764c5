// Stands in for Unity's Android bridge (AndroidJavaClass): only what the game's scripts call. Logs; no Java.
namespace UnityEngine
{
    /// <summary>
    /// A Java class by name; static calls are logged and do nothing.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
            Debug.Log("[Android] class " + className);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + _className + "." + methodName + "(" + AndroidJNIHelper.Describe(args) + ")");
        }
    }
}
