/*
 * Holds one shop entry: an index, several strings, a price, a sale price and an int list BasicVal.
 * LoadFromDict fills the fields from a dictionary, or goes straight to saved data when the
 * dictionary is null. It always finishes with LoadFromSavedData, which replaces each field with
 * GDEDataManager's value for the item key and field key. Setters send only changed values back
 * through SetInt, SetString or SetFloat.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEShopData : IGDEData
    {
        static string IndexKey = "Index";
        static string NameKey = "Name";
        static string TapKindKey = "TapKind";
        static string TypeKey = "Type";
        static string PriceKey = "Price";
        static string SalePriceKey = "SalePrice";
        static string IconNameKey = "IconName";
        static string BasicValKey = "BasicVal";

        int _Index;
        string _Name;
        string _TapKind;
        string _Type;
        float _Price;
        float _SalePrice;
        string _IconName;
        /// <summary>
        /// BasicVal has no setter, so only LoadFromDict and LoadFromSavedData assign it, and edits
        /// to the list are not written back.
        /// </summary>
        public List<int> BasicVal;

        public GDEShopData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public int Index
        {
            get { return _Index; }
            set { if(_Index != value) { _Index = value; GDEDataManager.SetInt(_key, IndexKey, _Index); } }
        }

        public string Name
        {
            get { return _Name; }
            // String != compares contents, so an equal string held in a different instance causes
            // no write. Setting null over a non-null value does write.
            set { if(_Name != value) { _Name = value; GDEDataManager.SetString(_key, NameKey, _Name); } }
        }

        public string TapKind
        {
            get { return _TapKind; }
            set { if(_TapKind != value) { _TapKind = value; GDEDataManager.SetString(_key, TapKindKey, _TapKind); } }
        }

        public string Type
        {
            get { return _Type; }
            set { if(_Type != value) { _Type = value; GDEDataManager.SetString(_key, TypeKey, _Type); } }
        }

        public float Price
        {
            get { return _Price; }
            set { if(_Price != value) { _Price = value; GDEDataManager.SetFloat(_key, PriceKey, _Price); } }
        }

        public float SalePrice
        {
            get { return _SalePrice; }
            set { if(_SalePrice != value) { _SalePrice = value; GDEDataManager.SetFloat(_key, SalePriceKey, _SalePrice); } }
        }

        public string IconName
        {
            get { return _IconName; }
            set { if(_IconName != value) { _IconName = value; GDEDataManager.SetString(_key, IconNameKey, _IconName); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IndexKey, out _Index);
            dict.TryGetString(NameKey, out _Name);
            dict.TryGetString(TapKindKey, out _TapKind);
            dict.TryGetString(TypeKey, out _Type);
            dict.TryGetFloat(PriceKey, out _Price);
            dict.TryGetFloat(SalePriceKey, out _SalePrice);
            dict.TryGetString(IconNameKey, out _IconName);
            // The list is taken from the dictionary first, then replaced in LoadFromSavedData by
            // GetIntList, which is handed this list.
            dict.TryGetIntList(BasicValKey, out BasicVal);
            // Calling this last means the GDEDataManager getters see the dictionary values as
            // their third argument.
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Index = GDEDataManager.GetInt(_key, IndexKey, _Index);
            _Name = GDEDataManager.GetString(_key, NameKey, _Name);
            _TapKind = GDEDataManager.GetString(_key, TapKindKey, _TapKind);
            _Type = GDEDataManager.GetString(_key, TypeKey, _Type);
            _Price = GDEDataManager.GetFloat(_key, PriceKey, _Price);
            _SalePrice = GDEDataManager.GetFloat(_key, SalePriceKey, _SalePrice);
            _IconName = GDEDataManager.GetString(_key, IconNameKey, _IconName);
            // The list field is reassigned wholesale, not merged with the list read from the
            // dictionary.
            BasicVal = GDEDataManager.GetIntList(_key, BasicValKey, BasicVal);
        }
    }
}
