/*
 * Adds extension methods that turn dictionaries and lists into JSON text, and parse JSON text back
 * into an object array or a Hashtable.
 */
using System.Collections;
using JsonFx.Json;

public static class JsonFxExtensions {
	public static string ToJson(this IDictionary _this) {
		return JsonWriter.Serialize(_this);
	}

	public static string ToJson(this IList _this) {
		return JsonWriter.Serialize(_this);
	}

	public static IList ListFromJson(this string _this) {
		// The result is a fixed-size object[], so calling Add or Remove through the IList throws
		// NotSupportedException. Copy it into an ArrayList first if it must grow.
		return JsonReader.Deserialize<object[]>(_this);
	}

	public static IDictionary DictionaryFromJson(this string _this) {
		return JsonReader.Deserialize<Hashtable>(_this);
	}
}
