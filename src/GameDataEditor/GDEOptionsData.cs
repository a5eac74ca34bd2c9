/*
 * Holds one option record: three ints (Index, AbilitiesIndex, SuffixIndex) behind properties and
 * two lists, RequireRank of ints and StatRange of floats. Construction registers the record with
 * GDEDataManager. LoadFromDict reads all five keys from a dictionary, and then LoadFromSavedData
 * reads them through the manager and keeps the returned values. Int setters persist only changed
 * values, and the lists are public fields that only loading assigns.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEOptionsData : IGDEData
    {
        static string IndexKey = "Index";
        static string AbilitiesIndexKey = "AbilitiesIndex";
        static string SuffixIndexKey = "SuffixIndex";
        static string RequireRankKey = "RequireRank";
        static string StatRangeKey = "StatRange";

        int _Index;
        int _AbilitiesIndex;
        /// <summary>
        /// Here SuffixIndex is one int, read with TryGetInt and GetInt, while GDEGemData stores a
        /// list under the same key name.
        /// </summary>
        int _SuffixIndex;
        public List<int> RequireRank;
        public List<float> StatRange;

        public GDEOptionsData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public int AbilitiesIndex
        {
            get { return _AbilitiesIndex; }
            set { if(_AbilitiesIndex != value) { _AbilitiesIndex = value; GDEDataManager.SetInt(_key, AbilitiesIndexKey, _AbilitiesIndex); } }
        }

        public int SuffixIndex
        {
            get { return _SuffixIndex; }
            set { if(_SuffixIndex != value) { _SuffixIndex = value; GDEDataManager.SetInt(_key, SuffixIndexKey, _SuffixIndex); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // The null check comes after _key is set, so even the saved-data-only path loads under
            // dataKey.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetInt(AbilitiesIndexKey, out _AbilitiesIndex);
            dict.TryGetInt(SuffixIndexKey, out _SuffixIndex);
            dict.TryGetIntList(RequireRankKey, out RequireRank);
            dict.TryGetFloatList(StatRangeKey, out StatRange);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _AbilitiesIndex = GDEDataManager.GetInt(_key, AbilitiesIndexKey, _AbilitiesIndex);
            _SuffixIndex = GDEDataManager.GetInt(_key, SuffixIndexKey, _SuffixIndex);
            RequireRank = GDEDataManager.GetIntList(_key, RequireRankKey, RequireRank);
            // StatRange goes through GetFloatList, matching its List<float> type, while
            // RequireRank uses GetIntList.
            StatRange = GDEDataManager.GetFloatList(_key, StatRangeKey, StatRange);
        }
    }
}
