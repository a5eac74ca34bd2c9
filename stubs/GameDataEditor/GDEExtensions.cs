// Stand-in for GameDataEditor's dictionary extension methods (plugin not available here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameDataEditor
{
    public static class GDEExtensions
    {
        public static void Merge<TKey, TValue>(this Dictionary<TKey, TValue> dict, bool overwrite, Dictionary<TKey, TValue> other)
        {
            foreach (KeyValuePair<TKey, TValue> pair in other)
            {
                if (overwrite || !dict.ContainsKey(pair.Key))
                    dict[pair.Key] = pair.Value;
            }
        }

        public static Dictionary<string, object> ToGDEDict<T>(this T value, string key)
        {
            return new Dictionary<string, object> { { key, value } };
        }

        static bool TryGet<TKey, TValue, T>(Dictionary<TKey, TValue> dict, TKey key, out T result, Func<object, T> convert)
        {
            result = default(T);
            if (dict == null || !dict.TryGetValue(key, out TValue value) || value == null)
                return false;
            result = convert(value);
            return true;
        }

        public static bool TryGetInt<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, out int result)
        {
            return TryGet(dict, key, out result, v => Convert.ToInt32(v, CultureInfo.InvariantCulture));
        }

        public static bool TryGetFloat<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, out float result)
        {
            return TryGet(dict, key, out result, v => Convert.ToSingle(v, CultureInfo.InvariantCulture));
        }

        public static bool TryGetString<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, out string result)
        {
            return TryGet(dict, key, out result, v => Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        public static bool TryGetIntList<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, out List<int> result)
        {
            return TryGet(dict, key, out result, v => ((IEnumerable<object>)v).Select(o => Convert.ToInt32(o, CultureInfo.InvariantCulture)).ToList());
        }

        public static bool TryGetFloatList<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, out List<float> result)
        {
            return TryGet(dict, key, out result, v => ((IEnumerable<object>)v).Select(o => Convert.ToSingle(o, CultureInfo.InvariantCulture)).ToList());
        }
    }
}
