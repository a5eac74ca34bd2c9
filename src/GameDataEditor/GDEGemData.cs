/*
 * Holds one gem record: Index, Tier, two description strings, AbilitiesIndex, and two public
 * lists, SuffixIndex and StatRange. Construction registers it with GDEDataManager. LoadFromDict
 * reads the dictionary and always finishes with LoadFromSavedData, which reads each key through
 * the manager and assigns the result to the field. Scalar setters persist only changed values,
 * while the lists are plain fields that each load replaces.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEGemData : IGDEData
    {
        static string IndexKey = "Index";
        static string TierKey = "Tier";
        static string DescKORKey = "DescKOR";
        static string DescENGKey = "DescENG";
        static string AbilitiesIndexKey = "AbilitiesIndex";
        static string SuffixIndexKey = "SuffixIndex";
        static string StatRangeKey = "StatRange";

        int _Index;
        int _Tier;
        string _DescKOR;
        string _DescENG;
        int _AbilitiesIndex;
        /// <summary>
        /// SuffixIndex here is a list of ints, unlike the single int SuffixIndex in GDEOptionsData,
        /// although both use the same key string.
        /// </summary>
        public List<int> SuffixIndex;
        public List<float> StatRange;

        public GDEGemData(string key) : base(key)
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

        public string DescKOR
        {
            get { return _DescKOR; }
            // Setting DescKOR to null from a non-null value counts as a change and passes null to
            // SetString.
            set { if(_DescKOR != value) { _DescKOR = value; GDEDataManager.SetString(_key, DescKORKey, _DescKOR); } }
        }

        public string DescENG
        {
            get { return _DescENG; }
            set { if(_DescENG != value) { _DescENG = value; GDEDataManager.SetString(_key, DescENGKey, _DescENG); } }
        }

        public int AbilitiesIndex
        {
            get { return _AbilitiesIndex; }
            set { if(_AbilitiesIndex != value) { _AbilitiesIndex = value; GDEDataManager.SetInt(_key, AbilitiesIndexKey, _AbilitiesIndex); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetInt(TierKey, out _Tier);
            dict.TryGetString(DescKORKey, out _DescKOR);
            dict.TryGetString(DescENGKey, out _DescENG);
            dict.TryGetInt(AbilitiesIndexKey, out _AbilitiesIndex);
            // The ints are read with TryGetIntList and the StatRange floats with TryGetFloatList,
            // and each list's element type must match the GetIntList or GetFloatList call used
            // when reloading it.
            dict.TryGetIntList(SuffixIndexKey, out SuffixIndex);
            dict.TryGetFloatList(StatRangeKey, out StatRange);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            // Resetting _key here matters when LoadFromSavedData is called on its own: later
            // setters then write under dataKey, not under the key given to the constructor.
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _Tier = GDEDataManager.GetInt(_key, TierKey, _Tier);
            _DescKOR = GDEDataManager.GetString(_key, DescKORKey, _DescKOR);
            _DescENG = GDEDataManager.GetString(_key, DescENGKey, _DescENG);
            _AbilitiesIndex = GDEDataManager.GetInt(_key, AbilitiesIndexKey, _AbilitiesIndex);
            SuffixIndex = GDEDataManager.GetIntList(_key, SuffixIndexKey, SuffixIndex);
            StatRange = GDEDataManager.GetFloatList(_key, StatRangeKey, StatRange);
        }
    }
}
