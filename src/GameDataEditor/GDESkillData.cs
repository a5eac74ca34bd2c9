/*
 * Holds a skill record (IndexName, Damage, DamageInc) backed by GDEDataManager under this item's
 * key. LoadFromDict reads the dictionary, or skips it when it is null, then always calls
 * LoadFromSavedData to reassign each field from GDEDataManager. The setters write back only values
 * that differ.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDESkillData : IGDEData
    {
        static string IndexNameKey = "IndexName";
        static string DamageKey = "Damage";
        static string DamageIncKey = "DamageInc";

        string _IndexName;
        float _Damage;
        float _DamageInc;

        public GDESkillData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string IndexName
        {
            get { return _IndexName; }
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        public float Damage
        {
            get { return _Damage; }
            // Exact float inequality decides whether SetFloat runs, so any change at all is
            // written.
            set { if(_Damage != value) { _Damage = value; GDEDataManager.SetFloat(_key, DamageKey, _Damage); } }
        }

        public float DamageInc
        {
            get { return _DamageInc; }
            set { if(_DamageInc != value) { _DamageInc = value; GDEDataManager.SetFloat(_key, DamageIncKey, _DamageInc); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(IndexNameKey, out _IndexName);
            dict.TryGetFloat(DamageKey, out _Damage);
            dict.TryGetFloat(DamageIncKey, out _DamageInc);
            // This runs after the dictionary reads so each getter is handed the dictionary value.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _Damage = GDEDataManager.GetFloat(_key, DamageKey, _Damage);
            _DamageInc = GDEDataManager.GetFloat(_key, DamageIncKey, _DamageInc);
        }
    }
}
