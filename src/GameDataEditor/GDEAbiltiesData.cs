/*
 * Row type for the Abilties schema. The constructor registers the row key, and each setter sends a
 * changed value to GDEDataManager. Loading reads the dictionary values first and then reads each
 * field again from saved data.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEAbiltiesData : IGDEData
    {
        /// <summary>
        /// The setters and both load paths share these key names, so changing one changes where all
        /// three read and write.
        /// </summary>
        static string IndexKey = "Index";
        static string AbiltiesKey = "Abilties";
        static string AbiltiesENGKey = "AbiltiesENG";
        static string DescKey = "Desc";

        int _Index;
        string _Abilties;
        string _AbiltiesENG;
        string _Desc;

        public GDEAbiltiesData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            // Assigning an equal value skips the GDEDataManager write.
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public string Abilties
        {
            get { return _Abilties; }
            set { if(_Abilties != value) { _Abilties = value; GDEDataManager.SetString(_key, AbiltiesKey, _Abilties); } }
        }

        public string AbiltiesENG
        {
            get { return _AbiltiesENG; }
            set { if(_AbiltiesENG != value) { _AbiltiesENG = value; GDEDataManager.SetString(_key, AbiltiesENGKey, _AbiltiesENG); } }
        }

        public string Desc
        {
            get { return _Desc; }
            set { if(_Desc != value) { _Desc = value; GDEDataManager.SetString(_key, DescKey, _Desc); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            // With no dictionary, the fields come only from saved data, with their current values
            // passed in as the third argument.
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetString(AbiltiesKey, out _Abilties);
            dict.TryGetString(AbiltiesENGKey, out _AbiltiesENG);
            dict.TryGetString(DescKey, out _Desc);
            // Runs last, so each field ends up as what GDEDataManager returns when given the
            // dictionary value.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _Abilties = GDEDataManager.GetString(_key, AbiltiesKey, _Abilties);
            _AbiltiesENG = GDEDataManager.GetString(_key, AbiltiesENGKey, _AbiltiesENG);
            _Desc = GDEDataManager.GetString(_key, DescKey, _Desc);
        }
    }
}
