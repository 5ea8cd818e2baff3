/*
 * Stores the byte blob as a Base64 string under one PlayerPrefs key, refusing it before writing
 * when the encoded text exceeds 524000 characters.
 */
using System;
using UnityEngine;

public class BinaryStoragePlayerPrefs : BinaryStorageBase
{
    private string m_key;

    public BinaryStoragePlayerPrefs(String key)
    {
        m_key = key;
    }

    #region implemented abstract members of BinaryStorageBase

    public override void Clear()
    {
        base.Clear();
        PlayerPrefs.DeleteKey(m_key);
    }

    public override bool IsAvailable()
    {
        return PlayerPrefs.HasKey(m_key);
    }

    protected override bool SaveBytes(byte[] data)
    {
        string serializedData = GetBase64String(data);
        // A refused blob leaves the previous value under the key untouched and returns false.
        if (serializedData.Length > 524000)
        {
            Assert.Throw("value.Length > 524000, can't save to PlayerPrefs!");
            return false;
        }

        PlayerPrefs.SetString(m_key, serializedData);
        PlayerPrefs.Save();

        return true;
    }

    protected override byte[] LoadBytes()
    {
        // For a missing key, GetString yields an empty string, which is passed on to
        // GetBytesFromBase64.
        return GetBytesFromBase64(PlayerPrefs.GetString(m_key));
    }

    #endregion
}
