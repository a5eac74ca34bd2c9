/*
 * Holds a record of two strings, GameVer and BuildType, and registers it with GDEDataManager at
 * construction. LoadFromDict takes both values from a dictionary, or skips that step when the
 * dictionary is null, and then LoadFromSavedData reads them through GDEDataManager. The setters
 * write to the manager only when the new string differs.
 */
using System.Collections.Generic;

namespace GameDataEditor
{
    public class GDEGameVersionData : IGDEData
    {
        static string GameVerKey = "GameVer";
        static string BuildTypeKey = "BuildType";

        string _GameVer;
        string _BuildType;

        public GDEGameVersionData(string key) : base(key)
        {
            GDEDataManager.RegisterItem(this.SchemaName(), key);
        }

        public string GameVer
        {
            get { return _GameVer; }
            // String != compares contents, so assigning an equal string built elsewhere causes no
            // SetString call.
            set { if(_GameVer != value) { _GameVer = value; GDEDataManager.SetString(_key, GameVerKey, _GameVer); } }
        }

        public string BuildType
        {
            get { return _BuildType; }
            set { if(_BuildType != value) { _BuildType = value; GDEDataManager.SetString(_key, BuildTypeKey, _BuildType); } }
        }

        override public void LoadFromDict(string dataKey, Dictionary<string,object> dict)
        {
            _key = dataKey;
            if(dict == null) {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetString(GameVerKey, out _GameVer);
            dict.TryGetString(BuildTypeKey, out _BuildType);
            LoadFromSavedData(dataKey);
        }

        override public void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _GameVer = GDEDataManager.GetString(_key, GameVerKey, _GameVer);
            _BuildType = GDEDataManager.GetString(_key, BuildTypeKey, _BuildType);
        }
    }
}
