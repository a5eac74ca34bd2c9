/*
 * Holds an upgrade record: an IndexName plus the ints CostFirst and CostIncrease, each stored in
 * GDEDataManager under this item's key. LoadFromDict takes values from a dictionary when present
 * and then always calls LoadFromSavedData, which reassigns every field from GDEDataManager.
 * Setters write back changed values only.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEUpgradeData : IGDEData
    {
        static string IndexNameKey = "IndexName";
        static string CostFirstKey = "CostFirst";
        static string CostIncreaseKey = "CostIncrease";

        string _IndexName;
        int _CostFirst;
        int _CostIncrease;

        public GDEUpgradeData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string IndexName
        {
            get { return _IndexName; }
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        public int CostFirst
        {
            get { return _CostFirst; }
            // The inequality guard keeps an unchanged CostFirst from reaching SetInt.
            set { if(_CostFirst != value) { _CostFirst = value; GDEDataManager.SetInt(_key, CostFirstKey, _CostFirst); } }
        }

        public int CostIncrease
        {
            get { return _CostIncrease; }
            set { if(_CostIncrease != value) { _CostIncrease = value; GDEDataManager.SetInt(_key, CostIncreaseKey, _CostIncrease); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(IndexNameKey, out _IndexName);
            dict.TryGetInt(CostFirstKey, out _CostFirst);
            dict.TryGetInt(CostIncreaseKey, out _CostIncrease);
            // The GDEDataManager getters run after the dictionary reads and receive those values
            // as their third argument.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _CostFirst = GDEDataManager.GetInt(_key, CostFirstKey, _CostFirst);
            _CostIncrease = GDEDataManager.GetInt(_key, CostIncreaseKey, _CostIncrease);
        }
    }
}
