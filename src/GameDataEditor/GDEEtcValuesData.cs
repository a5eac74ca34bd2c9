/*
 * Holds one record of thirteen int and three float settings, each cached in a private field and
 * mirrored into GDEDataManager under this record's _key plus a per-field key string. Property
 * setters write through to the manager only when the value changes. The load, reset and clone-free
 * paths assign the backing fields directly, so they refresh memory without writing back.
 * LoadFromDict fills fields from a dictionary and then has LoadFromSavedData read each one from
 * the manager, passing the dictionary value as the fallback argument. SaveToDict, the reset
 * methods and later setter calls all work against whatever _key the constructor or the most recent
 * load left.
 */
using System;
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEEtcValuesData : IGDEData
    {
        /// <summary>
        /// These strings name each value both in GDEDataManager and in the dictionaries built by
        /// SaveToDict and read by LoadFromDict. Changing one means anything already stored under
        /// the old name is no longer read into that field.
        /// </summary>
        private static string StorageNeedGoldKey = "StorageNeedGold";
        private static string StorageNeedResKey = "StorageNeedRes";
        private static string IdentityPriceKey = "IdentityPrice";
        private static string KeyBasicCntKey = "KeyBasicCnt";
        private static string KeyNeedStoneKey = "KeyNeedStone";
        private static string KeyUpMaxCntKey = "KeyUpMaxCnt";
        private static string KeyMaxCntKey = "KeyMaxCnt";
        private static string KeyCoolTimeKey = "KeyCoolTime";
        private static string KeyAdsMaxCntKey = "KeyAdsMaxCnt";
        private static string KeyAdsPlusCntKey = "KeyAdsPlusCnt";
        private static string BoxStorageCntKey = "BoxStorageCnt";
        private static string BoxUpCntKey = "BoxUpCnt";
        private static string StorageMaxCntKey = "StorageMaxCnt";
        private static string UpgradeVal1Key = "UpgradeVal1";
        private static string UpgradeVal2Key = "UpgradeVal2";
        private static string DropValueKey = "DropValue";

        /// <summary>
        /// Backing fields start at 0 or 0f because the constructor does not load them. A new
        /// instance therefore reads as all zero until LoadFromDict or LoadFromSavedData runs.
        /// </summary>
        private int _StorageNeedGold;
        private int _StorageNeedRes;
        private int _IdentityPrice;
        private int _KeyBasicCnt;
        private int _KeyNeedStone;
        private int _KeyUpMaxCnt;
        private int _KeyMaxCnt;
        private int _KeyCoolTime;
        private int _KeyAdsMaxCnt;
        private int _KeyAdsPlusCnt;
        private int _BoxStorageCnt;
        private int _BoxUpCnt;
        private int _StorageMaxCnt;
        /// <summary>
        /// The three float fields are paired with SetFloat, GetFloat and TryGetFloat everywhere
        /// below, while the thirteen int fields use the Int helpers.
        /// </summary>
        private float _UpgradeVal1;
        private float _UpgradeVal2;
        private float _DropValue;
        /// <summary>
        /// The key is handed to the base constructor and registered with GDEDataManager under this
        /// type's schema name. No values are loaded here.
        /// </summary>
        public GDEEtcValuesData(string key) : 
                base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }
        
        /// <summary>
        /// The getter returns only the cached field and never consults the manager. The setter
        /// compares against that field and calls SetInt only on a change. For example, assigning
        /// 100 when the field already holds 100 makes no call, while assigning 120 stores 120 and
        /// passes it to the manager under _key and StorageNeedGoldKey.
        /// </summary>
        public int StorageNeedGold
        {
            get
            {
                return _StorageNeedGold;
            }
            set
            {
                if (_StorageNeedGold != value)
                {
                    _StorageNeedGold = value;
                    GDEDataManager.SetInt(_key, StorageNeedGoldKey, _StorageNeedGold);
                }
            }
        }
        
        /// <summary>
        /// Same write-through-on-change pattern as StorageNeedGold, keyed by StorageNeedResKey.
        /// </summary>
        public int StorageNeedRes
        {
            get
            {
                return _StorageNeedRes;
            }
            set
            {
                if (_StorageNeedRes != value)
                {
                    _StorageNeedRes = value;
                    GDEDataManager.SetInt(_key, StorageNeedResKey, _StorageNeedRes);
                }
            }
        }
        
        public int IdentityPrice
        {
            get
            {
                return _IdentityPrice;
            }
            set
            {
                if (_IdentityPrice != value)
                {
                    _IdentityPrice = value;
                    GDEDataManager.SetInt(_key, IdentityPriceKey, _IdentityPrice);
                }
            }
        }
        
        /// <summary>
        /// Like every int property here, assigning the current value is a no-op, so repeated
        /// identical assignments cost nothing and store nothing.
        /// </summary>
        public int KeyBasicCnt
        {
            get
            {
                return _KeyBasicCnt;
            }
            set
            {
                if (_KeyBasicCnt != value)
                {
                    _KeyBasicCnt = value;
                    GDEDataManager.SetInt(_key, KeyBasicCntKey, _KeyBasicCnt);
                }
            }
        }
        
        public int KeyNeedStone
        {
            get
            {
                return _KeyNeedStone;
            }
            set
            {
                if (_KeyNeedStone != value)
                {
                    _KeyNeedStone = value;
                    GDEDataManager.SetInt(_key, KeyNeedStoneKey, _KeyNeedStone);
                }
            }
        }
        
        public int KeyUpMaxCnt
        {
            get
            {
                return _KeyUpMaxCnt;
            }
            set
            {
                if (_KeyUpMaxCnt != value)
                {
                    _KeyUpMaxCnt = value;
                    GDEDataManager.SetInt(_key, KeyUpMaxCntKey, _KeyUpMaxCnt);
                }
            }
        }
        
        public int KeyMaxCnt
        {
            get
            {
                return _KeyMaxCnt;
            }
            set
            {
                if (_KeyMaxCnt != value)
                {
                    _KeyMaxCnt = value;
                    GDEDataManager.SetInt(_key, KeyMaxCntKey, _KeyMaxCnt);
                }
            }
        }
        
        public int KeyCoolTime
        {
            get
            {
                return _KeyCoolTime;
            }
            set
            {
                if (_KeyCoolTime != value)
                {
                    _KeyCoolTime = value;
                    GDEDataManager.SetInt(_key, KeyCoolTimeKey, _KeyCoolTime);
                }
            }
        }
        
        /// <summary>
        /// The guard compares with the in-memory field, not the stored value. If the manager was
        /// changed behind this object, assigning the old cached value is skipped even though
        /// storage differs.
        /// </summary>
        public int KeyAdsMaxCnt
        {
            get
            {
                return _KeyAdsMaxCnt;
            }
            set
            {
                if (_KeyAdsMaxCnt != value)
                {
                    _KeyAdsMaxCnt = value;
                    GDEDataManager.SetInt(_key, KeyAdsMaxCntKey, _KeyAdsMaxCnt);
                }
            }
        }
        
        public int KeyAdsPlusCnt
        {
            get
            {
                return _KeyAdsPlusCnt;
            }
            set
            {
                if (_KeyAdsPlusCnt != value)
                {
                    _KeyAdsPlusCnt = value;
                    GDEDataManager.SetInt(_key, KeyAdsPlusCntKey, _KeyAdsPlusCnt);
                }
            }
        }
        
        public int BoxStorageCnt
        {
            get
            {
                return _BoxStorageCnt;
            }
            set
            {
                if (_BoxStorageCnt != value)
                {
                    _BoxStorageCnt = value;
                    GDEDataManager.SetInt(_key, BoxStorageCntKey, _BoxStorageCnt);
                }
            }
        }
        
        public int BoxUpCnt
        {
            get
            {
                return _BoxUpCnt;
            }
            set
            {
                if (_BoxUpCnt != value)
                {
                    _BoxUpCnt = value;
                    GDEDataManager.SetInt(_key, BoxUpCntKey, _BoxUpCnt);
                }
            }
        }
        
        /// <summary>
        /// Last of the int properties; the float properties below follow the same shape but call
        /// SetFloat.
        /// </summary>
        public int StorageMaxCnt
        {
            get
            {
                return _StorageMaxCnt;
            }
            set
            {
                if (_StorageMaxCnt != value)
                {
                    _StorageMaxCnt = value;
                    GDEDataManager.SetInt(_key, StorageMaxCntKey, _StorageMaxCnt);
                }
            }
        }
        
        /// <summary>
        /// Writes through SetFloat rather than SetInt, and every load and reset path reads it back
        /// with the float helpers to match.
        /// </summary>
        public float UpgradeVal1
        {
            get
            {
                return _UpgradeVal1;
            }
            set
            {
                // Float inequality here is exact, with no tolerance. A value differing from the
                // field only in its last bit still counts as a change and is sent to SetFloat.
                if (_UpgradeVal1 != value)
                {
                    _UpgradeVal1 = value;
                    GDEDataManager.SetFloat(_key, UpgradeVal1Key, _UpgradeVal1);
                }
            }
        }
        
        public float UpgradeVal2
        {
            get
            {
                return _UpgradeVal2;
            }
            set
            {
                if (_UpgradeVal2 != value)
                {
                    _UpgradeVal2 = value;
                    GDEDataManager.SetFloat(_key, UpgradeVal2Key, _UpgradeVal2);
                }
            }
        }
        
        /// <summary>
        /// Last property. All sixteen properties share the rule that only a setter writes to
        /// GDEDataManager.
        /// </summary>
        public float DropValue
        {
            get
            {
                return _DropValue;
            }
            set
            {
                if (_DropValue != value)
                {
                    _DropValue = value;
                    GDEDataManager.SetFloat(_key, DropValueKey, _DropValue);
                }
            }
        }

        /// <summary>
        /// Builds a flat dictionary from the current property values; the manager is not queried,
        /// so it reflects whatever the fields hold now. Each ToGDEDict call yields a one-key
        /// dictionary that Merge folds into returnDict, with true as Merge's first argument.
        /// </summary>
        public override Dictionary<string, object> SaveToDict()
        {
            Dictionary<string, object> returnDict = new Dictionary<string, object>();
            // The schema tag is added before the values, so the output records which schema it
            // belongs to alongside the sixteen entries.
            returnDict.Add("_gdeSchema", "EtcValues");
            returnDict.Merge<string, object>(true, this.StorageNeedGold.ToGDEDict(StorageNeedGoldKey));
            returnDict.Merge<string, object>(true, this.StorageNeedRes.ToGDEDict(StorageNeedResKey));
            returnDict.Merge<string, object>(true, this.IdentityPrice.ToGDEDict(IdentityPriceKey));
            returnDict.Merge<string, object>(true, this.KeyBasicCnt.ToGDEDict(KeyBasicCntKey));
            returnDict.Merge<string, object>(true, this.KeyNeedStone.ToGDEDict(KeyNeedStoneKey));
            returnDict.Merge<string, object>(true, this.KeyUpMaxCnt.ToGDEDict(KeyUpMaxCntKey));
            returnDict.Merge<string, object>(true, this.KeyMaxCnt.ToGDEDict(KeyMaxCntKey));
            returnDict.Merge<string, object>(true, this.KeyCoolTime.ToGDEDict(KeyCoolTimeKey));
            returnDict.Merge<string, object>(true, this.KeyAdsMaxCnt.ToGDEDict(KeyAdsMaxCntKey));
            returnDict.Merge<string, object>(true, this.KeyAdsPlusCnt.ToGDEDict(KeyAdsPlusCntKey));
            returnDict.Merge<string, object>(true, this.BoxStorageCnt.ToGDEDict(BoxStorageCntKey));
            returnDict.Merge<string, object>(true, this.BoxUpCnt.ToGDEDict(BoxUpCntKey));
            returnDict.Merge<string, object>(true, this.StorageMaxCnt.ToGDEDict(StorageMaxCntKey));
            returnDict.Merge<string, object>(true, this.UpgradeVal1.ToGDEDict(UpgradeVal1Key));
            returnDict.Merge<string, object>(true, this.UpgradeVal2.ToGDEDict(UpgradeVal2Key));
            returnDict.Merge<string, object>(true, this.DropValue.ToGDEDict(DropValueKey));
            return returnDict;
        }

        /// <summary>
        /// Left empty, and rebuildKeyList is ignored. Every field in this type is an int or float,
        /// so there are no nested items to refresh.
        /// </summary>
        public override void UpdateCustomItems(bool rebuildKeyList)
        {
        }

        public override void LoadFromDict(string dataKey, Dictionary<string, object> dict)
        {
            // _key is assigned first so that both the null-dictionary path and the final
            // LoadFromSavedData call read under the new key.
            _key = dataKey;
            // With a null dictionary the per-field reads are skipped. Values come only from the
            // manager, with the fields' current contents as fallbacks.
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // Each TryGet writes straight into a backing field, bypassing the setters, so loading
            // sends nothing to GDEDataManager.
            dict.TryGetInt<string, object>(StorageNeedGoldKey, out _StorageNeedGold);
            dict.TryGetInt<string, object>(StorageNeedResKey, out _StorageNeedRes);
            dict.TryGetInt<string, object>(IdentityPriceKey, out _IdentityPrice);
            dict.TryGetInt<string, object>(KeyBasicCntKey, out _KeyBasicCnt);
            dict.TryGetInt<string, object>(KeyNeedStoneKey, out _KeyNeedStone);
            dict.TryGetInt<string, object>(KeyUpMaxCntKey, out _KeyUpMaxCnt);
            dict.TryGetInt<string, object>(KeyMaxCntKey, out _KeyMaxCnt);
            dict.TryGetInt<string, object>(KeyCoolTimeKey, out _KeyCoolTime);
            dict.TryGetInt<string, object>(KeyAdsMaxCntKey, out _KeyAdsMaxCnt);
            dict.TryGetInt<string, object>(KeyAdsPlusCntKey, out _KeyAdsPlusCnt);
            dict.TryGetInt<string, object>(BoxStorageCntKey, out _BoxStorageCnt);
            dict.TryGetInt<string, object>(BoxUpCntKey, out _BoxUpCnt);
            dict.TryGetInt<string, object>(StorageMaxCntKey, out _StorageMaxCnt);
            dict.TryGetFloat<string, object>(UpgradeVal1Key, out _UpgradeVal1);
            dict.TryGetFloat<string, object>(UpgradeVal2Key, out _UpgradeVal2);
            dict.TryGetFloat<string, object>(DropValueKey, out _DropValue);
            // This must run after the dictionary reads: the values just taken from dict become the
            // fallback arguments for GetInt and GetFloat. If dict gives StorageNeedGold 100,
            // GetInt receives 100 as its third argument, and the field ends at whatever GetInt
            // returns for _key and StorageNeedGoldKey.
            LoadFromSavedData(dataKey);
        }

        /// <summary>
        /// Reloads all sixteen fields from GDEDataManager for dataKey, passing each field's current
        /// value as the third argument. On a freshly constructed instance that argument is 0 or 0f.
        /// </summary>
        public override void LoadFromSavedData(string dataKey)
        {
            // Reassigns _key as well, so calling this with another key also rebinds later setters
            // and resets to that key.
            _key = dataKey;
            _StorageNeedGold = GDEDataManager.GetInt(_key, StorageNeedGoldKey, _StorageNeedGold);
            _StorageNeedRes = GDEDataManager.GetInt(_key, StorageNeedResKey, _StorageNeedRes);
            _IdentityPrice = GDEDataManager.GetInt(_key, IdentityPriceKey, _IdentityPrice);
            _KeyBasicCnt = GDEDataManager.GetInt(_key, KeyBasicCntKey, _KeyBasicCnt);
            _KeyNeedStone = GDEDataManager.GetInt(_key, KeyNeedStoneKey, _KeyNeedStone);
            _KeyUpMaxCnt = GDEDataManager.GetInt(_key, KeyUpMaxCntKey, _KeyUpMaxCnt);
            _KeyMaxCnt = GDEDataManager.GetInt(_key, KeyMaxCntKey, _KeyMaxCnt);
            _KeyCoolTime = GDEDataManager.GetInt(_key, KeyCoolTimeKey, _KeyCoolTime);
            _KeyAdsMaxCnt = GDEDataManager.GetInt(_key, KeyAdsMaxCntKey, _KeyAdsMaxCnt);
            _KeyAdsPlusCnt = GDEDataManager.GetInt(_key, KeyAdsPlusCntKey, _KeyAdsPlusCnt);
            _BoxStorageCnt = GDEDataManager.GetInt(_key, BoxStorageCntKey, _BoxStorageCnt);
            _BoxUpCnt = GDEDataManager.GetInt(_key, BoxUpCntKey, _BoxUpCnt);
            _StorageMaxCnt = GDEDataManager.GetInt(_key, StorageMaxCntKey, _StorageMaxCnt);
            _UpgradeVal1 = GDEDataManager.GetFloat(_key, UpgradeVal1Key, _UpgradeVal1);
            _UpgradeVal2 = GDEDataManager.GetFloat(_key, UpgradeVal2Key, _UpgradeVal2);
            _DropValue = GDEDataManager.GetFloat(_key, DropValueKey, _DropValue);
        }

        /// <summary>
        /// Creates a copy under a fresh key that the constructor registers, then copies each value
        /// through the clone's setters. The clone's fields start at zero, so only differing values
        /// reach the manager. A StorageNeedGold of 0 makes no SetInt call, while 500 calls SetInt
        /// with the new key, StorageNeedGoldKey and 500.
        /// </summary>
        public GDEEtcValuesData ShallowClone()
        {
            // Each call generates its own GUID string as the key, so the clone is stored
            // separately from the original's _key.
            GDEEtcValuesData clone = new GDEEtcValuesData(System.Guid.NewGuid().ToString());
            clone.StorageNeedGold = this.StorageNeedGold;
            clone.StorageNeedRes = this.StorageNeedRes;
            clone.IdentityPrice = this.IdentityPrice;
            clone.KeyBasicCnt = this.KeyBasicCnt;
            clone.KeyNeedStone = this.KeyNeedStone;
            clone.KeyUpMaxCnt = this.KeyUpMaxCnt;
            clone.KeyMaxCnt = this.KeyMaxCnt;
            clone.KeyCoolTime = this.KeyCoolTime;
            clone.KeyAdsMaxCnt = this.KeyAdsMaxCnt;
            clone.KeyAdsPlusCnt = this.KeyAdsPlusCnt;
            clone.BoxStorageCnt = this.BoxStorageCnt;
            clone.BoxUpCnt = this.BoxUpCnt;
            clone.StorageMaxCnt = this.StorageMaxCnt;
            clone.UpgradeVal1 = this.UpgradeVal1;
            clone.UpgradeVal2 = this.UpgradeVal2;
            clone.DropValue = this.DropValue;
            return clone;
        }

        /// <summary>
        /// Every field is an int or float, so the shallow copy already holds independent values and
        /// is returned unchanged.
        /// </summary>
        public GDEEtcValuesData DeepClone()
        {
            GDEEtcValuesData deepClone = this.ShallowClone();
            return deepClone;
        }

        /// <summary>
        /// Asks GDEDataManager to restore this one key's default, then fetches the record for _key
        /// and reads only this value back into the field. The field is assigned directly rather
        /// than through the setter, so no SetInt follows the reset.
        /// </summary>
        public void Reset_StorageNeedGold()
        {
            GDEDataManager.ResetToDefault(_key, StorageNeedGoldKey);
            Dictionary<string, object> tmpDict;
            // tmpDict is fetched after ResetToDefault, so it reflects the record as the manager
            // holds it once the reset is applied.
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(StorageNeedGoldKey, out _StorageNeedGold);
        }

        public void Reset_StorageNeedRes()
        {
            GDEDataManager.ResetToDefault(_key, StorageNeedResKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(StorageNeedResKey, out _StorageNeedRes);
        }

        public void Reset_IdentityPrice()
        {
            GDEDataManager.ResetToDefault(_key, IdentityPriceKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(IdentityPriceKey, out _IdentityPrice);
        }

        public void Reset_KeyBasicCnt()
        {
            GDEDataManager.ResetToDefault(_key, KeyBasicCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyBasicCntKey, out _KeyBasicCnt);
        }

        public void Reset_KeyNeedStone()
        {
            GDEDataManager.ResetToDefault(_key, KeyNeedStoneKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyNeedStoneKey, out _KeyNeedStone);
        }

        public void Reset_KeyUpMaxCnt()
        {
            GDEDataManager.ResetToDefault(_key, KeyUpMaxCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyUpMaxCntKey, out _KeyUpMaxCnt);
        }

        public void Reset_KeyMaxCnt()
        {
            GDEDataManager.ResetToDefault(_key, KeyMaxCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyMaxCntKey, out _KeyMaxCnt);
        }

        public void Reset_KeyCoolTime()
        {
            GDEDataManager.ResetToDefault(_key, KeyCoolTimeKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyCoolTimeKey, out _KeyCoolTime);
        }

        public void Reset_KeyAdsMaxCnt()
        {
            GDEDataManager.ResetToDefault(_key, KeyAdsMaxCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyAdsMaxCntKey, out _KeyAdsMaxCnt);
        }

        public void Reset_KeyAdsPlusCnt()
        {
            GDEDataManager.ResetToDefault(_key, KeyAdsPlusCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(KeyAdsPlusCntKey, out _KeyAdsPlusCnt);
        }

        public void Reset_BoxStorageCnt()
        {
            GDEDataManager.ResetToDefault(_key, BoxStorageCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(BoxStorageCntKey, out _BoxStorageCnt);
        }

        public void Reset_BoxUpCnt()
        {
            GDEDataManager.ResetToDefault(_key, BoxUpCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(BoxUpCntKey, out _BoxUpCnt);
        }

        public void Reset_StorageMaxCnt()
        {
            GDEDataManager.ResetToDefault(_key, StorageMaxCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetInt<string, object>(StorageMaxCntKey, out _StorageMaxCnt);
        }

        /// <summary>
        /// Same reset sequence as the int fields, but read back with TryGetFloat to match the type
        /// SetFloat stores.
        /// </summary>
        public void Reset_UpgradeVal1()
        {
            GDEDataManager.ResetToDefault(_key, UpgradeVal1Key);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetFloat<string, object>(UpgradeVal1Key, out _UpgradeVal1);
        }

        public void Reset_UpgradeVal2()
        {
            GDEDataManager.ResetToDefault(_key, UpgradeVal2Key);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetFloat<string, object>(UpgradeVal2Key, out _UpgradeVal2);
        }

        /// <summary>
        /// As with every single-field reset, the other fields keep their cached values and are not
        /// re-read.
        /// </summary>
        public void Reset_DropValue()
        {
            GDEDataManager.ResetToDefault(_key, DropValueKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            tmpDict.TryGetFloat<string, object>(DropValueKey, out _DropValue);
        }

        /// <summary>
        /// Resets all sixteen keys, the same set the fields cover though in a different order than
        /// declared. It then fetches the record once and reloads through LoadFromDict instead of
        /// sixteen separate reads. The order of the reset calls does not matter, since each touches
        /// only its own key.
        /// </summary>
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault(_key, StorageNeedGoldKey);
            GDEDataManager.ResetToDefault(_key, StorageNeedResKey);
            GDEDataManager.ResetToDefault(_key, IdentityPriceKey);
            GDEDataManager.ResetToDefault(_key, KeyBasicCntKey);
            GDEDataManager.ResetToDefault(_key, KeyNeedStoneKey);
            GDEDataManager.ResetToDefault(_key, KeyUpMaxCntKey);
            GDEDataManager.ResetToDefault(_key, KeyMaxCntKey);
            GDEDataManager.ResetToDefault(_key, KeyCoolTimeKey);
            GDEDataManager.ResetToDefault(_key, KeyAdsMaxCntKey);
            GDEDataManager.ResetToDefault(_key, KeyAdsPlusCntKey);
            GDEDataManager.ResetToDefault(_key, UpgradeVal1Key);
            GDEDataManager.ResetToDefault(_key, UpgradeVal2Key);
            GDEDataManager.ResetToDefault(_key, DropValueKey);
            GDEDataManager.ResetToDefault(_key, BoxStorageCntKey);
            GDEDataManager.ResetToDefault(_key, BoxUpCntKey);
            GDEDataManager.ResetToDefault(_key, StorageMaxCntKey);
            Dictionary<string, object> tmpDict;
            GDEDataManager.Get(_key, out tmpDict);
            // LoadFromDict reads every field from tmpDict and then from saved data, leaving memory
            // in step with the manager without any setter writes. If Get yields a null dictionary,
            // it falls back to LoadFromSavedData alone.
            LoadFromDict(_key, tmpDict);
        }
    }
}
