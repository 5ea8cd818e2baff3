/*
 * Replacement for the JsonFx library's JsonReader.Deserialize and JsonWriter.Serialize, handing on
 * to System.Text.Json. As JsonFx does, a JSON object reads as a Hashtable, an array as object[],
 * and a number as int, long or double, whichever first holds it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			using (var document = JsonDocument.Parse(value))
			{
				object result = ToObject(document.RootElement);
				// Typed results here, and values in Serialize, go through System.Text.Json with
				// default options. That reads and writes public properties but not public fields,
				// unlike JsonFx, which handles both.
				return result is T || result == null ? (T)result : JsonSerializer.Deserialize<T>(value);
			}
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Hashtable();
					foreach (var property in element.EnumerateObject())
					{
						table[property.Name] = ToObject(property.Value);
					}
					return table;
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(ToObject).ToArray();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					int i;
					long l;
					if (element.TryGetInt32(out i)) return i;
					if (element.TryGetInt64(out l)) return l;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			var node = ToNode(value);
			return node == null ? "null" : node.ToJsonString();
		}

		private static JsonNode ToNode(object value)
		{
			var dictionary = value as IDictionary;
			if (dictionary != null)
			{
				var node = new JsonObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					node[Convert.ToString(entry.Key)] = ToNode(entry.Value);
				}
				return node;
			}

			if (value is IEnumerable && !(value is string))
			{
				var array = new JsonArray();
				foreach (var item in (IEnumerable)value)
				{
					array.Add(ToNode(item));
				}
				return array;
			}

			return value == null ? null : JsonSerializer.SerializeToNode(value, value.GetType());
		}
	}
}
