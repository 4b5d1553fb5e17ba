// Stand-in for MiniJSON (Common.Utils.MiniJSON), outside code that no package serves: it hands on to
// System.Text.Json and gives MiniJSON's shapes: Dictionary<string, object> for objects, List<object> for
// arrays, long for whole numbers, double for the others; null for text that isn't JSON.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Common.Utils.MiniJSON
{
	public static class Json
	{
		public static object Deserialize (string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Serialize (object obj)
		{
			return JsonSerializer.Serialize(obj);
		}

		private static object ToObject (JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
