// Stands in for Unity's Resources: data files from Assets/Resources beside the program (TextAsset), prefabs from the
// game's start, and a blank placeholder for art (meshes, textures, materials, sounds) that is not here.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string shortName = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == null && shortName.EndsWith("_mat"))
                systemTypeInstance = typeof(Material); // an untyped load of a material (named "..._mat") gives a material
            if (systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string extension in new[] { ".xml", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path + extension);
                    if (File.Exists(file))
                        return new TextAsset { name = shortName, text = File.ReadAllText(file) };
                }
            if (systemTypeInstance == typeof(TextAsset))
                return null;
            if (systemTypeInstance == null || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
            {
                if (!s_prefabs.TryGetValue(path, out GameObject prefab) || prefab == null)
                {
                    prefab = EngineLoop.BuildAsset(() => EngineLoop.PrefabBuilder?.Invoke(path) ?? new GameObject(shortName));
                    s_prefabs[path] = prefab;
                }
                return prefab;
            }
            if (typeof(Texture).IsAssignableFrom(systemTypeInstance))
                return new Texture2D(1, 1) { name = shortName };
            if (systemTypeInstance == typeof(Material))
                return new Material((Shader)null) { name = shortName, mainTexture = new Texture2D(1, 1) { name = shortName } };
            if (systemTypeInstance == typeof(AudioClip))
                return new AudioClip { name = shortName };
            return null;
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity unloads the assets nothing references and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}
