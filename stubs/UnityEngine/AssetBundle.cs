// Stands in for Unity's AssetBundle: downloaded art, which is not here; every asset in it is a blank placeholder.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public Object Load(string name, Type type)
        {
            return Resources.Load(name, type);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
