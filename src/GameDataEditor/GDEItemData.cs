/*
 * Holds one item record, an int Index and three strings (Type, NameKor, NameEng), and registers it
 * with GDEDataManager when constructed. LoadFromDict reads the four values from a dictionary, and
 * then LoadFromSavedData reads them through GDEDataManager with the current field passed along.
 * The results are assigned to the backing fields without going through the setters. Each property
 * setter writes to the manager only when the value changes.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEItemData : IGDEData
    {
        static string IndexKey = "Index";
        static string TypeKey = "Type";
        static string NameKorKey = "NameKor";
        static string NameEngKey = "NameEng";

        int _Index;
        string _Type;
        string _NameKor;
        string _NameEng;

        public GDEItemData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public string Type
        {
            get { return _Type; }
            // Type is compared and stored like any other string, so an empty string and null are
            // different values, and switching between them is written.
            set { if(_Type != value) { _Type = value; GDEDataManager.SetString(_key, TypeKey, _Type); } }
        }

        public string NameKor
        {
            get { return _NameKor; }
            set { if(_NameKor != value) { _NameKor = value; GDEDataManager.SetString(_key, NameKorKey, _NameKor); } }
        }

        public string NameEng
        {
            get { return _NameEng; }
            set { if(_NameEng != value) { _NameEng = value; GDEDataManager.SetString(_key, NameEngKey, _NameEng); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetString(TypeKey, out _Type);
            dict.TryGetString(NameKorKey, out _NameKor);
            dict.TryGetString(NameEngKey, out _NameEng);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            // _key is reassigned so that setters called after a load write under dataKey.
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _Type = GDEDataManager.GetString(_key, TypeKey, _Type);
            _NameKor = GDEDataManager.GetString(_key, NameKorKey, _NameKor);
            _NameEng = GDEDataManager.GetString(_key, NameEngKey, _NameEng);
        }
    }
}
