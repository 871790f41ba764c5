// Stands in for Unity's PlayerPrefs: kept in a file of the data folder.
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static void DeleteAll()
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs"));
        }
    }
}
