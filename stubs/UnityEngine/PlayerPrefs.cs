// Stand-in for Unity's PlayerPrefs: values kept in PlayerPrefs.json under Application.persistentDataPath (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store _store;
        static string _file;
        static bool _dirty;

        static PlayerPrefs()
        {
            // Pending changes are written to the file at the end of every frame and on process
            // exit, whereas Unity writes PlayerPrefs to disk only on Save or when the application
            // quits.
            EngineLoop._endOfFrame += Save;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
        }

        static Store Data
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_store == null || file != _file)
                {
                    Save();
                    _file = file;
                    _store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return _store;
            }
        }

        // Tests: simulate a restart (write, then read the file again on next access).
        internal static void Reload() { Save(); _store = null; }

        public static void Save()
        {
            if (!_dirty || _store == null) return;
            _dirty = false;
            File.WriteAllText(_file, JsonSerializer.Serialize(_store));
        }

        static void Set<T>(Dictionary<string, T> d, string key, T value)
        {
            DeleteKey(key);
            d[key] = value;
        }

        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { Store s = Data; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Store s = Data; s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); _dirty = true; }
        public static void DeleteAll() { Store s = Data; s.ints.Clear(); s.floats.Clear(); s.strings.Clear(); _dirty = true; }
    }
}
