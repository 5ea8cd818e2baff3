/*
 * Implements IStorage directly on Unity's PlayerPrefs and prepends a fixed prefix to every key, so
 * instances with different prefixes address separate keys. Each typed getter and setter maps to
 * the matching PlayerPrefs call, and bools are kept as the ints 1 and 0. Save flushes PlayerPrefs.
 * Load does nothing, while Load(bytes) and the GetAll methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsStorage : IStorage
{
    //	That's a prefix for key for storing data.
    private string m_keyPrefix = string.Empty;

    /// <summary>
    /// An empty prefix, the default, uses keys as given; prefix "opt_" turns key "volume" into
    /// "opt_volume".
    /// </summary>
    public PlayerPrefsStorage(string keyPrefix = "")
    {
        m_keyPrefix = keyPrefix;
    }

    #region IStorage implementation

    public void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(m_keyPrefix + key);
    }

    public float GetFloat(string key)
    {
        return PlayerPrefs.GetFloat(m_keyPrefix + key);
    }

    public float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(m_keyPrefix + key, defaultValue);
    }

    public int GetInt(string key)
    {
        return PlayerPrefs.GetInt(m_keyPrefix + key);
    }

    public int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(m_keyPrefix + key, defaultValue);
    }

    public string GetString(string key)
    {
        return PlayerPrefs.GetString(m_keyPrefix + key);
    }

    public string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(m_keyPrefix + key, defaultValue);
    }

    public bool GetBool(string key)
    {
        // Only a stored 1 reads as true; a missing key gives 0 and so false, as does any other
        // stored int.
        return PlayerPrefs.GetInt(m_keyPrefix + key) == 1;
    }

    public bool GetBool(string key, bool defaultValue)
    {
        // The bool default is converted to 1 or 0 so that a missing key returns it unchanged.
        return PlayerPrefs.GetInt(m_keyPrefix + key, defaultValue ? 1 : 0) == 1;
    }

    public bool IsAvailable()
    {
        return true;
    }

    public bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(m_keyPrefix + key);
    }

    public bool Save()
    {
        PlayerPrefs.Save();
        return true;
    }

    public bool Load()
    {
        // PlayerPrefs has no separate load step, so this reports success without reading anything.
        return true;
    }

    public bool Load(byte[] bytes)
    {
        throw new NotSupportedException();
    }

    public void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(m_keyPrefix + key, value);
    }

    public void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(m_keyPrefix + key, value);
    }

    public void SetString(string key, string value)
    {
        PlayerPrefs.SetString(m_keyPrefix + key, value);
    }

    public void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(m_keyPrefix + key, value ? 1 : 0);
    }

	private string GetFullKey( string key )
	{
		return m_keyPrefix + key;
	}
	
    public void DeleteAll()
    {
        // Unlike the other members, this ignores the prefix and removes every PlayerPrefs key,
        // including keys written under other prefixes.
        PlayerPrefs.DeleteAll();
    }

    public Dictionary<string, float> GetAllFloat(string keyPrefix)
    {
        throw new NotSupportedException();
    }

    public Dictionary<string, int> GetAllInt(string keyPrefix)
    {
        throw new NotSupportedException();
    }

    public Dictionary<string, string> GetAllString(string keyPrefix)
    {
        throw new NotSupportedException();
    }

    public Dictionary<string, bool> GetAllBool(string keyPrefix)
    {
        throw new NotSupportedException();
    }

    #endregion
}
