/*
 * Runs the same four typed values through three IStorage kinds: a binary file in a folder, a
 * binary blob in one PlayerPrefs string, and per-key PlayerPrefs under a prefix. Fill writes the
 * values, and Check reads them back along with a default for a missing key.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class StorageTests
	{
		private static void Fill(IStorage storage)
		{
			storage.SetInt("level", 3);
			storage.SetFloat("volume", 0.5f);
			storage.SetString("name", "hero");
			storage.SetBool("music", true);
		}

		private static void Check(IStorage storage)
		{
			Assert.Equal(3, storage.GetInt("level"));
			Assert.Equal(0.5f, storage.GetFloat("volume"));
			Assert.Equal("hero", storage.GetString("name"));
			Assert.True(storage.GetBool("music"));
			Assert.Equal(9, storage.GetInt("missing", 9));
		}

		[Fact]
		public void FileStorageSavesLoadsFallsBackToItsBackUpAndClears()
		{
			string folder = Path.Combine(Path.GetTempPath(), "storage-" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			var storage = new BinaryStorageFile(folder);
			// The fresh folder holds no save yet, so nothing is available before Save.
			Assert.False(storage.IsAvailable());
			Fill(storage);
			Assert.True(storage.Save());
			Assert.True(File.Exists(Path.Combine(folder, "save.dat")));

			// With save.dat gone, a new instance still loads, so it must be reading the backup
			// that Save left.
			File.Delete(Path.Combine(folder, "save.dat"));
			var loaded = new BinaryStorageFile(folder);
			Assert.True(loaded.IsAvailable());
			Assert.True(loaded.Load());
			Check(loaded);
			// GetAllInt filters keys by prefix, so "le" matches only "level".
			Assert.Equal(new[] { "level" }, loaded.GetAllInt("le").Keys);

			loaded.DeleteKey("level");
			Assert.False(loaded.HasKey("level"));
			loaded.Clear();
			Assert.False(loaded.IsAvailable());
			Assert.False(loaded.HasKey("name"));
			// After Clear, neither the file nor its backup is left to load.
			Assert.False(new BinaryStorageFile(folder).Load());
		}

		[Fact]
		public void PlayerPrefsStoragesKeepValues()
		{
			var binary = new BinaryStoragePlayerPrefs("save");
			Fill(binary);
			Assert.True(binary.Save());
			// The blob is stored Base64-encoded under the given key, so a value that is not Base64
			// makes Load return false.
			Assert.NotEmpty(Convert.FromBase64String(PlayerPrefs.GetString("save")));
			var loaded = new BinaryStoragePlayerPrefs("save");
			Assert.True(loaded.Load());
			Check(loaded);
			loaded.Clear();
			Assert.False(loaded.IsAvailable());
			PlayerPrefs.SetString("save", "not base64!");
			Assert.False(loaded.Load());

			var prefs = new PlayerPrefsStorage("p_");
			Fill(prefs);
			Assert.True(prefs.Save());
			Check(new PlayerPrefsStorage("p_"));
			// Each key gets the storage's prefix, so "level" is stored as "p_level".
			Assert.True(PlayerPrefs.HasKey("p_level"));
			prefs.DeleteKey("level");
			Assert.False(prefs.HasKey("level"));
			prefs.DeleteAll();
			Assert.False(prefs.HasKey("name"));
		}
	}
}
