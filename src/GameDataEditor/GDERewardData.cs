/*
 * Holds one reward record whose typed fields are mirrored in GDEDataManager under this item's key
 * plus a per-field key string. Data comes in through LoadFromDict, which copies entries from a
 * dictionary and then calls LoadFromSavedData. That second pass re-reads every field from
 * GDEDataManager and hands it the value just loaded; when the dictionary is null, only that pass
 * runs. Property setters send data the other way, writing a changed value back through
 * GDEDataManager.SetInt or SetFloat. FirstRewards is the only list field, and only the two load
 * methods assign it.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDERewardData : IGDEData
    {
        /// <summary>
        /// Each string is the lookup name for both the dictionary entry and the GDEDataManager
        /// field, so it must match across LoadFromDict, LoadFromSavedData and the matching setter.
        /// </summary>
        static string GoldFirstKey = "GoldFirst";
        static string GoldIncreaseKey = "GoldIncrease";
        static string GoldAdsKey = "GoldAds";
        static string ReturnGoldKey = "ReturnGold";
        static string JewelKey = "Jewel";
        static string RerutnFirstKey = "RerutnFirst";
        static string ReturnIncreaseKey = "ReturnIncrease";
        static string HeroEhncIncreseKey = "HeroEhncIncrese";
        static string TowerEhncIncreseKey = "TowerEhncIncrese";
        static string MinionEhncIncreseKey = "MinionEhncIncrese";
        static string GateEhncIncreseKey = "GateEhncIncrese";
        static string FirstRewardsKey = "FirstRewards";

        int _GoldFirst;
        int _GoldIncrease;
        float _GoldAds;
        int _ReturnGold;
        int _Jewel;
        int _RerutnFirst;
        float _ReturnIncrease;
        float _HeroEhncIncrese;
        float _TowerEhncIncrese;
        float _MinionEhncIncrese;
        float _GateEhncIncrese;
        /// <summary>
        /// This is a public field, not a property, so changes to the list are never sent to
        /// GDEDataManager by this class.
        /// </summary>
        public List<int> FirstRewards;

        /// <summary>
        /// The base constructor runs first with the same key. This then registers the key under
        /// this type's schema name with GDEDataManager.
        /// </summary>
        public GDERewardData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int GoldFirst
        {
            get { return _GoldFirst; }
            // The inequality test skips the GDEDataManager write when the value has not changed:
            // assigning 5 over 5 makes no call.
            set { if(_GoldFirst != value) { _GoldFirst = value; GDEDataManager.SetInt(_key, GoldFirstKey, _GoldFirst); } }
        }

        public int GoldIncrease
        {
            get { return _GoldIncrease; }
            set { if(_GoldIncrease != value) { _GoldIncrease = value; GDEDataManager.SetInt(_key, GoldIncreaseKey, _GoldIncrease); } }
        }

        public float GoldAds
        {
            get { return _GoldAds; }
            // Floats are compared with exact inequality, so even the smallest difference counts as
            // a change and triggers SetFloat.
            set { if(_GoldAds != value) { _GoldAds = value; GDEDataManager.SetFloat(_key, GoldAdsKey, _GoldAds); } }
        }

        public int ReturnGold
        {
            get { return _ReturnGold; }
            set { if(_ReturnGold != value) { _ReturnGold = value; GDEDataManager.SetInt(_key, ReturnGoldKey, _ReturnGold); } }
        }

        public int Jewel
        {
            get { return _Jewel; }
            set { if(_Jewel != value) { _Jewel = value; GDEDataManager.SetInt(_key, JewelKey, _Jewel); } }
        }

        public int RerutnFirst
        {
            get { return _RerutnFirst; }
            set { if(_RerutnFirst != value) { _RerutnFirst = value; GDEDataManager.SetInt(_key, RerutnFirstKey, _RerutnFirst); } }
        }

        public float ReturnIncrease
        {
            get { return _ReturnIncrease; }
            set { if(_ReturnIncrease != value) { _ReturnIncrease = value; GDEDataManager.SetFloat(_key, ReturnIncreaseKey, _ReturnIncrease); } }
        }

        public float HeroEhncIncrese
        {
            get { return _HeroEhncIncrese; }
            set { if(_HeroEhncIncrese != value) { _HeroEhncIncrese = value; GDEDataManager.SetFloat(_key, HeroEhncIncreseKey, _HeroEhncIncrese); } }
        }

        public float TowerEhncIncrese
        {
            get { return _TowerEhncIncrese; }
            set { if(_TowerEhncIncrese != value) { _TowerEhncIncrese = value; GDEDataManager.SetFloat(_key, TowerEhncIncreseKey, _TowerEhncIncrese); } }
        }

        public float MinionEhncIncrese
        {
            get { return _MinionEhncIncrese; }
            set { if(_MinionEhncIncrese != value) { _MinionEhncIncrese = value; GDEDataManager.SetFloat(_key, MinionEhncIncreseKey, _MinionEhncIncrese); } }
        }

        public float GateEhncIncrese
        {
            get { return _GateEhncIncrese; }
            set { if(_GateEhncIncrese != value) { _GateEhncIncrese = value; GDEDataManager.SetFloat(_key, GateEhncIncreseKey, _GateEhncIncrese); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // With no dictionary, the fields keep their current values and only the saved-data
            // pass runs.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            // C# requires every out parameter to be assigned, so each Try call overwrites its
            // field even when the key is missing from the dictionary.
            dict.TryGetInt(GoldFirstKey, out _GoldFirst);
            dict.TryGetInt(GoldIncreaseKey, out _GoldIncrease);
            dict.TryGetFloat(GoldAdsKey, out _GoldAds);
            dict.TryGetInt(ReturnGoldKey, out _ReturnGold);
            dict.TryGetInt(JewelKey, out _Jewel);
            dict.TryGetInt(RerutnFirstKey, out _RerutnFirst);
            dict.TryGetFloat(ReturnIncreaseKey, out _ReturnIncrease);
            dict.TryGetFloat(HeroEhncIncreseKey, out _HeroEhncIncrese);
            dict.TryGetFloat(TowerEhncIncreseKey, out _TowerEhncIncrese);
            dict.TryGetFloat(MinionEhncIncreseKey, out _MinionEhncIncrese);
            dict.TryGetFloat(GateEhncIncreseKey, out _GateEhncIncrese);
            dict.TryGetIntList(FirstRewardsKey, out FirstRewards);
            // This runs after the dictionary reads so that each GDEDataManager getter receives the
            // dictionary value. Reversing the order would let the dictionary overwrite what came
            // from saved data.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Every field is replaced by what GDEDataManager returns for the key pair, and the
            // field's current value is passed in as the third argument.
            _GoldFirst = GDEDataManager.GetInt(_key, GoldFirstKey, _GoldFirst);
            _GoldIncrease = GDEDataManager.GetInt(_key, GoldIncreaseKey, _GoldIncrease);
            _GoldAds = GDEDataManager.GetFloat(_key, GoldAdsKey, _GoldAds);
            _ReturnGold = GDEDataManager.GetInt(_key, ReturnGoldKey, _ReturnGold);
            _Jewel = GDEDataManager.GetInt(_key, JewelKey, _Jewel);
            _RerutnFirst = GDEDataManager.GetInt(_key, RerutnFirstKey, _RerutnFirst);
            _ReturnIncrease = GDEDataManager.GetFloat(_key, ReturnIncreaseKey, _ReturnIncrease);
            _HeroEhncIncrese = GDEDataManager.GetFloat(_key, HeroEhncIncreseKey, _HeroEhncIncrese);
            _TowerEhncIncrese = GDEDataManager.GetFloat(_key, TowerEhncIncreseKey, _TowerEhncIncrese);
            _MinionEhncIncrese = GDEDataManager.GetFloat(_key, MinionEhncIncreseKey, _MinionEhncIncrese);
            _GateEhncIncrese = GDEDataManager.GetFloat(_key, GateEhncIncreseKey, _GateEhncIncrese);
            FirstRewards = GDEDataManager.GetIntList(_key, FirstRewardsKey, FirstRewards);
        }
    }
}
