// Stand-in for GameDataEditor's IGDEData, the base of the generated GDE*Data classes (plugin not available here).
using System.Collections.Generic;

namespace GameDataEditor
{
    public abstract class IGDEData
    {
        protected string _key;

        public IGDEData(string key) { _key = key; }

        // "GDEWaveData" belongs to schema "Wave".
        public string SchemaName()
        {
            string name = GetType().Name;
            return name.Substring(3, name.Length - 7);
        }

        public abstract void LoadFromDict(string dataKey, Dictionary<string, object> dict);
        public virtual void LoadFromSavedData(string dataKey) { }
        public virtual Dictionary<string, object> SaveToDict() { return null; }
        public virtual void UpdateCustomItems(bool rebuildKeyList) { }
    }
}
