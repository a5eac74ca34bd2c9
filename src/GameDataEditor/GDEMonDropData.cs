/*
 * Holds one monster drop record: IndexName, a float GetPercent, and three int lists in public
 * fields. The constructor registers it with GDEDataManager. LoadFromDict reads the dictionary and
 * hands off to LoadFromSavedData, which reads every key back through the manager and assigns the
 * results. The two scalar properties persist changes through SetString and SetFloat, while the
 * lists are neither guarded nor written back here.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEMonDropData : IGDEData
    {
        static string IndexNameKey = "IndexName";
        static string GetPercentKey = "GetPercent";
        static string DropPercentKey = "DropPercent";
        static string GetItemListKey = "GetItemList";
        static string ItemCntListKey = "ItemCntList";

        string _IndexName;
        float _GetPercent;
        /// <summary>
        /// DropPercent, GetItemList and ItemCntList are separate lists loaded independently, and
        /// nothing here checks that they have the same length or that their entries line up.
        /// </summary>
        public List<int> DropPercent;
        public List<int> GetItemList;
        public List<int> ItemCntList;

        public GDEMonDropData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string IndexName
        {
            get { return _IndexName; }
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        public float GetPercent
        {
            get { return _GetPercent; }
            // GetPercent is a float compared exactly, so assigning 0.1f when it already holds 0.1f
            // counts as no change and makes no SetFloat call.
            set { if(_GetPercent != value) { _GetPercent = value; GDEDataManager.SetFloat(_key, GetPercentKey, _GetPercent); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(IndexNameKey, out _IndexName);
            dict.TryGetFloat(GetPercentKey, out _GetPercent);
            dict.TryGetIntList(DropPercentKey, out DropPercent);
            dict.TryGetIntList(GetItemListKey, out GetItemList);
            dict.TryGetIntList(ItemCntListKey, out ItemCntList);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _GetPercent = GDEDataManager.GetFloat(_key, GetPercentKey, _GetPercent);
            DropPercent = GDEDataManager.GetIntList(_key, DropPercentKey, DropPercent);
            GetItemList = GDEDataManager.GetIntList(_key, GetItemListKey, GetItemList);
            ItemCntList = GDEDataManager.GetIntList(_key, ItemCntListKey, ItemCntList);
        }
    }
}
