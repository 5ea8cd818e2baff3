/*
 * Checks TextManager loading a language table, translating ids, reporting missing ones, and
 * reading .loc files from StreamingAssets. The manager is a singleton, so each test destroys its
 * GameObject to get a fresh one next time.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Part
{
	using Assert = Xunit.Assert;

	public class TextManagerTests
	{
		[Fact]
		public void LoadsTheShippedLanguageAndTranslates()
		{
			int changes = 0;
			var manager = TextManager.Instance;
			TextManager.EventLanguageChanged += () => changes++;

			Assert.Equal(SystemLanguage.English, manager.CurrentLanguage);
			Assert.Equal("Exit", "exit".Translate());
			Assert.True("back".HasTranslate());
			Assert.False("nothing".HasTranslate());
			// A missing id is returned wrapped in angle brackets instead of throwing.
			Assert.Equal(">nothing<", manager.Translate("nothing"));
			Assert.Equal("Score: 7", "score".Translate().SetMessageArgs(7));

			// With no French table, Load keeps English current and leaves the table untouched.
			manager.Load(SystemLanguage.French);
			Assert.Equal(SystemLanguage.English, manager.CurrentLanguage);
			Assert.Equal("Exit", "exit".Translate());

			manager.Load("<language><word id=\"exit\" text=\"Quit\"/><word id=\"empty\" text=\"\"/></language>");
			// Only the XML load raised the event, since the failed French load added nothing to
			// the count.
			Assert.Equal(1, changes);
			Assert.Equal("Quit", "exit".Translate());
			// A word with empty text counts as having no translation.
			Assert.False(manager.HasTranslate("empty"));
			Object.Destroy(manager.gameObject);
		}

		[Fact]
		public void LoadsFromStreamingAssets()
		{
			string folder = Path.Combine(Application.streamingAssetsPath, "Config", "Languages");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "german.loc"), "<language><word id=\"exit\" text=\"Beenden\"/></language>");
			var manager = TextManager.Instance;
			// m_loadType is private, so it is set by reflection to read .loc files from
			// Config/Languages. HasLanguage is then true only where such a file exists.
			typeof(TextManager).GetField("m_loadType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, TextManager.LoadType.StreamingAssets);

			Assert.True(manager.HasLanguage(SystemLanguage.German));
			Assert.False(manager.HasLanguage(SystemLanguage.French));
			manager.Load(SystemLanguage.German);
			Assert.Equal("Beenden", "exit".Translate());
			Object.Destroy(manager.gameObject);
		}

		[Fact]
		public void StringHelpers()
		{
			Assert.Equal("ok", "btn_ok".DeletePrefix("btn_"));
			Assert.Equal("ok_btn", "ok_btn".DeletePrefix("btn_"));
			Assert.Equal("ok", "ok_btn".DeleteSuffix("_btn"));
			// Placeholders without a matching argument stay as written.
			Assert.Equal("3 of {x} {1}", "{0} of {x} {1}".SetMessageArgs(3));
			Assert.Equal("ru", SystemLanguage.Russian.GetISO639_1Code());
			// Unknown falls back to "en".
			Assert.Equal("en", SystemLanguage.Unknown.GetISO639_1Code());
		}
	}
}
