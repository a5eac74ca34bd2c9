/*
 * Holds one character growth record of nine values, a string and eight floats, each named by a
 * static key string. The constructor registers the record with GDEDataManager under its schema
 * name and key. LoadFromDict fills the fields from a dictionary and then hands off to
 * LoadFromSavedData, which reads each key back through GDEDataManager with the current field value
 * passed along. After loading, a property setter that sees a new value writes it to GDEDataManager
 * under the record's _key, so reads come from the fields and writes go to both the field and the
 * manager.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDECharacterGrowthData : IGDEData
    {
        /// <summary>
        /// These key strings name each value both when it is looked up in the load dictionary and
        /// when it is read or written through GDEDataManager, so renaming one changes where that
        /// field is found on both paths.
        /// </summary>
        static string IndexNameKey = "IndexName";
        static string SummonCoolKey = "SummonCool";
        static string SummonCostKey = "SummonCost";
        static string HPBarPosKey = "HPBarPos";
        static string HPIncKey = "HPInc";
        static string AttackDamageIncKey = "AttackDamageInc";
        static string MagicDamageIncKey = "MagicDamageInc";
        static string ArmorIncKey = "ArmorInc";
        static string MagicResistIncKey = "MagicResistInc";

        string _IndexName;
        float _SummonCool;
        float _SummonCost;
        float _HPBarPos;
        float _HPInc;
        float _AttackDamageInc;
        float _MagicDamageInc;
        float _ArmorInc;
        float _MagicResistInc;

        /// <summary>
        /// Registration runs before any load, so GDEDataManager knows the record by schema name and
        /// key even if LoadFromDict is never called.
        /// </summary>
        public GDECharacterGrowthData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string IndexName
        {
            get { return _IndexName; }
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        public float SummonCool
        {
            get { return _SummonCool; }
            // The exact float comparison means only a changed value reaches SetFloat. Setting
            // SummonCool to 2.5 when it already holds 2.5 makes no call, while changing it from
            // 2.5 to 2.6 stores the value and writes it.
            set { if(_SummonCool != value) { _SummonCool = value; GDEDataManager.SetFloat(_key, SummonCoolKey, _SummonCool); } }
        }

        public float SummonCost
        {
            get { return _SummonCost; }
            set { if(_SummonCost != value) { _SummonCost = value; GDEDataManager.SetFloat(_key, SummonCostKey, _SummonCost); } }
        }

        public float HPBarPos
        {
            get { return _HPBarPos; }
            set { if(_HPBarPos != value) { _HPBarPos = value; GDEDataManager.SetFloat(_key, HPBarPosKey, _HPBarPos); } }
        }

        public float HPInc
        {
            get { return _HPInc; }
            set { if(_HPInc != value) { _HPInc = value; GDEDataManager.SetFloat(_key, HPIncKey, _HPInc); } }
        }

        public float AttackDamageInc
        {
            get { return _AttackDamageInc; }
            set { if(_AttackDamageInc != value) { _AttackDamageInc = value; GDEDataManager.SetFloat(_key, AttackDamageIncKey, _AttackDamageInc); } }
        }

        public float MagicDamageInc
        {
            get { return _MagicDamageInc; }
            set { if(_MagicDamageInc != value) { _MagicDamageInc = value; GDEDataManager.SetFloat(_key, MagicDamageIncKey, _MagicDamageInc); } }
        }

        public float ArmorInc
        {
            get { return _ArmorInc; }
            set { if(_ArmorInc != value) { _ArmorInc = value; GDEDataManager.SetFloat(_key, ArmorIncKey, _ArmorInc); } }
        }

        public float MagicResistInc
        {
            get { return _MagicResistInc; }
            set { if(_MagicResistInc != value) { _MagicResistInc = value; GDEDataManager.SetFloat(_key, MagicResistIncKey, _MagicResistInc); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // A null dict skips the dictionary reads entirely, so the fields start from their
            // construction defaults (null for the string, 0 for the floats) when LoadFromSavedData
            // runs.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(IndexNameKey, out _IndexName);
            dict.TryGetFloat(SummonCoolKey, out _SummonCool);
            dict.TryGetFloat(SummonCostKey, out _SummonCost);
            dict.TryGetFloat(HPBarPosKey, out _HPBarPos);
            dict.TryGetFloat(HPIncKey, out _HPInc);
            dict.TryGetFloat(AttackDamageIncKey, out _AttackDamageInc);
            dict.TryGetFloat(MagicDamageIncKey, out _MagicDamageInc);
            dict.TryGetFloat(ArmorIncKey, out _ArmorInc);
            dict.TryGetFloat(MagicResistIncKey, out _MagicResistInc);
            // Running after the dictionary reads, this passes each dictionary value into the
            // manager lookup, and whatever comes back is assigned last, so the saved-data step has
            // the final say over every field.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Fields are assigned directly rather than through the properties, so loading never
            // triggers the Set calls that assigning a property would make.
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _SummonCool = GDEDataManager.GetFloat(_key, SummonCoolKey, _SummonCool);
            _SummonCost = GDEDataManager.GetFloat(_key, SummonCostKey, _SummonCost);
            _HPBarPos = GDEDataManager.GetFloat(_key, HPBarPosKey, _HPBarPos);
            _HPInc = GDEDataManager.GetFloat(_key, HPIncKey, _HPInc);
            _AttackDamageInc = GDEDataManager.GetFloat(_key, AttackDamageIncKey, _AttackDamageInc);
            _MagicDamageInc = GDEDataManager.GetFloat(_key, MagicDamageIncKey, _MagicDamageInc);
            _ArmorInc = GDEDataManager.GetFloat(_key, ArmorIncKey, _ArmorInc);
            _MagicResistInc = GDEDataManager.GetFloat(_key, MagicResistIncKey, _MagicResistInc);
        }
    }
}
