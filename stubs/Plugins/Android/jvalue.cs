// Stands in for Unity's Android bridge (jvalue, a JNI call argument): only what the game's scripts call.
namespace UnityEngine
{
#pragma warning disable CS8981 // Unity's own lower-case name
    /// <summary>
    /// Empty here; Unity's jvalue holds the JNI argument value fields.
    /// </summary>
    public struct jvalue
    {
    }
#pragma warning restore CS8981
}
