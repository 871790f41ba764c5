// Stands in for Unity's TextAsset: a data file's text.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}
