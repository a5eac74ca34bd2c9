/*
 * Row type holding an int range from CountFrom to CountTo and a BounsWP amount. The constructor
 * registers the key, setters forward changed values to GDEDataManager, and loading reads the
 * dictionary and then saved data.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEBonusWPData : IGDEData
    {
        /// <summary>
        /// "BounsWP" is the key string as spelled in the data, and the property keeps the same
        /// spelling.
        /// </summary>
        static string CountFromKey = "CountFrom";
        static string CountToKey = "CountTo";
        static string BounsWPKey = "BounsWP";

        int _CountFrom;
        int _CountTo;
        int _BounsWP;

        public GDEBonusWPData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int CountFrom
        {
            get { return _CountFrom; }
            // Only a changed value is forwarded, so assigning the same value again causes no extra
            // write.
            set { if(_CountFrom != value) { _CountFrom = value; GDEDataManager.SetInt(_key, CountFromKey, _CountFrom); } }
        }

        public int CountTo
        {
            get { return _CountTo; }
            set { if(_CountTo != value) { _CountTo = value; GDEDataManager.SetInt(_key, CountToKey, _CountTo); } }
        }

        public int BounsWP
        {
            get { return _BounsWP; }
            set { if(_BounsWP != value) { _BounsWP = value; GDEDataManager.SetInt(_key, BounsWPKey, _BounsWP); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // Without a dictionary, the three ints come from saved data alone, starting from their
            // current values.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(CountFromKey, out _CountFrom);
            dict.TryGetInt(CountToKey, out _CountTo);
            dict.TryGetInt(BounsWPKey, out _BounsWP);
            // Runs last, so saved data is consulted after the dictionary values are in place.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _CountFrom = GDEDataManager.GetInt(_key, CountFromKey, _CountFrom);
            _CountTo = GDEDataManager.GetInt(_key, CountToKey, _CountTo);
            _BounsWP = GDEDataManager.GetInt(_key, BounsWPKey, _BounsWP);
        }
    }
}
