// Stand-in for the Unity engine's Resources: reads Resources/<path>.* beside the program. Text
// files come back as TextAssets; anything else that is asked for by type, such as art, comes back
// as a blank asset of that type.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".csv", ".bytes", ".xml" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Null when the file is missing and no particular type was asked for, as in Unity.
        private static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)) && TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()))
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (type == typeof(Object) || type.IsAbstract)
            {
                return null;
            }
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }

        private static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            return Directory.GetFiles(directory, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
        }

        // Nothing is held in memory for an asset beyond its object, so there is nothing to free.
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
