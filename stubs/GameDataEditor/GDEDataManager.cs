// Stand-in for GameDataEditor's GDEDataManager (plugin not available here): reads the JSON data file, keeps changed values in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

namespace GameDataEditor
{
    public static class GDEDataManager
    {
        static Dictionary<string, Dictionary<string, object>> _items = new Dictionary<string, Dictionary<string, object>>();
        static Dictionary<string, List<string>> _schemaKeys = new Dictionary<string, List<string>>();

        // The file is one JSON object: schema -> [ { field: value, ... }, ... ]. Item i of schema S
        // gets the key "S_i" (file order), under which its changed values are saved.
        public static bool Init(string dataFilePath)
        {
            TextAsset asset = Resources.Load(dataFilePath) as TextAsset;
            if (asset == null)
                return false;
            _items.Clear();
            _schemaKeys.Clear();
            foreach (KeyValuePair<string, object> schema in (Dictionary<string, object>)JsonReader.Deserialize(asset.text))
            {
                int i = 0;
                foreach (Dictionary<string, object> dict in (object[])schema.Value)
                {
                    string key = schema.Key + "_" + i++;
                    dict["_gdeSchema"] = schema.Key;
                    _items[key] = dict;
                    RegisterItem(schema.Key, key);
                }
            }
            return true;
        }

        public static void RegisterItem(string schema, string key)
        {
            if (!_schemaKeys.TryGetValue(schema, out List<string> keys))
                _schemaKeys[schema] = keys = new List<string>();
            if (!keys.Contains(key))
                keys.Add(key);
        }

        public static bool Get(string key, out Dictionary<string, object> data)
        {
            return _items.TryGetValue(key, out data);
        }

        // One T per item of T's schema, in file order, each filled through LoadFromDict.
        public static List<T> GetAllItems<T>() where T : IGDEData
        {
            string name = typeof(T).Name;
            List<T> list = new List<T>();
            if (!_schemaKeys.TryGetValue(name.Substring(3, name.Length - 7), out List<string> keys))
                return list;
            foreach (string key in keys.ToArray())
            {
                T item = (T)Activator.CreateInstance(typeof(T), key);
                Get(key, out Dictionary<string, object> dict);
                item.LoadFromDict(key, dict);
                list.Add(item);
            }
            return list;
        }

        static string PrefKey(string key, string field) { return key + "_" + field; }

        static T Saved<T>(string key, string field, T defVal, Func<string, T> read)
        {
            return PlayerPrefs.HasKey(PrefKey(key, field)) ? read(PrefKey(key, field)) : defVal;
        }

        static List<T> SavedList<T>(string key, string field, List<T> defVal, Func<string, T> parse)
        {
            return Saved(key, field, defVal, k => { string s = PlayerPrefs.GetString(k); return s.Length == 0 ? new List<T>() : s.Split(',').Select(parse).ToList(); });
        }

        public static int GetInt(string key, string field, int defVal) { return Saved(key, field, defVal, k => PlayerPrefs.GetInt(k)); }
        public static float GetFloat(string key, string field, float defVal) { return Saved(key, field, defVal, k => PlayerPrefs.GetFloat(k)); }
        public static string GetString(string key, string field, string defVal) { return Saved(key, field, defVal, k => PlayerPrefs.GetString(k)); }
        public static List<int> GetIntList(string key, string field, List<int> defVal) { return SavedList(key, field, defVal, int.Parse); }
        public static List<float> GetFloatList(string key, string field, List<float> defVal) { return SavedList(key, field, defVal, v => float.Parse(v, CultureInfo.InvariantCulture)); }

        public static void SetInt(string key, string field, int value) { PlayerPrefs.SetInt(PrefKey(key, field), value); }
        public static void SetFloat(string key, string field, float value) { PlayerPrefs.SetFloat(PrefKey(key, field), value); }
        public static void SetString(string key, string field, string value) { PlayerPrefs.SetString(PrefKey(key, field), value); }

        public static void SetIntList(string key, string field, List<int> value)
        {
            PlayerPrefs.SetString(PrefKey(key, field), string.Join(",", value));
        }

        // Drops the saved value, so the data file's value shows again.
        public static void ResetToDefault(string key, string field)
        {
            PlayerPrefs.DeleteKey(PrefKey(key, field));
        }
    }
}
