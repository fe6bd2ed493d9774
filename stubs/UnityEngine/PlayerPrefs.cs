// Stand-in for the Unity engine (headless, deterministic): PlayerPrefs kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Preferences live in memory, loaded lazily from &lt;persistentDataPath&gt;/PlayerPrefs.json on first use;
    /// Save writes them back ({"ints":{...},"floats":{...},"strings":{...}}). A value read with another
    /// type than it was stored with gives the default, as in Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_store;
        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (s_store != null) return s_store;
                s_store = new Store();
                try
                {
                    if (File.Exists(FilePath)) s_store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
                }
                catch (System.Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); }
                return s_store;
            }
        }

        static void Remove(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; }

        public static void Save()
        {
            if (s_store == null) return;
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(s_store, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
        }
    }
}
