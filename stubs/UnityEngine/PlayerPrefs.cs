// Stand-in for the Unity engine's PlayerPrefs: named strings, ints and floats kept on disk in
// PlayerPrefs.json under Application.persistentDataPath. Save writes the file; the first read after
// the path changes loads it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            /// <summary>
            /// Each type has its own dictionary, so one key can hold a string, an int and a float
            /// at once; in the engine a key holds one value, and setting it with another type
            /// replaces it.
            /// </summary>
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        private static Store store;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Store Current
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(loadedFrom)) : new Store();
                }
                return store;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Current.strings.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Current.strings[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Current.ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Current.ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Current.floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Current.floats[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }
    }
}
