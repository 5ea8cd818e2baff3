/*
 * Contract for typed key/value storage: each value type has a setter, a getter with and without a
 * default, and a prefix query.
 */
using System.Collections.Generic;

/// <summary>
/// Key/value storage of floats, ints, strings and bools, saved and loaded as a whole.
/// </summary>
public interface IStorage
{
	void DeleteKey(string key);
	float GetFloat(string key);
	float GetFloat(string key, float defaultValue);
	int GetInt(string key);
	int GetInt(string key, int defaultValue);
	string GetString(string key);
	string GetString(string key, string defaultValue);
	bool GetBool(string key);
	bool GetBool(string key, bool defaultValue);
	bool IsAvailable();
	bool HasKey(string key);
	bool Save();
	bool Load();
	bool Load(byte[] bytes);
	void SetFloat(string key, float value);
	void SetInt(string key, int value);
	void SetString(string key, string value);
	void SetBool(string key, bool value);
	void DeleteAll();
	/// <summary>
	/// The four prefix queries each return a key-to-value dictionary for a single value type.
	/// </summary>
	Dictionary<string, float> GetAllFloat(string keyPrefix);
	Dictionary<string, int> GetAllInt(string keyPrefix);
	Dictionary<string, string> GetAllString(string keyPrefix);
	Dictionary<string, bool> GetAllBool(string keyPrefix);
}
