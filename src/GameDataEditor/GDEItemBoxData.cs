/*
 * Holds one item box record: four ints behind properties and six int lists in public fields. The
 * constructor registers the record with GDEDataManager by schema name and key. Loading goes
 * dictionary first, then saved data: LoadFromDict copies every key out of the dictionary and calls
 * LoadFromSavedData, which passes each current value to GDEDataManager and keeps what it returns.
 * Only the four int properties write back on change; the lists are read on load but never written
 * from this class.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEItemBoxData : IGDEData
    {
        static string IndexKey = "Index";
        static string NeedKeyCntKey = "NeedKeyCnt";
        static string ItemCntKey = "ItemCnt";
        static string GemCntKey = "GemCnt";
        static string GemRangeKey = "GemRange";
        static string GemRateRangeKey = "GemRateRange";
        static string TierRangeKey = "TierRange";
        static string GetTierListKey = "GetTierList";
        static string RankRangeKey = "RankRange";
        static string ItemRankKey = "ItemRank";

        int _Index;
        int _NeedKeyCnt;
        int _ItemCnt;
        int _GemCnt;
        /// <summary>
        /// All six lists are List&lt;int&gt;. Each is loaded with TryGetIntList from the dictionary
        /// and GetIntList from saved data under its own key. No property guards them, so code
        /// elsewhere can change them in place.
        /// </summary>
        public List<int> GemRange;
        public List<int> GemRateRange;
        public List<int> TierRange;
        public List<int> GetTierList;
        public List<int> RankRange;
        public List<int> ItemRank;

        public GDEItemBoxData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            // Only a differing Index reaches SetInt. Changing it from 3 to 4 writes 4 under
            // IndexKey for this record's _key; assigning 4 again does nothing.
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public int NeedKeyCnt
        {
            get { return _NeedKeyCnt; }
            set { if(_NeedKeyCnt != value) { _NeedKeyCnt = value; GDEDataManager.SetInt(_key, NeedKeyCntKey, _NeedKeyCnt); } }
        }

        public int ItemCnt
        {
            get { return _ItemCnt; }
            set { if(_ItemCnt != value) { _ItemCnt = value; GDEDataManager.SetInt(_key, ItemCntKey, _ItemCnt); } }
        }

        public int GemCnt
        {
            get { return _GemCnt; }
            set { if(_GemCnt != value) { _GemCnt = value; GDEDataManager.SetInt(_key, GemCntKey, _GemCnt); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // A null dictionary is not an error: the record then takes its values only from what
            // GDEDataManager returns for its key.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetInt(NeedKeyCntKey, out _NeedKeyCnt);
            dict.TryGetInt(ItemCntKey, out _ItemCnt);
            dict.TryGetInt(GemCntKey, out _GemCnt);
            dict.TryGetIntList(GemRangeKey, out GemRange);
            dict.TryGetIntList(GemRateRangeKey, out GemRateRange);
            dict.TryGetIntList(TierRangeKey, out TierRange);
            dict.TryGetIntList(GetTierListKey, out GetTierList);
            dict.TryGetIntList(RankRangeKey, out RankRange);
            dict.TryGetIntList(ItemRankKey, out ItemRank);
            // This call comes last so the values from GDEDataManager are assigned after, and
            // therefore over, the dictionary values.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _NeedKeyCnt = GDEDataManager.GetInt(_key, NeedKeyCntKey, _NeedKeyCnt);
            _ItemCnt = GDEDataManager.GetInt(_key, ItemCntKey, _ItemCnt);
            _GemCnt = GDEDataManager.GetInt(_key, GemCntKey, _GemCnt);
            GemRange = GDEDataManager.GetIntList(_key, GemRangeKey, GemRange);
            GemRateRange = GDEDataManager.GetIntList(_key, GemRateRangeKey, GemRateRange);
            TierRange = GDEDataManager.GetIntList(_key, TierRangeKey, TierRange);
            GetTierList = GDEDataManager.GetIntList(_key, GetTierListKey, GetTierList);
            RankRange = GDEDataManager.GetIntList(_key, RankRangeKey, RankRange);
            ItemRank = GDEDataManager.GetIntList(_key, ItemRankKey, ItemRank);
        }
    }
}
