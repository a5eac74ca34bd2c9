/*
 * Row type for a character's base stats, looked up by IndexName through
 * DBLoader.GetCharacterBasicData. It holds four descriptive strings, float combat stats for
 * health, damage, defence, speed, delays and ranges, an int attack count and two reinforce names.
 * The constructor registers the key with the schema, and setters forward only changed values to
 * GDEDataManager. LoadFromDict reads the design dictionary, then LoadFromSavedData reads every
 * field again from GDEDataManager, passing the dictionary value in. Nothing here checks ranges, so
 * zero or negative stats pass through unchanged.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDECharacterBasicData : IGDEData
    {
        /// <summary>
        /// Each key string is used by a property setter and by both loaders; the three must agree,
        /// so edit a key only here.
        /// </summary>
        static string IndexNameKey = "IndexName";
        /// <summary>
        /// "Type" here is a column name string, unrelated to System.Type.
        /// </summary>
        static string TypeKey = "Type";
        static string UnitTypeKey = "UnitType";
        static string AttackTypeKey = "AttackType";
        static string HPKey = "HP";
        static string AttackDamageKey = "AttackDamage";
        static string MagicDamageKey = "MagicDamage";
        static string ArmorKey = "Armor";
        static string MagicResistKey = "MagicResist";
        static string MoveSpeedKey = "MoveSpeed";
        static string AttackSpeedKey = "AttackSpeed";
        static string AttackDelayKey = "AttackDelay";
        static string AttackAfterDelayKey = "AttackAfterDelay";
        static string AttackDelayRandomKey = "AttackDelayRandom";
        static string RangeKey = "Range";
        static string RangeEndKey = "RangeEnd";
        static string AttackRangeKey = "AttackRange";
        static string AttackMaxCountKey = "AttackMaxCount";
        /// <summary>
        /// Reinforce1 and Reinforce2 hold strings, not numbers; nothing in this class resolves them
        /// to other rows.
        /// </summary>
        static string Reinforce1Key = "Reinforce1";
        static string Reinforce2Key = "Reinforce2";

        /// <summary>
        /// The loaders write these backing fields directly, so loading sends nothing to
        /// GDEDataManager.
        /// </summary>
        string _IndexName;
        /// <summary>
        /// Type, UnitType and AttackType stay as raw strings; no enum conversion happens here.
        /// </summary>
        string _Type;
        string _UnitType;
        string _AttackType;
        float _HP;
        float _AttackDamage;
        float _MagicDamage;
        float _Armor;
        float _MagicResist;
        float _MoveSpeed;
        float _AttackSpeed;
        float _AttackDelay;
        float _AttackAfterDelay;
        float _AttackDelayRandom;
        float _Range;
        float _RangeEnd;
        float _AttackRange;
        /// <summary>
        /// The only int among the numeric fields; every other stat is a float.
        /// </summary>
        int _AttackMaxCount;
        string _Reinforce1;
        string _Reinforce2;

        /// <summary>
        /// The base constructor receives the key first, and then the key is registered under this
        /// class's schema name.
        /// </summary>
        public GDECharacterBasicData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        /// <summary>
        /// DBLoader.GetCharacterBasicData matches on this and returns the first row that has it.
        /// </summary>
        public string IndexName
        {
            get { return _IndexName; }
            // String != compares by content, so assigning an equal string writes nothing.
            set { if(_IndexName != value) { _IndexName = value; GDEDataManager.SetString(_key, IndexNameKey, _IndexName); } }
        }

        public string Type
        {
            get { return _Type; }
            set { if(_Type != value) { _Type = value; GDEDataManager.SetString(_key, TypeKey, _Type); } }
        }

        public string UnitType
        {
            get { return _UnitType; }
            set { if(_UnitType != value) { _UnitType = value; GDEDataManager.SetString(_key, UnitTypeKey, _UnitType); } }
        }

        public string AttackType
        {
            get { return _AttackType; }
            set { if(_AttackType != value) { _AttackType = value; GDEDataManager.SetString(_key, AttackTypeKey, _AttackType); } }
        }

        public float HP
        {
            get { return _HP; }
            // Float != is exact, so even a tiny change in HP is forwarded.
            set { if(_HP != value) { _HP = value; GDEDataManager.SetFloat(_key, HPKey, _HP); } }
        }

        public float AttackDamage
        {
            get { return _AttackDamage; }
            set { if(_AttackDamage != value) { _AttackDamage = value; GDEDataManager.SetFloat(_key, AttackDamageKey, _AttackDamage); } }
        }

        public float MagicDamage
        {
            get { return _MagicDamage; }
            set { if(_MagicDamage != value) { _MagicDamage = value; GDEDataManager.SetFloat(_key, MagicDamageKey, _MagicDamage); } }
        }

        public float Armor
        {
            get { return _Armor; }
            set { if(_Armor != value) { _Armor = value; GDEDataManager.SetFloat(_key, ArmorKey, _Armor); } }
        }

        public float MagicResist
        {
            get { return _MagicResist; }
            set { if(_MagicResist != value) { _MagicResist = value; GDEDataManager.SetFloat(_key, MagicResistKey, _MagicResist); } }
        }

        public float MoveSpeed
        {
            get { return _MoveSpeed; }
            set { if(_MoveSpeed != value) { _MoveSpeed = value; GDEDataManager.SetFloat(_key, MoveSpeedKey, _MoveSpeed); } }
        }

        public float AttackSpeed
        {
            get { return _AttackSpeed; }
            set { if(_AttackSpeed != value) { _AttackSpeed = value; GDEDataManager.SetFloat(_key, AttackSpeedKey, _AttackSpeed); } }
        }

        /// <summary>
        /// AttackDelay, AttackAfterDelay and AttackDelayRandom are three independent floats; no
        /// total or limit is computed here.
        /// </summary>
        public float AttackDelay
        {
            get { return _AttackDelay; }
            set { if(_AttackDelay != value) { _AttackDelay = value; GDEDataManager.SetFloat(_key, AttackDelayKey, _AttackDelay); } }
        }

        public float AttackAfterDelay
        {
            get { return _AttackAfterDelay; }
            set { if(_AttackAfterDelay != value) { _AttackAfterDelay = value; GDEDataManager.SetFloat(_key, AttackAfterDelayKey, _AttackAfterDelay); } }
        }

        public float AttackDelayRandom
        {
            get { return _AttackDelayRandom; }
            set { if(_AttackDelayRandom != value) { _AttackDelayRandom = value; GDEDataManager.SetFloat(_key, AttackDelayRandomKey, _AttackDelayRandom); } }
        }

        public float Range
        {
            get { return _Range; }
            set { if(_Range != value) { _Range = value; GDEDataManager.SetFloat(_key, RangeKey, _Range); } }
        }

        /// <summary>
        /// Range and RangeEnd are separate from AttackRange; this class holds all three without
        /// relating them.
        /// </summary>
        public float RangeEnd
        {
            get { return _RangeEnd; }
            set { if(_RangeEnd != value) { _RangeEnd = value; GDEDataManager.SetFloat(_key, RangeEndKey, _RangeEnd); } }
        }

        public float AttackRange
        {
            get { return _AttackRange; }
            set { if(_AttackRange != value) { _AttackRange = value; GDEDataManager.SetFloat(_key, AttackRangeKey, _AttackRange); } }
        }

        /// <summary>
        /// Read with TryGetInt and GetInt, unlike the float stats around it; reading it as a float
        /// would mean changing both loaders.
        /// </summary>
        public int AttackMaxCount
        {
            get { return _AttackMaxCount; }
            set { if(_AttackMaxCount != value) { _AttackMaxCount = value; GDEDataManager.SetInt(_key, AttackMaxCountKey, _AttackMaxCount); } }
        }

        public string Reinforce1
        {
            get { return _Reinforce1; }
            set { if(_Reinforce1 != value) { _Reinforce1 = value; GDEDataManager.SetString(_key, Reinforce1Key, _Reinforce1); } }
        }

        public string Reinforce2
        {
            get { return _Reinforce2; }
            set { if(_Reinforce2 != value) { _Reinforce2 = value; GDEDataManager.SetString(_key, Reinforce2Key, _Reinforce2); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // A null dictionary leaves the fields at their current values, null and 0 on a new
            // object, and goes straight to saved data.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            // Each read fills its own field, so the order of these reads doesn't change the
            // result.
            dict.TryGetString(IndexNameKey, out _IndexName);
            dict.TryGetString(TypeKey, out _Type);
            dict.TryGetString(UnitTypeKey, out _UnitType);
            dict.TryGetString(AttackTypeKey, out _AttackType);
            dict.TryGetFloat(HPKey, out _HP);
            dict.TryGetFloat(AttackDamageKey, out _AttackDamage);
            dict.TryGetFloat(MagicDamageKey, out _MagicDamage);
            dict.TryGetFloat(ArmorKey, out _Armor);
            dict.TryGetFloat(MagicResistKey, out _MagicResist);
            dict.TryGetFloat(MoveSpeedKey, out _MoveSpeed);
            dict.TryGetFloat(AttackSpeedKey, out _AttackSpeed);
            dict.TryGetFloat(AttackDelayKey, out _AttackDelay);
            dict.TryGetFloat(AttackAfterDelayKey, out _AttackAfterDelay);
            dict.TryGetFloat(AttackDelayRandomKey, out _AttackDelayRandom);
            dict.TryGetFloat(RangeKey, out _Range);
            dict.TryGetFloat(RangeEndKey, out _RangeEnd);
            dict.TryGetFloat(AttackRangeKey, out _AttackRange);
            dict.TryGetInt(AttackMaxCountKey, out _AttackMaxCount);
            dict.TryGetString(Reinforce1Key, out _Reinforce1);
            dict.TryGetString(Reinforce2Key, out _Reinforce2);
            // Called last, so the saved-data pass starts from the dictionary values just read.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            // _key is set again so this method also works when called on its own, without
            // LoadFromDict first.
            _key = dataKey;
            // Each call passes the field's current value as the third argument, and the result
            // replaces the field.
            _IndexName = GDEDataManager.GetString(_key, IndexNameKey, _IndexName);
            _Type = GDEDataManager.GetString(_key, TypeKey, _Type);
            _UnitType = GDEDataManager.GetString(_key, UnitTypeKey, _UnitType);
            _AttackType = GDEDataManager.GetString(_key, AttackTypeKey, _AttackType);
            _HP = GDEDataManager.GetFloat(_key, HPKey, _HP);
            _AttackDamage = GDEDataManager.GetFloat(_key, AttackDamageKey, _AttackDamage);
            _MagicDamage = GDEDataManager.GetFloat(_key, MagicDamageKey, _MagicDamage);
            _Armor = GDEDataManager.GetFloat(_key, ArmorKey, _Armor);
            _MagicResist = GDEDataManager.GetFloat(_key, MagicResistKey, _MagicResist);
            _MoveSpeed = GDEDataManager.GetFloat(_key, MoveSpeedKey, _MoveSpeed);
            _AttackSpeed = GDEDataManager.GetFloat(_key, AttackSpeedKey, _AttackSpeed);
            _AttackDelay = GDEDataManager.GetFloat(_key, AttackDelayKey, _AttackDelay);
            _AttackAfterDelay = GDEDataManager.GetFloat(_key, AttackAfterDelayKey, _AttackAfterDelay);
            _AttackDelayRandom = GDEDataManager.GetFloat(_key, AttackDelayRandomKey, _AttackDelayRandom);
            _Range = GDEDataManager.GetFloat(_key, RangeKey, _Range);
            _RangeEnd = GDEDataManager.GetFloat(_key, RangeEndKey, _RangeEnd);
            _AttackRange = GDEDataManager.GetFloat(_key, AttackRangeKey, _AttackRange);
            // An int read, matching the int setter and TryGetInt above; the key, type and field
            // must agree across all three.
            _AttackMaxCount = GDEDataManager.GetInt(_key, AttackMaxCountKey, _AttackMaxCount);
            _Reinforce1 = GDEDataManager.GetString(_key, Reinforce1Key, _Reinforce1);
            _Reinforce2 = GDEDataManager.GetString(_key, Reinforce2Key, _Reinforce2);
        }
    }
}
