// Stand-in for JsonFx's JsonReader: hands on to System.Text.Json, giving objects as Dictionary<string, object>.
using System.Linq;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public static object Deserialize(string value)
		{
			using (JsonDocument doc = JsonDocument.Parse(value)) return ToObject(doc.RootElement);
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToArray();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt32(out int i) ? i : e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
