/*
 * Row type for the building schema that Bldg and Environments price from. It holds an Index and
 * IndexName to find the row, first values and per-upgrade increases for gold, wood, jewel and
 * time, plus an upgrade value, a count and a hall level requirement. The constructor registers the
 * key, setters forward changed values to GDEDataManager, and loading reads a dictionary and then
 * saved data.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEBldgData : IGDEData
    {
        /// <summary>
        /// The same key names serve the setters, LoadFromDict and LoadFromSavedData; renaming one
        /// moves that field in all three.
        /// </summary>
        static string IndexKey = "Index";
        static string IndexNameKey = "IndexName";
        static string UpgradeCntKey = "UpgradeCnt";
        static string UpgradeValKey = "UpgradeVal";
        static string RequiredHallLvKey = "RequiredHallLv";
        static string GoldFirstKey = "GoldFirst";
        static string GoldIncreaseKey = "GoldIncrease";
        static string WoodFirstKey = "WoodFirst";
        static string WoodIncreaseKey = "WoodIncrease";
        static string JewelFirstKey = "JewelFirst";
        static string JewelIncreaseKey = "JewelIncrease";
        static string TimeFirstKey = "TimeFirst";
        static string TimeIncreaseKey = "TimeIncrease";

        /// <summary>
        /// The loaders fill these backing fields directly and bypass the setters, so loading causes
        /// no writes.
        /// </summary>
        int _Index;
        string _IndexName;
        int _UpgradeCnt;
        float _UpgradeVal;
        int _RequiredHallLv;
        int _GoldFirst;
        int _GoldIncrease;
        int _WoodFirst;
        int _WoodIncrease;
        int _JewelFirst;
        int _JewelIncrease;
        int _TimeFirst;
        int _TimeIncrease;

        public GDEBldgData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        /// <summary>
        /// DBLoader.GetBldgData(int) and Bldg._bldgNo match against this.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        /// <summary>
        /// DBLoader.GetBldgData(string) matches this, and Bldg.UpdateUserData checks it for
        /// "bldg_forge_" to decide which town counter to raise.
        /// </summary>
        public string IndexName
        {
            get { return _IndexName; }
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        /// <summary>
        /// Bldg's costs use its own _upgradeCnt, not this field.
        /// </summary>
        public int UpgradeCnt
        {
            get { return _UpgradeCnt; }
            set { if(_UpgradeCnt != value) { _UpgradeCnt = value; GDEDataManager.SetInt(_key, UpgradeCntKey, _UpgradeCnt); } }
        }

        /// <summary>
        /// The only float here; Environments.UpdateMaxWp multiplies it by an upgrade count.
        /// </summary>
        public float UpgradeVal
        {
            get { return _UpgradeVal; }
            // Float comparison is exact, so any difference, however small, triggers a write.
            set { if(_UpgradeVal != value) { _UpgradeVal = value; GDEDataManager.SetFloat(_key, UpgradeValKey, _UpgradeVal); } }
        }

        public int RequiredHallLv
        {
            get { return _RequiredHallLv; }
            set { if(_RequiredHallLv != value) { _RequiredHallLv = value; GDEDataManager.SetInt(_key, RequiredHallLvKey, _RequiredHallLv); } }
        }

        /// <summary>
        /// Bldg prices an upgrade as GoldFirst + GoldIncrease × count, for example 100 + 50 × 3 =
        /// 250.
        /// </summary>
        public int GoldFirst
        {
            get { return _GoldFirst; }
            set { if(_GoldFirst != value) { _GoldFirst = value; GDEDataManager.SetInt(_key, GoldFirstKey, _GoldFirst); } }
        }

        public int GoldIncrease
        {
            get { return _GoldIncrease; }
            set { if(_GoldIncrease != value) { _GoldIncrease = value; GDEDataManager.SetInt(_key, GoldIncreaseKey, _GoldIncrease); } }
        }

        public int WoodFirst
        {
            get { return _WoodFirst; }
            set { if(_WoodFirst != value) { _WoodFirst = value; GDEDataManager.SetInt(_key, WoodFirstKey, _WoodFirst); } }
        }

        public int WoodIncrease
        {
            get { return _WoodIncrease; }
            set { if(_WoodIncrease != value) { _WoodIncrease = value; GDEDataManager.SetInt(_key, WoodIncreaseKey, _WoodIncrease); } }
        }

        public int JewelFirst
        {
            get { return _JewelFirst; }
            set { if(_JewelFirst != value) { _JewelFirst = value; GDEDataManager.SetInt(_key, JewelFirstKey, _JewelFirst); } }
        }

        public int JewelIncrease
        {
            get { return _JewelIncrease; }
            set { if(_JewelIncrease != value) { _JewelIncrease = value; GDEDataManager.SetInt(_key, JewelIncreaseKey, _JewelIncrease); } }
        }

        public int TimeFirst
        {
            get { return _TimeFirst; }
            set { if(_TimeFirst != value) { _TimeFirst = value; GDEDataManager.SetInt(_key, TimeFirstKey, _TimeFirst); } }
        }

        public int TimeIncrease
        {
            get { return _TimeIncrease; }
            set { if(_TimeIncrease != value) { _TimeIncrease = value; GDEDataManager.SetInt(_key, TimeIncreaseKey, _TimeIncrease); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // A null dictionary skips straight to saved data, so fields keep their prior values as
            // the starting point; on a new object those are 0 and null.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetString(IndexNameKey, out _IndexName);
            dict.TryGetInt(UpgradeCntKey, out _UpgradeCnt);
            // UpgradeVal is read as a float; every other number is read as an int.
            dict.TryGetFloat(UpgradeValKey, out _UpgradeVal);
            dict.TryGetInt(RequiredHallLvKey, out _RequiredHallLv);
            dict.TryGetInt(GoldFirstKey, out _GoldFirst);
            dict.TryGetInt(GoldIncreaseKey, out _GoldIncrease);
            dict.TryGetInt(WoodFirstKey, out _WoodFirst);
            dict.TryGetInt(WoodIncreaseKey, out _WoodIncrease);
            dict.TryGetInt(JewelFirstKey, out _JewelFirst);
            dict.TryGetInt(JewelIncreaseKey, out _JewelIncrease);
            dict.TryGetInt(TimeFirstKey, out _TimeFirst);
            dict.TryGetInt(TimeIncreaseKey, out _TimeIncrease);
            // Called last, so each field becomes what GDEDataManager returns with the dictionary
            // value passed in.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Each field's current value is the third argument, so this pass starts from whatever
            // was loaded before.
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _UpgradeCnt = GDEDataManager.GetInt(_key, UpgradeCntKey, _UpgradeCnt);
            _UpgradeVal = GDEDataManager.GetFloat(_key, UpgradeValKey, _UpgradeVal);
            _RequiredHallLv = GDEDataManager.GetInt(_key, RequiredHallLvKey, _RequiredHallLv);
            _GoldFirst = GDEDataManager.GetInt(_key, GoldFirstKey, _GoldFirst);
            _GoldIncrease = GDEDataManager.GetInt(_key, GoldIncreaseKey, _GoldIncrease);
            _WoodFirst = GDEDataManager.GetInt(_key, WoodFirstKey, _WoodFirst);
            _WoodIncrease = GDEDataManager.GetInt(_key, WoodIncreaseKey, _WoodIncrease);
            _JewelFirst = GDEDataManager.GetInt(_key, JewelFirstKey, _JewelFirst);
            _JewelIncrease = GDEDataManager.GetInt(_key, JewelIncreaseKey, _JewelIncrease);
            _TimeFirst = GDEDataManager.GetInt(_key, TimeFirstKey, _TimeFirst);
            _TimeIncrease = GDEDataManager.GetInt(_key, TimeIncreaseKey, _TimeIncrease);
        }
    }
}
