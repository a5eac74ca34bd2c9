/*
 * Holds one prefix record: Index, two prefix strings, AbilitiesIndex, SuffixTargetIndex, and the
 * lists RequireRank and StatRange. It follows the same flow as the other records here. The
 * constructor registers the record with GDEDataManager, LoadFromDict copies values out of a
 * dictionary, and then LoadFromSavedData reads each key through the manager, passing the current
 * value and assigning what comes back. Properties write a new value to the manager only on change;
 * the two lists are loaded but never written back from this class.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEPrefixData : IGDEData
    {
        static string IndexKey = "Index";
        static string PrefixKorKey = "PrefixKor";
        static string PrefixEngKey = "PrefixEng";
        static string AbilitiesIndexKey = "AbilitiesIndex";
        static string SuffixTargetIndexKey = "SuffixTargetIndex";
        /// <summary>
        /// RequireRank and StatRange use the same key strings and list types as in GDEOptionsData;
        /// every lookup passes this record's _key alongside the field key.
        /// </summary>
        static string RequireRankKey = "RequireRank";
        static string StatRangeKey = "StatRange";

        int _Index;
        string _PrefixKor;
        string _PrefixEng;
        int _AbilitiesIndex;
        int _SuffixTargetIndex;
        public List<int> RequireRank;
        public List<float> StatRange;

        public GDEPrefixData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public string PrefixKor
        {
            get { return _PrefixKor; }
            // Strings compare by content, so replacing PrefixKor with an equal string skips
            // SetString, while a change from "A" to "B" writes "B" under PrefixKorKey.
            set { if(_PrefixKor != value) { _PrefixKor = value; GDEDataManager.SetString(_key, PrefixKorKey, _PrefixKor); } }
        }

        public string PrefixEng
        {
            get { return _PrefixEng; }
            set { if(_PrefixEng != value) { _PrefixEng = value; GDEDataManager.SetString(_key, PrefixEngKey, _PrefixEng); } }
        }

        public int AbilitiesIndex
        {
            get { return _AbilitiesIndex; }
            set { if(_AbilitiesIndex != value) { _AbilitiesIndex = value; GDEDataManager.SetInt(_key, AbilitiesIndexKey, _AbilitiesIndex); } }
        }

        public int SuffixTargetIndex
        {
            get { return _SuffixTargetIndex; }
            set { if(_SuffixTargetIndex != value) { _SuffixTargetIndex = value; GDEDataManager.SetInt(_key, SuffixTargetIndexKey, _SuffixTargetIndex); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // With a null dictionary, the dictionary reads are skipped entirely, and
            // LoadFromSavedData starts from the fields' current values rather than from fresh
            // ones.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetString(PrefixKorKey, out _PrefixKor);
            dict.TryGetString(PrefixEngKey, out _PrefixEng);
            dict.TryGetInt(AbilitiesIndexKey, out _AbilitiesIndex);
            dict.TryGetInt(SuffixTargetIndexKey, out _SuffixTargetIndex);
            dict.TryGetIntList(RequireRankKey, out RequireRank);
            dict.TryGetFloatList(StatRangeKey, out StatRange);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Each GetInt or GetString call receives the field's present value. After LoadFromDict
            // that is the dictionary value; after a bare call it is whatever the field last held.
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _PrefixKor = GDEDataManager.GetString(_key, PrefixKorKey, _PrefixKor);
            _PrefixEng = GDEDataManager.GetString(_key, PrefixEngKey, _PrefixEng);
            _AbilitiesIndex = GDEDataManager.GetInt(_key, AbilitiesIndexKey, _AbilitiesIndex);
            _SuffixTargetIndex = GDEDataManager.GetInt(_key, SuffixTargetIndexKey, _SuffixTargetIndex);
            RequireRank = GDEDataManager.GetIntList(_key, RequireRankKey, RequireRank);
            StatRange = GDEDataManager.GetFloatList(_key, StatRangeKey, StatRange);
        }
    }
}
