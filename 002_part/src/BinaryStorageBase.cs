/*
 * Keeps every value boxed in one dictionary keyed by name. Setters overwrite both the value and
 * its type, and typed getters return the default when the stored type differs. Save writes the
 * dictionary as a count followed by key, type tag and value for each entry, then hands the bytes
 * to SaveBytes. Both Load overloads go through Read, which parses into a fresh dictionary and
 * swaps it in only after the whole block parses, so a failed load leaves the current values
 * untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// IStorage kept in memory and saved as one block of bytes: Save writes every key with its type
/// and value through SaveBytes, Load reads them back from LoadBytes. Subclasses say where the bytes
/// go (a file, PlayerPrefs...).
/// </summary>
public abstract class BinaryStorageBase : IStorage
{
	/// <summary>
	/// Tag bytes 0 to 3 are stored in saved data, so reordering or inserting members changes how
	/// existing saves are read.
	/// </summary>
	private enum ValueType : byte
	{
		Float,
		Int,
		String,
		Bool
	}

	private Dictionary<string, object> m_values = new Dictionary<string, object>();

	#region Abstract members

	public abstract bool IsAvailable();

	protected abstract bool SaveBytes(byte[] data);

	protected abstract byte[] LoadBytes();

	#endregion

	/// <summary>
	/// In this base version Clear only empties memory; the stored bytes stay as they are until Save
	/// runs.
	/// </summary>
	public virtual void Clear()
	{
		DeleteAll();
	}

	#region IStorage implementation

	public void DeleteKey(string key)
	{
		m_values.Remove(key);
	}

	public void DeleteAll()
	{
		m_values.Clear();
	}

	public bool HasKey(string key)
	{
		return m_values.ContainsKey(key);
	}

	public float GetFloat(string key)
	{
		return GetFloat(key, 0f);
	}

	public float GetFloat(string key, float defaultValue)
	{
		return Get(key, defaultValue);
	}

	public int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public int GetInt(string key, int defaultValue)
	{
		return Get(key, defaultValue);
	}

	public string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public string GetString(string key, string defaultValue)
	{
		return Get(key, defaultValue);
	}

	public bool GetBool(string key)
	{
		return GetBool(key, false);
	}

	public bool GetBool(string key, bool defaultValue)
	{
		return Get(key, defaultValue);
	}

	public void SetFloat(string key, float value)
	{
		// Assigning replaces any earlier value under the key whatever its type, so SetInt after
		// SetFloat on the same key leaves only the int.
		m_values[key] = value;
	}

	public void SetInt(string key, int value)
	{
		m_values[key] = value;
	}

	public void SetString(string key, string value)
	{
		m_values[key] = value;
	}

	public void SetBool(string key, bool value)
	{
		m_values[key] = value;
	}

	public Dictionary<string, float> GetAllFloat(string keyPrefix)
	{
		return GetAll<float>(keyPrefix);
	}

	public Dictionary<string, int> GetAllInt(string keyPrefix)
	{
		return GetAll<int>(keyPrefix);
	}

	public Dictionary<string, string> GetAllString(string keyPrefix)
	{
		return GetAll<string>(keyPrefix);
	}

	public Dictionary<string, bool> GetAllBool(string keyPrefix)
	{
		return GetAll<bool>(keyPrefix);
	}

	public bool Save()
	{
		using (var stream = new MemoryStream())
		using (var writer = new BinaryWriter(stream))
		{
			writer.Write(m_values.Count);
			foreach (var pair in m_values)
			{
				writer.Write(pair.Key);
				// Only setter types reach here; the last branch writes strings, and a null string
				// is saved as empty so Read still finds a valid string.
				if (pair.Value is float)
				{
					writer.Write((byte)ValueType.Float);
					writer.Write((float)pair.Value);
				}
				else if (pair.Value is int)
				{
					writer.Write((byte)ValueType.Int);
					writer.Write((int)pair.Value);
				}
				else if (pair.Value is bool)
				{
					writer.Write((byte)ValueType.Bool);
					writer.Write((bool)pair.Value);
				}
				else
				{
					writer.Write((byte)ValueType.String);
					writer.Write((string)pair.Value ?? string.Empty);
				}
			}
			writer.Flush();
			return SaveBytes(stream.ToArray());
		}
	}

	public bool Load()
	{
		return Read(LoadBytes);
	}

	public bool Load(byte[] bytes)
	{
		return Read(() => bytes);
	}

	#endregion

	/// <summary>Gets the bytes and reads the values in them; a damaged save gives false with an assert.</summary>
	private bool Read(Func<byte[]> loadBytes)
	{
		var values = new Dictionary<string, object>();
		try
		{
			byte[] bytes = loadBytes();
			// A missing or empty block fails without an assert and keeps the current values.
			if (bytes == null || bytes.Length == 0)
			{
				return false;
			}

			using (var reader = new BinaryReader(new MemoryStream(bytes)))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					string key = reader.ReadString();
					switch ((ValueType)reader.ReadByte())
					{
						case ValueType.Float:
							values[key] = reader.ReadSingle();
							break;
						case ValueType.Int:
							values[key] = reader.ReadInt32();
							break;
						case ValueType.Bool:
							values[key] = reader.ReadBoolean();
							break;
						case ValueType.String:
							values[key] = reader.ReadString();
							break;
						default:
							throw new InvalidDataException("Unknown value type of '" + key + "'");
					}
				}
			}
		}
		catch (Exception ex)
		{
			// Truncated data (EndOfStreamException) and unknown type tags both end up here.
			Assert.Throw("Error while reading storage! " + ex);
			return false;
		}

		m_values = values;
		return true;
	}

	protected string GetBase64String(byte[] data)
	{
		return data.ToBase64String();
	}

	protected byte[] GetBytesFromBase64(string data)
	{
		// A null or empty string gives null, which Load(byte[]) then reports as false.
		return string.IsNullOrEmpty(data) ? null : data.ToBytesFromBase64();
	}

	private T Get<T>(string key, T defaultValue)
	{
		object value;
		// A key holding another type counts as missing: after SetInt("a", 5), GetFloat("a", 1f)
		// gives 1f because a boxed int is not a float.
		return m_values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
	}

	private Dictionary<string, T> GetAll<T>(string keyPrefix)
	{
		// An empty prefix matches every key, so it returns all values of type T.
		return m_values.Where(pair => pair.Key.StartsWith(keyPrefix) && pair.Value is T).ToDictionary(pair => pair.Key, pair => (T)pair.Value);
	}
}
