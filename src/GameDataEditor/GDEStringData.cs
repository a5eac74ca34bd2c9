/*
 * Holds a text record with the string fields id, Kor and Eng, each stored in GDEDataManager under
 * this item's key. LoadFromDict copies the dictionary values, unless the dictionary is null, then
 * LoadFromSavedData reassigns all three fields from GDEDataManager. Setters write back changed
 * strings only.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEStringData : IGDEData
    {
        static string idKey = "id";
        static string KorKey = "Kor";
        static string EngKey = "Eng";

        string _id;
        string _Kor;
        string _Eng;

        public GDEStringData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string id
        {
            get { return _id; }
            // String != compares by value, so reassigning identical text makes no SetString call.
            set { if(_id != value) { _id = value; GDEDataManager.SetString(_key, idKey, _id); } }
        }

        public string Kor
        {
            get { return _Kor; }
            set { if(_Kor != value) { _Kor = value; GDEDataManager.SetString(_key, KorKey, _Kor); } }
        }

        public string Eng
        {
            get { return _Eng; }
            set { if(_Eng != value) { _Eng = value; GDEDataManager.SetString(_key, EngKey, _Eng); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(idKey, out _id);
            dict.TryGetString(KorKey, out _Kor);
            dict.TryGetString(EngKey, out _Eng);
            // Because this runs last, the GDEDataManager values replace the dictionary values
            // field by field.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _id = GDEDataManager.GetString(_key, idKey, _id);
            _Kor = GDEDataManager.GetString(_key, KorKey, _Kor);
            _Eng = GDEDataManager.GetString(_key, EngKey, _Eng);
        }
    }
}
