/*
 * Persists one byte blob to save.dat in a folder and mirrors every write to a second copy. When
 * the main file is missing or fails to read, loading falls back to that copy. SaveBytes writes
 * both files in turn, and LoadBytes tries the main file first and then the copy. Clear and
 * IsAvailable treat the pair as a single save.
 */
using System;
using System.IO;

public class BinaryStorageFile : BinaryStorageBase
{
    private string m_path;
    private string m_pathBack;

    /// <summary>
    /// With no argument, the save folder is Unity's persistentDataPath.
    /// </summary>
    public BinaryStorageFile() : this(UnityEngine.Application.persistentDataPath) { }

    public BinaryStorageFile(string saveFolder)
    {
        m_path = saveFolder + "/save.dat";
        // The copy's path is the main path with "back" appended, so the file is named
        // "save.datback".
        m_pathBack = m_path + "back";
    }

    #region implemented abstract members of BinaryStorageBase

    public override void Clear()
    {
        base.Clear();
        File.Delete(m_path);
        File.Delete(m_pathBack);
    }

    public override bool IsAvailable()
    {
        // True if either file exists, so a save with only the copy left still counts as present.
        return File.Exists(m_path) || File.Exists(m_pathBack);
    }

    protected override bool SaveBytes(byte[] data)
    {
        bool isSaved = false;
        try
        {
            using (Stream stream = File.Create(m_path))
            {
                stream.Write(data, 0, data.Length);
            }

            isSaved = true;
        }
        catch (Exception ex)
        {
            Assert.Throw("Error while saving progress! " + ex);
        }
        // The copy is written even if writing the main file failed. isSaved ends true if either
        // write succeeded, so false means both failed.
        try
        {
            using (Stream stream = File.Create(m_pathBack))
            {
                stream.Write(data, 0, data.Length);
            }

            isSaved = true;
        }
        catch (Exception ex)
        {
            Assert.Throw("Error while saving progress in back-up file! " + ex);
        }

        return isSaved;
    }

    protected override byte[] LoadBytes()
    {
        byte[] data = null;
        bool isLoaded = false;
        if (File.Exists(m_path))
        {
            try
            {
                using (Stream stream = File.OpenRead(m_path))
                {
                    data = new byte[stream.Length];
                    stream.Read(data, 0, Convert.ToInt32(stream.Length));
                }
                isLoaded = true;
            }
            catch (Exception ex)
            {
                Assert.Throw("Error while loading progress! " + ex);
                DeleteAll();
            }
        }

        // Reached when the main file is absent or reading it threw; in the latter case DeleteAll
        // has already run before the copy is tried.
        if (!isLoaded)
        {
            if (File.Exists(m_pathBack))
            {
                try
                {
                    using (Stream stream = File.OpenRead(m_pathBack))
                    {
                        data = new byte[stream.Length];
                        stream.Read(data, 0, Convert.ToInt32(stream.Length));
                        isLoaded = true;
                    }
                }
                catch (Exception ex)
                {
                    Assert.Throw("Error while loading from back-up progress! " + ex);
                    DeleteAll();
                }
            }
        }

        // Null when neither file could be read.
        if (!isLoaded)
            return null;

        return data;
    }

    #endregion
}
