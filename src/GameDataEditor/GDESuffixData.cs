/*
 * Holds a suffix record: an int Index and four string fields, each mirrored in GDEDataManager
 * under this item's key. LoadFromDict reads the dictionary entries into the fields, then calls
 * LoadFromSavedData, which reassigns each field from GDEDataManager. A null dictionary skips the
 * first step. Setters write a value back only when it differs from the field.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDESuffixData : IGDEData
    {
        /// <summary>
        /// These names are shared by the dictionary reads, the GDEDataManager reads and the
        /// setters, so renaming one means changing it in all three places.
        /// </summary>
        static string IndexKey = "Index";
        static string ItemTargetKey = "ItemTarget";
        static string ItemTargetEngKey = "ItemTargetEng";
        static string SuffixKorKey = "SuffixKor";
        static string SuffixEngKey = "SuffixEng";

        int _Index;
        string _ItemTarget;
        string _ItemTargetEng;
        string _SuffixKor;
        string _SuffixEng;

        public GDESuffixData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            // The write happens only on an actual change, so setting the same Index repeatedly
            // makes a single SetInt call at most.
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public string ItemTarget
        {
            get { return _ItemTarget; }
            set { if(_ItemTarget != value) { _ItemTarget = value; GDEDataManager.SetString(_key, ItemTargetKey, _ItemTarget); } }
        }

        public string ItemTargetEng
        {
            get { return _ItemTargetEng; }
            set { if(_ItemTargetEng != value) { _ItemTargetEng = value; GDEDataManager.SetString(_key, ItemTargetEngKey, _ItemTargetEng); } }
        }

        public string SuffixKor
        {
            get { return _SuffixKor; }
            set { if(_SuffixKor != value) { _SuffixKor = value; GDEDataManager.SetString(_key, SuffixKorKey, _SuffixKor); } }
        }

        public string SuffixEng
        {
            get { return _SuffixEng; }
            set { if(_SuffixEng != value) { _SuffixEng = value; GDEDataManager.SetString(_key, SuffixEngKey, _SuffixEng); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // The fields keep whatever values they already hold, and only the saved-data pass
            // changes them.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetString(ItemTargetKey, out _ItemTarget);
            dict.TryGetString(ItemTargetEngKey, out _ItemTargetEng);
            dict.TryGetString(SuffixKorKey, out _SuffixKor);
            dict.TryGetString(SuffixEngKey, out _SuffixEng);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Each getter is given the field's current value as its third argument, which after
            // LoadFromDict is the dictionary value.
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _ItemTarget = GDEDataManager.GetString(_key, ItemTargetKey, _ItemTarget);
            _ItemTargetEng = GDEDataManager.GetString(_key, ItemTargetEngKey, _ItemTargetEng);
            _SuffixKor = GDEDataManager.GetString(_key, SuffixKorKey, _SuffixKor);
            _SuffixEng = GDEDataManager.GetString(_key, SuffixEngKey, _SuffixEng);
        }
    }
}
