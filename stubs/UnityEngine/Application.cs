// Stands in for Unity's Application: the loaded scene, the data folder (setting UNITY_DATA_PATH) and the platform.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>
        /// Fixed in this stub, whereas Unity reports the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name)
        {
            EngineLoop.LoadLevel(name);
        }

        public static void OpenURL(string url)
        {
            // Only logs, whereas Unity opens the URL.
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
        LinuxPlayer = 13
    }
}
