/*
 * Holds a talent record with an IndexName string and an IncreaseValue float, stored in
 * GDEDataManager under this item's key. LoadFromDict copies both from a dictionary when one is
 * given, then LoadFromSavedData reassigns them from GDEDataManager. Setters send only changed
 * values back.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDETalentsData : IGDEData
    {
        static string IndexNameKey = "IndexName";
        static string IncreaseValueKey = "IncreaseValue";

        string _IndexName;
        float _IncreaseValue;

        public GDETalentsData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string IndexName
        {
            get { return _IndexName; }
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        public float IncreaseValue
        {
            get { return _IncreaseValue; }
            set { if(_IncreaseValue != value) { _IncreaseValue = value; GDEDataManager.SetFloat(_key, IncreaseValueKey, _IncreaseValue); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(IndexNameKey, out _IndexName);
            // The float is read into the field before LoadFromSavedData, so GetFloat receives the
            // dictionary value as its third argument.
            dict.TryGetFloat(IncreaseValueKey, out _IncreaseValue);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _IncreaseValue = GDEDataManager.GetFloat(_key, IncreaseValueKey, _IncreaseValue);
        }
    }
}
