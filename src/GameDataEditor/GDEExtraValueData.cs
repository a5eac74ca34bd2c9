/*
 * Holds one keyed record of the "ExtraValue" schema: nine int, six float, one string and one
 * int-list value, each mirrored in GDEDataManager under this record's key and a fixed field name.
 * Data comes in through LoadFromDict, which fills the fields from a dictionary and then overlays
 * whatever GDEDataManager holds for the key. Data goes out through SaveToDict. Scalar changes go
 * through property setters, which write to the manager only when the value actually differs. The
 * list is a public field, so edits to it reach the manager only through Set_TalExpRange. Each
 * Reset method restores a field's default in the manager and then rereads it into the field.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GameDataEditor
{
    /// <summary>
    /// Every GDEDataManager call here passes _key, so that key alone decides which stored record a
    /// read, write or reset touches.
    /// </summary>
    public class GDEExtraValueData : IGDEData
    {
        #region Key Name Cache

        /// <summary>
        /// Each string is both the dictionary entry name used by SaveToDict and LoadFromDict and
        /// the field name passed to GDEDataManager. Changing one changes which stored value is
        /// read, written and reset for that field.
        /// </summary>
        static string BossIdNumKey = "BossIdNum";
        static string ReturnWaveKey = "ReturnWave";
        static string MonGroupMaxKey = "MonGroupMax";
        static string MonLvFreeSetKey = "MonLvFreeSet";
        static string WorkerTimeKey = "WorkerTime";
        static string WorkerGetCntKey = "WorkerGetCnt";
        static string StorageCntKey = "StorageCnt";
        static string ShopActiveKey = "ShopActive";
        static string TalResetStoneKey = "TalResetStone";
        static string WaveSpawnDelayKey = "WaveSpawnDelay";
        static string WpRateTimeKey = "WpRateTime";
        static string UnitEnhanceValKey = "UnitEnhanceVal";
        static string MinionEnhanceValKey = "MinionEnhanceVal";
        static string GateEnhanceValKey = "GateEnhanceVal";
        static string MonLvRateKey = "MonLvRate";
        static string LangCodeKey = "LangCode";
        static string TalExpRangeKey = "TalExpRange";

        #endregion

        #region Member Variables
        
        /// <summary>
        /// These fields are the live values. LoadFromDict, LoadFromSavedData and the Reset methods
        /// assign them directly rather than through the setters, so loading never writes back to
        /// GDEDataManager.
        /// </summary>
        int   _BossIdNum;
        int   _ReturnWave;
        int   _MonGroupMax;
        int   _MonLvFreeSet;
        int   _WorkerTime;
        int   _WorkerGetCnt;
        int   _StorageCnt;
        int   _ShopActive;
        int   _TalResetStone;
        float _WaveSpawnDelay;
        float _WpRateTime;
        float _UnitEnhanceVal;
        float _MinionEnhanceVal;
        float _GateEnhanceVal;
        float _MonLvRate;
        string     _LangCode;
        /// <summary>
        /// This list is public and has no setter logic, so adding, removing or replacing items is
        /// not stored anywhere until Set_TalExpRange is called. As a reference field it is null
        /// until a load or reset assigns it.
        /// </summary>
        public List<int> TalExpRange;
        
        #endregion


        #region Constructor
        /// <summary>
        /// Registers this key with GDEDataManager under the name returned by SchemaName(), before
        /// any field is loaded.
        /// </summary>
        public GDEExtraValueData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }
        #endregion

        #region Properties
        /// <summary>
        /// All scalar properties follow this pattern: compare, assign, then write the new value to
        /// the manager under _key. For example, setting BossIdNum to 3 when it already holds 3
        /// makes no SetInt call, so reassigning an unchanged value costs no store write.
        /// </summary>
        public int BossIdNum
        {
            get { return _BossIdNum; }
            set { 
            if(_BossIdNum != value) { 
                _BossIdNum = value; 
                GDEDataManager.SetInt(_key, BossIdNumKey, _BossIdNum);
            } }
        }
        
        public int ReturnWave
        {
            get { return _ReturnWave; }
            set { 
            if(_ReturnWave != value) { 
                _ReturnWave = value; 
                GDEDataManager.SetInt(_key, ReturnWaveKey, _ReturnWave);
            } }
        }
        
        public int MonGroupMax
        {
            get { return _MonGroupMax; }
            set { 
            if(_MonGroupMax != value) { 
                _MonGroupMax = value; 
                GDEDataManager.SetInt(_key, MonGroupMaxKey, _MonGroupMax);
            } }
        }
        
        public int MonLvFreeSet
        {
            get { return _MonLvFreeSet; }
            set { 
            if(_MonLvFreeSet != value) { 
                _MonLvFreeSet = value; 
                GDEDataManager.SetInt(_key, MonLvFreeSetKey, _MonLvFreeSet);
            } }
        }
        
        public int WorkerTime
        {
            get { return _WorkerTime; }
            set { 
            if(_WorkerTime != value) { 
                _WorkerTime = value; 
                GDEDataManager.SetInt(_key, WorkerTimeKey, _WorkerTime);
            } }
        }
        
        public int WorkerGetCnt
        {
            get { return _WorkerGetCnt; }
            set { 
            if(_WorkerGetCnt != value) { 
                _WorkerGetCnt = value; 
                GDEDataManager.SetInt(_key, WorkerGetCntKey, _WorkerGetCnt);
            } }
        }
        
        public int StorageCnt
        {
            get { return _StorageCnt; }
            set { 
            if(_StorageCnt != value) { 
                _StorageCnt = value; 
                GDEDataManager.SetInt(_key, StorageCntKey, _StorageCnt);
            } }
        }
        
        public int ShopActive
        {
            get { return _ShopActive; }
            set { 
            if(_ShopActive != value) { 
                _ShopActive = value; 
                GDEDataManager.SetInt(_key, ShopActiveKey, _ShopActive);
            } }
        }
        
        public int TalResetStone
        {
            get { return _TalResetStone; }
            set { 
            if(_TalResetStone != value) { 
                _TalResetStone = value; 
                GDEDataManager.SetInt(_key, TalResetStoneKey, _TalResetStone);
            } }
        }
        
        public float WaveSpawnDelay
        {
            get { return _WaveSpawnDelay; }
            set { 
            // Float properties compare exactly. A value of 0.1f reassigned as a computed
            // 0.10000001f counts as a change and is written through.
            if(_WaveSpawnDelay != value) { 
                _WaveSpawnDelay = value; 
                GDEDataManager.SetFloat(_key, WaveSpawnDelayKey, _WaveSpawnDelay);
            } }
        }
        
        public float WpRateTime
        {
            get { return _WpRateTime; }
            set { 
            if(_WpRateTime != value) { 
                _WpRateTime = value; 
                GDEDataManager.SetFloat(_key, WpRateTimeKey, _WpRateTime);
            } }
        }
        
        public float UnitEnhanceVal
        {
            get { return _UnitEnhanceVal; }
            set { 
            if(_UnitEnhanceVal != value) { 
                _UnitEnhanceVal = value; 
                GDEDataManager.SetFloat(_key, UnitEnhanceValKey, _UnitEnhanceVal);
            } }
        }
        
        public float MinionEnhanceVal
        {
            get { return _MinionEnhanceVal; }
            set { 
            if(_MinionEnhanceVal != value) { 
                _MinionEnhanceVal = value; 
                GDEDataManager.SetFloat(_key, MinionEnhanceValKey, _MinionEnhanceVal);
            } }
        }
        
        public float GateEnhanceVal
        {
            get { return _GateEnhanceVal; }
            set { 
            if(_GateEnhanceVal != value) { 
                _GateEnhanceVal = value; 
                GDEDataManager.SetFloat(_key, GateEnhanceValKey, _GateEnhanceVal);
            } }
        }
        
        public float MonLvRate
        {
            get { return _MonLvRate; }
            set { 
            if(_MonLvRate != value) { 
                _MonLvRate = value; 
                GDEDataManager.SetFloat(_key, MonLvRateKey, _MonLvRate);
            } }
        }
        
        public string LangCode
        {
            get { return _LangCode; }
            set { 
            // String != in C# compares text, not references, so assigning equal text makes no
            // write. Going from null to "" or back does count as a change.
            if(_LangCode != value) { 
                _LangCode = value; 
                GDEDataManager.SetString(_key, LangCodeKey, _LangCode);
            } }
        }
        
        
        #endregion

        
        /// <summary>
        /// Writes the whole current list under TalExpRangeKey. This is the only path by which list
        /// edits reach GDEDataManager, so call it after each change to TalExpRange.
        /// </summary>
        public void Set_TalExpRange()
        {
            GDEDataManager.SetIntList(_key, TalExpRangeKey, TalExpRange);
        }
        
        /// <summary>
        /// Builds a flat dictionary describing the record. It reads through the properties and the
        /// list field, so it reflects the in-memory values, whether or not they were ever written
        /// to the manager.
        /// </summary>
        override public Dictionary<string,object> SaveToDict()
        {
            Dictionary<string,object> _dict = new Dictionary<string, object>();
            // Tags the dictionary with the schema name, ahead of the seventeen field entries
            // merged below.
            _dict.Add("_gdeSchema", "ExtraValue");
            
            _dict.Merge(true, BossIdNum.ToGDEDict(BossIdNumKey));
            _dict.Merge(true, ReturnWave.ToGDEDict(ReturnWaveKey));
            _dict.Merge(true, MonGroupMax.ToGDEDict(MonGroupMaxKey));
            _dict.Merge(true, MonLvFreeSet.ToGDEDict(MonLvFreeSetKey));
            _dict.Merge(true, WorkerTime.ToGDEDict(WorkerTimeKey));
            _dict.Merge(true, WorkerGetCnt.ToGDEDict(WorkerGetCntKey));
            _dict.Merge(true, StorageCnt.ToGDEDict(StorageCntKey));
            _dict.Merge(true, ShopActive.ToGDEDict(ShopActiveKey));
            _dict.Merge(true, TalResetStone.ToGDEDict(TalResetStoneKey));
            _dict.Merge(true, WaveSpawnDelay.ToGDEDict(WaveSpawnDelayKey));
            _dict.Merge(true, WpRateTime.ToGDEDict(WpRateTimeKey));
            _dict.Merge(true, UnitEnhanceVal.ToGDEDict(UnitEnhanceValKey));
            _dict.Merge(true, MinionEnhanceVal.ToGDEDict(MinionEnhanceValKey));
            _dict.Merge(true, GateEnhanceVal.ToGDEDict(GateEnhanceValKey));
            _dict.Merge(true, MonLvRate.ToGDEDict(MonLvRateKey));
            _dict.Merge(true, LangCode.ToGDEDict(LangCodeKey));
            _dict.Merge(true, TalExpRange.ToGDEDict(TalExpRangeKey));
            return _dict;
        }
        
        /// <summary>
        /// Left empty: none of this record's fields needs extra rebuilding, and rebuildKeyList is
        /// ignored.
        /// </summary>
        override public void UpdateCustomItems(bool rebuildKeyList)
        {
        }
        
        /// <summary>
        /// Order matters here. The fields are first filled from dict and then passed to
        /// LoadFromSavedData, so values held by the manager win over dict. For example, if dict has
        /// BossIdNum 2 and the manager holds 5 for this key, the field ends as 5. Reversing the two
        /// steps would let dict overwrite saved state.
        /// </summary>
        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;

            // With no dictionary, the fields keep whatever they already held. Those current values
            // are what LoadFromSavedData hands to the manager alongside each lookup.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }

            // The TryGet calls write straight into the backing fields through out parameters, so
            // no setter runs and nothing is written back to the manager during load.
            dict.TryGetInt(BossIdNumKey, out _BossIdNum);
            dict.TryGetInt(ReturnWaveKey, out _ReturnWave);
            dict.TryGetInt(MonGroupMaxKey, out _MonGroupMax);
            dict.TryGetInt(MonLvFreeSetKey, out _MonLvFreeSet);
            dict.TryGetInt(WorkerTimeKey, out _WorkerTime);
            dict.TryGetInt(WorkerGetCntKey, out _WorkerGetCnt);
            dict.TryGetInt(StorageCntKey, out _StorageCnt);
            dict.TryGetInt(ShopActiveKey, out _ShopActive);
            dict.TryGetInt(TalResetStoneKey, out _TalResetStone);
            dict.TryGetFloat(WaveSpawnDelayKey, out _WaveSpawnDelay);
            dict.TryGetFloat(WpRateTimeKey, out _WpRateTime);
            dict.TryGetFloat(UnitEnhanceValKey, out _UnitEnhanceVal);
            dict.TryGetFloat(MinionEnhanceValKey, out _MinionEnhanceVal);
            dict.TryGetFloat(GateEnhanceValKey, out _GateEnhanceVal);
            dict.TryGetFloat(MonLvRateKey, out _MonLvRate);
            dict.TryGetString(LangCodeKey, out _LangCode);
            dict.TryGetIntList(TalExpRangeKey, out TalExpRange);
            // Overlays the dictionary values with what the manager stores for dataKey, as
            // described above.
            LoadFromSavedData(dataKey);
        }
        
        /// <summary>
        /// Rereads every field from GDEDataManager for dataKey. It passes the current field value
        /// as the third argument of each Get call, so whatever is already in a field is what the
        /// manager receives for that field. It also sets _key, so later setters and resets target
        /// dataKey.
        /// </summary>
        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _BossIdNum = GDEDataManager.GetInt(_key, BossIdNumKey, _BossIdNum);
            _ReturnWave = GDEDataManager.GetInt(_key, ReturnWaveKey, _ReturnWave);
            _MonGroupMax = GDEDataManager.GetInt(_key, MonGroupMaxKey, _MonGroupMax);
            _MonLvFreeSet = GDEDataManager.GetInt(_key, MonLvFreeSetKey, _MonLvFreeSet);
            _WorkerTime = GDEDataManager.GetInt(_key, WorkerTimeKey, _WorkerTime);
            _WorkerGetCnt = GDEDataManager.GetInt(_key, WorkerGetCntKey, _WorkerGetCnt);
            _StorageCnt = GDEDataManager.GetInt(_key, StorageCntKey, _StorageCnt);
            _ShopActive = GDEDataManager.GetInt(_key, ShopActiveKey, _ShopActive);
            _TalResetStone = GDEDataManager.GetInt(_key, TalResetStoneKey, _TalResetStone);
            _WaveSpawnDelay = GDEDataManager.GetFloat(_key, WaveSpawnDelayKey, _WaveSpawnDelay);
            _WpRateTime = GDEDataManager.GetFloat(_key, WpRateTimeKey, _WpRateTime);
            _UnitEnhanceVal = GDEDataManager.GetFloat(_key, UnitEnhanceValKey, _UnitEnhanceVal);
            _MinionEnhanceVal = GDEDataManager.GetFloat(_key, MinionEnhanceValKey, _MinionEnhanceVal);
            _GateEnhanceVal = GDEDataManager.GetFloat(_key, GateEnhanceValKey, _GateEnhanceVal);
            _MonLvRate = GDEDataManager.GetFloat(_key, MonLvRateKey, _MonLvRate);
            _LangCode = GDEDataManager.GetString(_key, LangCodeKey, _LangCode);
            TalExpRange = GDEDataManager.GetIntList(_key, TalExpRangeKey, TalExpRange);
        }
        
        /// <summary>
        /// Makes an independent record under a new random key, so it never shares stored entries
        /// with the source. The object initializer runs the property setters after the constructor,
        /// so each scalar that differs from the new object's field defaults (0, 0f, null) is
        /// written to the manager under the new key. Scalars equal to those defaults are not
        /// written, because the setter sees no change.
        /// </summary>
        public GDEExtraValueData ShallowClone()
        {
            // A fresh GUID string gives the clone its own key, which the constructor registers
            // before any property is assigned.
            GDEExtraValueData clone = new GDEExtraValueData( System.Guid.NewGuid().ToString() )
            {
                BossIdNum = this.BossIdNum,
                ReturnWave = this.ReturnWave,
                MonGroupMax = this.MonGroupMax,
                MonLvFreeSet = this.MonLvFreeSet,
                WorkerTime = this.WorkerTime,
                WorkerGetCnt = this.WorkerGetCnt,
                StorageCnt = this.StorageCnt,
                ShopActive = this.ShopActive,
                TalResetStone = this.TalResetStone,
                WaveSpawnDelay = this.WaveSpawnDelay,
                WpRateTime = this.WpRateTime,
                UnitEnhanceVal = this.UnitEnhanceVal,
                MinionEnhanceVal = this.MinionEnhanceVal,
                GateEnhanceVal = this.GateEnhanceVal,
                MonLvRate = this.MonLvRate,
                LangCode = this.LangCode,
                TalExpRange = new List<int>(this.TalExpRange),
            };
            // The initializer set TalExpRange as a field, which writes nothing. This call stores
            // the copied list under the clone's key.
            clone.Set_TalExpRange();
            return clone;
        }
        
        /// <summary>
        /// Returns exactly what ShallowClone returns. That already copies the list into a new
        /// List&lt;int&gt;, and every other field is a number or a string, so the clone shares no
        /// mutable state with the source.
        /// </summary>
        public GDEExtraValueData DeepClone()
        {
            GDEExtraValueData clone = ShallowClone();
            return clone;
        }

        /// <summary>
        /// Every Reset_ method follows this order: restore the stored entry to its default in the
        /// manager, fetch the record's dictionary for _key, then read the field from it. The field
        /// is assigned directly, so no setter runs and the reset value is not written a second
        /// time.
        /// </summary>
        public void Reset_BossIdNum()
        {
            GDEDataManager.ResetToDefault( _key, BossIdNumKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(BossIdNumKey, out _BossIdNum);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for ReturnWave.
        /// </summary>
        public void Reset_ReturnWave()
        {
            GDEDataManager.ResetToDefault( _key, ReturnWaveKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(ReturnWaveKey, out _ReturnWave);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for MonGroupMax.
        /// </summary>
        public void Reset_MonGroupMax()
        {
            GDEDataManager.ResetToDefault( _key, MonGroupMaxKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(MonGroupMaxKey, out _MonGroupMax);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for MonLvFreeSet.
        /// </summary>
        public void Reset_MonLvFreeSet()
        {
            GDEDataManager.ResetToDefault( _key, MonLvFreeSetKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(MonLvFreeSetKey, out _MonLvFreeSet);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for WorkerTime.
        /// </summary>
        public void Reset_WorkerTime()
        {
            GDEDataManager.ResetToDefault( _key, WorkerTimeKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(WorkerTimeKey, out _WorkerTime);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for WorkerGetCnt.
        /// </summary>
        public void Reset_WorkerGetCnt()
        {
            GDEDataManager.ResetToDefault( _key, WorkerGetCntKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(WorkerGetCntKey, out _WorkerGetCnt);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for StorageCnt.
        /// </summary>
        public void Reset_StorageCnt()
        {
            GDEDataManager.ResetToDefault( _key, StorageCntKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(StorageCntKey, out _StorageCnt);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for ShopActive.
        /// </summary>
        public void Reset_ShopActive()
        {
            GDEDataManager.ResetToDefault( _key, ShopActiveKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(ShopActiveKey, out _ShopActive);
        }
        
        /// <summary>
        /// Same reset-then-reread sequence for TalResetStone.
        /// </summary>
        public void Reset_TalResetStone()
        {
            GDEDataManager.ResetToDefault( _key, TalResetStoneKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(TalResetStoneKey, out _TalResetStone);
        }
        
        /// <summary>
        /// Float fields use TryGetFloat in the reread step; otherwise identical to the int resets.
        /// </summary>
        public void Reset_WaveSpawnDelay()
        {
            GDEDataManager.ResetToDefault( _key, WaveSpawnDelayKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(WaveSpawnDelayKey, out _WaveSpawnDelay);
        }
        
        /// <summary>
        /// Same float reset-then-reread sequence for WpRateTime.
        /// </summary>
        public void Reset_WpRateTime()
        {
            GDEDataManager.ResetToDefault( _key, WpRateTimeKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(WpRateTimeKey, out _WpRateTime);
        }
        
        /// <summary>
        /// Same float reset-then-reread sequence for UnitEnhanceVal.
        /// </summary>
        public void Reset_UnitEnhanceVal()
        {
            GDEDataManager.ResetToDefault( _key, UnitEnhanceValKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(UnitEnhanceValKey, out _UnitEnhanceVal);
        }
        
        /// <summary>
        /// Same float reset-then-reread sequence for MinionEnhanceVal.
        /// </summary>
        public void Reset_MinionEnhanceVal()
        {
            GDEDataManager.ResetToDefault( _key, MinionEnhanceValKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(MinionEnhanceValKey, out _MinionEnhanceVal);
        }
        
        /// <summary>
        /// Same float reset-then-reread sequence for GateEnhanceVal.
        /// </summary>
        public void Reset_GateEnhanceVal()
        {
            GDEDataManager.ResetToDefault( _key, GateEnhanceValKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(GateEnhanceValKey, out _GateEnhanceVal);
        }
        
        /// <summary>
        /// Same float reset-then-reread sequence for MonLvRate.
        /// </summary>
        public void Reset_MonLvRate()
        {
            GDEDataManager.ResetToDefault( _key, MonLvRateKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetFloat(MonLvRateKey, out _MonLvRate);
        }
        
        /// <summary>
        /// The string field uses TryGetString in the reread step.
        /// </summary>
        public void Reset_LangCode()
        {
            GDEDataManager.ResetToDefault( _key, LangCodeKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetString(LangCodeKey, out _LangCode);
        }
        
        /// <summary>
        /// Replaces the TalExpRange reference with the list read from the dictionary. Any caller
        /// still holding the old list keeps the pre-reset contents.
        /// </summary>
        public void Reset_TalExpRange()
        {
            GDEDataManager.ResetToDefault( _key, TalExpRangeKey );
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetIntList(TalExpRangeKey, out TalExpRange);
        }
        
        /// <summary>
        /// Resets all seventeen stored entries, then reloads everything in one pass instead of
        /// rereading each field. Each ResetToDefault call names a single key, so the calls can run
        /// in any order.
        /// </summary>
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault( _key, WaveSpawnDelayKey );
            GDEDataManager.ResetToDefault( _key, BossIdNumKey );
            GDEDataManager.ResetToDefault( _key, WpRateTimeKey );
            GDEDataManager.ResetToDefault( _key, LangCodeKey );
            GDEDataManager.ResetToDefault( _key, UnitEnhanceValKey );
            GDEDataManager.ResetToDefault( _key, MinionEnhanceValKey );
            GDEDataManager.ResetToDefault( _key, GateEnhanceValKey );
            GDEDataManager.ResetToDefault( _key, MonLvRateKey );
            GDEDataManager.ResetToDefault( _key, ReturnWaveKey );
            GDEDataManager.ResetToDefault( _key, MonGroupMaxKey );
            GDEDataManager.ResetToDefault( _key, MonLvFreeSetKey );
            GDEDataManager.ResetToDefault( _key, WorkerTimeKey );
            GDEDataManager.ResetToDefault( _key, WorkerGetCntKey );
            GDEDataManager.ResetToDefault( _key, StorageCntKey );
            GDEDataManager.ResetToDefault( _key, ShopActiveKey );
            GDEDataManager.ResetToDefault( _key, TalExpRangeKey );
            GDEDataManager.ResetToDefault( _key, TalResetStoneKey );
            // Reloading through LoadFromDict fills the fields from the fetched dictionary and then
            // runs LoadFromSavedData, which applies the manager's now-reset values. If the fetched
            // dictionary is null, only the LoadFromSavedData step runs.
            Dictionary<string,object> dict;
            GDEDataManager.Get(_key, out dict);
            LoadFromDict( _key, dict );
        }
    }
}
