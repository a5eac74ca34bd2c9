/*
 * Holds one equipment record: seven scalar values (six ints and a float) behind change-detecting
 * properties, and four lists held in public fields. Construction registers the record with
 * GDEDataManager. LoadFromDict reads every key from the given dictionary, then LoadFromSavedData
 * reads each key again through GDEDataManager, passing the current value, and that result replaces
 * the field. Scalar properties write to the manager only when the assigned value differs, while
 * the lists are exposed directly and nothing in this class writes them back.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEEquipmentData : IGDEData
    {
        static string IndexKey = "Index";
        static string TierKey = "Tier";
        static string NeedPriceKey = "NeedPrice";
        static string UpgradeMaxCntKey = "UpgradeMaxCnt";
        static string UpgradeValueKey = "UpgradeValue";
        /// <summary>
        /// AbiltiesIndexKey and AbilitiesIndexKey are distinct strings, so AbiltiesIndex and
        /// AbilitiesIndex are two separate stored values, each loaded and written on its own.
        /// </summary>
        static string AbiltiesIndexKey = "AbiltiesIndex";
        static string AbilitiesIndexKey = "AbilitiesIndex";
        static string RankRangeKey = "RankRange";
        static string OptionCountKey = "OptionCount";
        static string SuffixIdxListKey = "SuffixIdxList";
        static string StatRangeKey = "StatRange";

        int _Index;
        int _Tier;
        int _NeedPrice;
        int _UpgradeMaxCnt;
        float _UpgradeValue;
        int _AbiltiesIndex;
        int _AbilitiesIndex;
        /// <summary>
        /// These lists have no property wrapper. Adding to a list or replacing it changes only this
        /// object, because no Set call is made for the lists here, and each load reassigns the
        /// whole list reference.
        /// </summary>
        public List<int> RankRange;
        public List<int> OptionCount;
        public List<int> SuffixIdxList;
        public List<float> StatRange;

        public GDEEquipmentData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public int Tier
        {
            get { return _Tier; }
            set { if(_Tier != value) { _Tier = value; GDEDataManager.SetInt(_key, TierKey, _Tier); } }
        }

        public int NeedPrice
        {
            get { return _NeedPrice; }
            set { if(_NeedPrice != value) { _NeedPrice = value; GDEDataManager.SetInt(_key, NeedPriceKey, _NeedPrice); } }
        }

        public int UpgradeMaxCnt
        {
            get { return _UpgradeMaxCnt; }
            set { if(_UpgradeMaxCnt != value) { _UpgradeMaxCnt = value; GDEDataManager.SetInt(_key, UpgradeMaxCntKey, _UpgradeMaxCnt); } }
        }

        public float UpgradeValue
        {
            get { return _UpgradeValue; }
            // UpgradeValue is the one float here, so it alone goes through SetFloat; the other
            // properties use SetInt.
            set { if(_UpgradeValue != value) { _UpgradeValue = value; GDEDataManager.SetFloat(_key, UpgradeValueKey, _UpgradeValue); } }
        }

        public int AbiltiesIndex
        {
            get { return _AbiltiesIndex; }
            set { if(_AbiltiesIndex != value) { _AbiltiesIndex = value; GDEDataManager.SetInt(_key, AbiltiesIndexKey, _AbiltiesIndex); } }
        }

        public int AbilitiesIndex
        {
            get { return _AbilitiesIndex; }
            set { if(_AbilitiesIndex != value) { _AbilitiesIndex = value; GDEDataManager.SetInt(_key, AbilitiesIndexKey, _AbilitiesIndex); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // With no dictionary, the lists keep whatever they held before and depend entirely on
            // what GetIntList and GetFloatList return.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetInt(TierKey, out _Tier);
            dict.TryGetInt(NeedPriceKey, out _NeedPrice);
            dict.TryGetInt(UpgradeMaxCntKey, out _UpgradeMaxCnt);
            dict.TryGetFloat(UpgradeValueKey, out _UpgradeValue);
            dict.TryGetInt(AbiltiesIndexKey, out _AbiltiesIndex);
            dict.TryGetInt(AbilitiesIndexKey, out _AbilitiesIndex);
            dict.TryGetIntList(RankRangeKey, out RankRange);
            dict.TryGetIntList(OptionCountKey, out OptionCount);
            dict.TryGetIntList(SuffixIdxListKey, out SuffixIdxList);
            dict.TryGetFloatList(StatRangeKey, out StatRange);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _Tier = GDEDataManager.GetInt(_key, TierKey, _Tier);
            _NeedPrice = GDEDataManager.GetInt(_key, NeedPriceKey, _NeedPrice);
            _UpgradeMaxCnt = GDEDataManager.GetInt(_key, UpgradeMaxCntKey, _UpgradeMaxCnt);
            _UpgradeValue = GDEDataManager.GetFloat(_key, UpgradeValueKey, _UpgradeValue);
            _AbiltiesIndex = GDEDataManager.GetInt(_key, AbiltiesIndexKey, _AbiltiesIndex);
            _AbilitiesIndex = GDEDataManager.GetInt(_key, AbilitiesIndexKey, _AbilitiesIndex);
            // Each list lookup receives the list just read from the dictionary, and the returned
            // reference becomes the field, so a caller holding the earlier list may no longer be
            // looking at the field's list.
            RankRange = GDEDataManager.GetIntList(_key, RankRangeKey, RankRange);
            OptionCount = GDEDataManager.GetIntList(_key, OptionCountKey, OptionCount);
            SuffixIdxList = GDEDataManager.GetIntList(_key, SuffixIdxListKey, SuffixIdxList);
            StatRange = GDEDataManager.GetFloatList(_key, StatRangeKey, StatRange);
        }
    }
}
