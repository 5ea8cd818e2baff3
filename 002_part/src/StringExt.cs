/*
 * String helpers for localized text: lookups through the TextManager singleton, removing a known
 * prefix or suffix, filling numbered placeholders, and mapping a Unity SystemLanguage to a
 * two-letter code.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public static class StringExt
{
	public static string Translate(this string id)
	{
		return SingletonGameObject<TextManager>.Instance.Translate(id);
	}

	public static bool HasTranslate(this string id)
	{
		return SingletonGameObject<TextManager>.Instance.HasTranslate(id);
	}

	public static string DeletePrefix(this string text, string prefix)
	{
		// Removes the prefix once: "btn_ok" with "btn_" gives "ok", and text that does not start
		// with it is returned unchanged.
		return text.StartsWith(prefix) ? text.Substring(prefix.Length, text.Length - prefix.Length) : text;
	}

	public static string DeleteSuffix(this string text, string suffix)
	{
		return text.EndsWith(suffix) ? text.Substring(0, text.Length - suffix.Length) : text;
	}

	/// <summary>
	/// Fills "{0}", "{1}" and so on by plain replacement rather than string.Format, so other braces
	/// need no escaping and surplus arguments are ignored. For example, "{0} of {1}" with 3 and 5
	/// gives "3 of 5". A null argument whose placeholder appears makes ToString throw
	/// NullReferenceException.
	/// </summary>
	public static string SetMessageArgs(this string text, params object[] args)
	{
		if (args != null)
		{
			for (int i = 0; i < args.Length; ++i)
			{
				if (text.Contains("{" + i + "}"))
				{
					text = text.Replace("{" + i + "}", args[i].ToString());
				}
			}
		}

		return text;
	}

	public static string GetISO639_1Code(this SystemLanguage _this)
	{

		switch(_this)
		{
			case SystemLanguage.Chinese:
				return "zh";
			case SystemLanguage.English:
				return "en";
			case SystemLanguage.French:
				return "fr";
			case SystemLanguage.German:
				return "de";
			case SystemLanguage.Spanish:
				return "es";
			case SystemLanguage.Russian:
				return "ru";
			case SystemLanguage.Portuguese:
				return "pt";
			case SystemLanguage.Korean:
				return "ko";
			case SystemLanguage.Italian:
				return "it";
			case SystemLanguage.Japanese:
				return "ja";
			case SystemLanguage.Afrikaans:
				return "af";
			case SystemLanguage.Arabic:
				return "ar";
			case SystemLanguage.Basque:
				return "eu";
			case SystemLanguage.Belarusian:
				return "be";
			case SystemLanguage.Bulgarian:
				return "bg";
			case SystemLanguage.Catalan:
				return "ca";

			// Languages not listed fall back to "en" once Assert.Throw returns.
			default:
				Assert.Throw("Unknown lang " + _this + " for ISO639_1");
				return "en";
		}

	}
}
