// Stand-in for Unity's iOS DeviceGeneration enum (engine not available here).
namespace UnityEngine.iOS
{
    public enum DeviceGeneration { }
}
