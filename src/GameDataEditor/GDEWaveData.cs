/*
 * Holds a wave record with an Index, a MonKinds int list, MonCount and BossKind, all mirrored in
 * GDEDataManager under this item's key. LoadFromDict reads the dictionary when given, then
 * LoadFromSavedData reassigns every field from GDEDataManager. The three int properties write
 * changes back through SetInt.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEWaveData : IGDEData
    {
        static string IndexKey = "Index";
        static string MonKindsKey = "MonKinds";
        static string MonCountKey = "MonCount";
        static string BossKindKey = "BossKind";

        int _Index;
        /// <summary>
        /// MonKinds is a plain public field, so changes to it bypass GDEDataManager. Only the load
        /// methods replace it.
        /// </summary>
        public List<int> MonKinds;
        int _MonCount;
        int _BossKind;

        public GDEWaveData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public int MonCount
        {
            get { return _MonCount; }
            set { if(_MonCount != value) { _MonCount = value; GDEDataManager.SetInt(_key, MonCountKey, _MonCount); } }
        }

        public int BossKind
        {
            get { return _BossKind; }
            set { if(_BossKind != value) { _BossKind = value; GDEDataManager.SetInt(_key, BossKindKey, _BossKind); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetIntList(MonKindsKey, out MonKinds);
            dict.TryGetInt(MonCountKey, out _MonCount);
            dict.TryGetInt(BossKindKey, out _BossKind);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            // The list read from the dictionary is passed to GetIntList, and the returned list
            // replaces the field.
            MonKinds = GDEDataManager.GetIntList(_key, MonKindsKey, MonKinds);
            _MonCount = GDEDataManager.GetInt(_key, MonCountKey, _MonCount);
            _BossKind = GDEDataManager.GetInt(_key, BossKindKey, _BossKind);
        }
    }
}
