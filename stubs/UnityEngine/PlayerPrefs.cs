// Stand-in for the Unity engine's PlayerPrefs: typed keys kept in PlayerPrefs.json under
// Application.persistentDataPath, read when first needed and written on each change and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value is stored with a type prefix: "i:" for ints, "s:" for strings.
        private static Dictionary<string, string> _values;
        private static string _loadedPath;

        public static int GetInt(string key, int defaultValue = 0)
        {
            string stored;
            if (Values.TryGetValue(key, out stored) && stored.StartsWith("i:"))
            {
                return int.Parse(stored.Substring(2), CultureInfo.InvariantCulture);
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string stored;
            if (Values.TryGetValue(key, out stored) && stored.StartsWith("s:"))
            {
                return stored.Substring(2);
            }
            return defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = "s:" + value;
            Save();
        }

        public static void Save()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Loads the file again whenever the player points persistentDataPath somewhere else.
        private static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (_values == null || _loadedPath != path)
                {
                    _values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                    _loadedPath = path;
                }
                return _values;
            }
        }
    }
}
