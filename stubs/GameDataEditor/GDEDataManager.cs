// Stand-in for GameDataEditor's GDEDataManager (plugin not available here): reads the JSON data file, keeps changed values in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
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
            using (JsonDocument doc = JsonDocument.Parse(asset.text))
            {
                foreach (JsonProperty schema in doc.RootElement.EnumerateObject())
                {
                    int i = 0;
                    foreach (JsonElement item in schema.Value.EnumerateArray())
                    {
                        string key = schema.Name + "_" + i++;
                        Dictionary<string, object> dict = (Dictionary<string, object>)ToObject(item);
                        dict["_gdeSchema"] = schema.Name;
                        _items[key] = dict;
                        RegisterItem(schema.Name, key);
                    }
                }
            }
            return true;
        }

        static object ToObject(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.Number: return e.TryGetInt32(out int i) ? (object)i : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return e.GetString();
                default: return null;
            }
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

        public static int GetInt(string key, string field, int defVal)
        {
            return PlayerPrefs.HasKey(PrefKey(key, field)) ? PlayerPrefs.GetInt(PrefKey(key, field)) : defVal;
        }

        public static float GetFloat(string key, string field, float defVal)
        {
            return PlayerPrefs.HasKey(PrefKey(key, field)) ? PlayerPrefs.GetFloat(PrefKey(key, field)) : defVal;
        }

        public static string GetString(string key, string field, string defVal)
        {
            return PlayerPrefs.HasKey(PrefKey(key, field)) ? PlayerPrefs.GetString(PrefKey(key, field)) : defVal;
        }

        public static List<int> GetIntList(string key, string field, List<int> defVal)
        {
            if (!PlayerPrefs.HasKey(PrefKey(key, field)))
                return defVal;
            string s = PlayerPrefs.GetString(PrefKey(key, field));
            return s.Length == 0 ? new List<int>() : s.Split(',').Select(int.Parse).ToList();
        }

        public static List<float> GetFloatList(string key, string field, List<float> defVal)
        {
            if (!PlayerPrefs.HasKey(PrefKey(key, field)))
                return defVal;
            string s = PlayerPrefs.GetString(PrefKey(key, field));
            return s.Length == 0 ? new List<float>() : s.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToList();
        }

        public static void SetInt(string key, string field, int value) { PlayerPrefs.SetInt(PrefKey(key, field), value); }
        public static void SetFloat(string key, string field, float value) { PlayerPrefs.SetFloat(PrefKey(key, field), value); }
        public static void SetString(string key, string field, string value) { PlayerPrefs.SetString(PrefKey(key, field), value); }

        public static void SetIntList(string key, string field, List<int> value)
        {
            PlayerPrefs.SetString(PrefKey(key, field), string.Join(",", value));
        }

        public static void SetFloatList(string key, string field, List<float> value)
        {
            PlayerPrefs.SetString(PrefKey(key, field), string.Join(",", value.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }

        // Drops the saved value, so the data file's value shows again.
        public static void ResetToDefault(string key, string field)
        {
            PlayerPrefs.DeleteKey(PrefKey(key, field));
        }
    }
}
