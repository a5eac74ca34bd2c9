/*
 * Holds a talent experience row of two ints, Level and NeedExp, mirrored in GDEDataManager under
 * this item's key. LoadFromDict reads them from a dictionary if one is given, then
 * LoadFromSavedData reassigns both from GDEDataManager. Setters call SetInt only on change.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDETalentsExpData : IGDEData
    {
        static string LevelKey = "Level";
        static string NeedExpKey = "NeedExp";

        int _Level;
        int _NeedExp;

        public GDETalentsExpData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Level
        {
            get { return _Level; }
            set { if(_Level != value) { _Level = value; GDEDataManager.SetInt(_key, LevelKey, _Level); } }
        }

        public int NeedExp
        {
            get { return _NeedExp; }
            set { if(_NeedExp != value) { _NeedExp = value; GDEDataManager.SetInt(_key, NeedExpKey, _NeedExp); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            // Out parameters are always assigned, so a missing Level or NeedExp entry still
            // overwrites the field here.
            dict.TryGetInt(LevelKey, out _Level);
            dict.TryGetInt(NeedExpKey, out _NeedExp);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Level = GDEDataManager.GetInt(_key, LevelKey, _Level);
            _NeedExp = GDEDataManager.GetInt(_key, NeedExpKey, _NeedExp);
        }
    }
}
