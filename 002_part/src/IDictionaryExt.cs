/*
 * Reads typed values by field name out of loosely typed key/value data. Each value type has the
 * same three members: a worker that looks the key up, rejects a null value or one of the wrong
 * shape, converts it and reports success through an out parameter; a throwing variant that calls
 * the worker and raises InvalidCastException on any failure; and a Try variant that calls the
 * worker with showAsserts set to false. Scalar conversions go through IConvertible with a null
 * format provider, so strings are parsed with the current culture.
 */
using System;
using System.Collections;

public static class IDictionaryExt {
	public static bool GetList (this IDictionary _this, string fieldName, out IList value, bool showAsserts = true) {
		value = null;
		// An absent key and a key mapped to null both end here with false, as long as the indexer
		// returns null for absent keys, as Hashtable does. An indexer that throws instead lets its
		// exception escape every variant.
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		// Nothing is converted, so only a value that already implements IList succeeds; a string
		// or a single scalar gives false.
		value = valueObj as IList;
		if (value == null)
			return false;
		return true;
	}
	public static IList GetList (this IDictionary _this, string fieldName) {
		IList value;
		if (GetList (_this, fieldName, out value))
			return value;
		// Every failure, including a missing key, surfaces as this same exception, so callers
		// cannot tell the cases apart from it.
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetListTry (this IDictionary _this, string fieldName, out IList value) {
		return GetList (_this, fieldName, out value, false);
	}

	public static bool GetBool (this IDictionary _this, string fieldName, out bool value, bool showAsserts = true) {
		value = false;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// ToBoolean turns numbers into true when non-zero and accepts the strings "true" and
			// "false" in any letter case. Other text such as "yes" throws, and the catch reports
			// that as false instead of letting it propagate.
			value = convertible.ToBoolean (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static bool GetBool (this IDictionary _this, string fieldName) {
		bool value;
		if (GetBool (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetBoolTry (this IDictionary _this, string fieldName, out bool value) {
		return GetBool (_this, fieldName, out value, false);
	}

	public static bool GetBytes (this IDictionary _this, string fieldName, out byte[] value, bool showAsserts = true) {
		value = null;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		string str = valueObj as string;
		if (str == null)
			return false;
		// Only a null result counts as failure; a non-null array, even an empty one, is returned
		// as success.
		value = ConvertExtensions.ToBytesFromBase64 (str);
		if (value == null)
			return false;
		return true;
	}
	public static byte[] GetBytes (this IDictionary _this, string fieldName) {
		byte[] value;
		if (GetBytes (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetBytesTry (this IDictionary _this, string fieldName, out byte[] value) {
		return GetBytes (_this, fieldName, out value, false);
	}

	public static bool GetDateTime (this IDictionary _this, string fieldName, out System.DateTime value, bool showAsserts = true) {
		value = new System.DateTime ();
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// Numeric values make ToDateTime throw and so give false; strings are parsed with the
			// current culture's date formats.
			value = convertible.ToDateTime (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static System.DateTime GetDateTime (this IDictionary _this, string fieldName) {
		System.DateTime value;
		if (GetDateTime (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetDateTimeTry (this IDictionary _this, string fieldName, out System.DateTime value) {
		return GetDateTime (_this, fieldName, out value, false);
	}

	public static bool GetDouble (this IDictionary _this, string fieldName, out double value, bool showAsserts = true) {
		value = 0;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// Parsing depends on the culture: "1.5" gives 1.5 where the dot is the decimal
			// separator, but may give 15 where the dot groups thousands.
			value = convertible.ToDouble (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static double GetDouble (this IDictionary _this, string fieldName) {
		double value;
		if (GetDouble (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetDoubleTry (this IDictionary _this, string fieldName, out double value) {
		return GetDouble (_this, fieldName, out value, false);
	}

	public static bool GetDictionary (this IDictionary _this, string fieldName, out IDictionary value, bool showAsserts = true) {
		value = null;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		value = valueObj as IDictionary;
		if (value == null)
			return false;
		return true;
	}
	public static IDictionary GetDictionary (this IDictionary _this, string fieldName) {
		IDictionary value;
		if (GetDictionary (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetDictionaryTry (this IDictionary _this, string fieldName, out IDictionary value) {
		return GetDictionary (_this, fieldName, out value, false);
	}

	public static bool GetInt (this IDictionary _this, string fieldName, out int value, bool showAsserts = true) {
		value = 0;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// Floating-point values are cast, so they truncate toward zero: 2.9 becomes 2 and -2.9
			// becomes -2, whereas ToInt32 would round 2.9 to 3. Other types go through ToInt32, so
			// a string such as "2.5" or a value beyond int range throws and gives false, as does
			// NaN or a floating-point value beyond int range in the checked cast.
			if ((convertible is double) || (convertible is float))
				value = checked((int)convertible.ToDouble (null));
			else
				value = convertible.ToInt32 (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static int GetInt (this IDictionary _this, string fieldName) {
		int value;
		if (GetInt (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}

	public static bool GetULong (this IDictionary _this, string fieldName, out ulong value, bool showAsserts = true) {
		value = 0;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// Floats and doubles truncate as in GetInt, e.g. 7.8 becomes 7, and give false when
			// negative or out of range; other values go through ToUInt64, which throws on negative
			// numbers and non-integer strings, giving false.
			if ((convertible is double) || (convertible is float))
				value = checked((ulong)convertible.ToDouble (null));
			else
				value = convertible.ToUInt64 (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static ulong GetULong (this IDictionary _this, string fieldName) {
		ulong value;
		if (GetULong (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}

	public static bool GetLong (this IDictionary _this, string fieldName, out long value, bool showAsserts = true) {
		value = 0;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// ToInt64 accepts the full long range, so 3000000000 succeeds here even though GetInt
			// fails on it.
			if ((convertible is double) || (convertible is float))
				value = checked((long)convertible.ToDouble (null));
			else
				value = convertible.ToInt64 (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static long GetLong (this IDictionary _this, string fieldName) {
		long value;
		if (GetLong (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}

	public static bool GetIntTry (this IDictionary _this, string fieldName, out int value) {
		return GetInt (_this, fieldName, out value, false);
	}

	public static bool GetEnum<T> (this IDictionary _this, string fieldName, out T value, bool showAsserts = true) {
		value = default(T);
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		string str = valueObj as string;
		if (str == null)
			return false;
		// Enum.Parse is case-sensitive and also accepts numeric text such as "2". A name it cannot
		// match gives false.
		try {
			value = (T)System.Enum.Parse (typeof(T), str);
		} catch (System.ArgumentException) {
			return false;
		}
		return true;
	}
	public static T GetEnum<T> (this IDictionary _this, string fieldName) {
		T value;
		if (GetEnum<T> (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetEnumTry<T> (this IDictionary _this, string fieldName, out T value) {
		return GetEnum<T> (_this, fieldName, out value, false);
	}

	public static bool GetSingle (this IDictionary _this, string fieldName, out float value, bool showAsserts = true) {
		value = 0;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		var convertible = valueObj as IConvertible;
		if (convertible == null)
			return false;
		try {
			// A double beyond float range becomes infinity here instead of failing, and other
			// doubles are rounded to the nearest float.
			value = convertible.ToSingle (null);
		} catch (System.Exception) {
			return false;
		}
		return true;
	}
	public static float GetSingle (this IDictionary _this, string fieldName) {
		float value;
		if (GetSingle (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetSingleTry (this IDictionary _this, string fieldName, out float value) {
		return GetSingle (_this, fieldName, out value, false);
	}

	public static bool GetString (this IDictionary _this, string fieldName, out string value, bool showAsserts = true) {
		value = null;
		var valueObj = _this [fieldName];
		if (valueObj == null)
			return false;
		// Only actual string instances qualify; a number stored under the key gives false, unlike
		// the IConvertible-based getters.
		value = valueObj as string;
		if (value == null)
			return false;
		return true;
	}
	public static string GetString (this IDictionary _this, string fieldName) {
		string value;
		if (GetString (_this, fieldName, out value))
			return value;
		throw new System.InvalidCastException ("something wrong");
	}
	public static bool GetStringTry (this IDictionary _this, string fieldName, out string value) {
		return GetString (_this, fieldName, out value, false);
	}
}
