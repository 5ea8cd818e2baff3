/*
 * Loads a language's XML text into a table keyed by word id and serves lookups from it. At startup
 * it picks the device language if a file for it exists, and the configured default otherwise.
 * Files come from Resources or from StreamingAssets as the lowercase name plus ".loc"; the latter
 * are fetched through WWW on Android and the web player and read from disk elsewhere.
 * Load(language) fetches the text and records the language, then Load(text) rebuilds the table
 * and, in play mode, raises EventLanguageChanged. Translate and HasTranslate only read the table.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads text data from a language file and fills the text table from XML "word" nodes with a specific id.
///
/// 1. Call Load with language as parameter.
///
/// 2. Call Translate to get translation
/// </summary>
public class TextManager : SingletonGameObject<TextManager>
{
	public enum LoadType
	{
		Resources,
		StreamingAssets,
	}

	public static event Action EventLanguageChanged;

	[SerializeField]
	private LoadType m_loadType;

	[SerializeField]
	private SystemLanguage m_defaultLanguage = SystemLanguage.English;

	[SerializeField]
	private string m_languagesFolder = "Config/Languages/";
	[SerializeField]
	private string m_extention = "xml";

	/// <summary>
	/// Starts as Unknown so the first Load of any real language is not skipped as a repeat.
	/// </summary>
	private SystemLanguage m_currentLanguage = SystemLanguage.Unknown;
	private Hashtable m_textTable = new Hashtable();

	#region Properties

	public string LanguagesFolder
	{
		get
		{
			return m_languagesFolder;
		}
	}

	public SystemLanguage DefaultLanguage
	{
		get
		{
			return m_defaultLanguage;
		}
		set
		{
			m_defaultLanguage = value;
		}
	}

	public LoadType CurrentLoadType
	{
		get
		{
			return m_loadType;
		}
	}

	public string Extention
	{
		get
		{
			return m_extention;
		}
	}

	public SystemLanguage CurrentLanguage
	{
		get
		{
			return m_currentLanguage;
		}
	}

	#endregion

	/// <summary>
	/// Accepts every text as shown, so the check in Load(text) never clears the table.
	/// </summary>
	public static bool IsLocalizationValid( string path )
	{
		return true;
	}

	protected override void Init()
	{
		base.Init();

		SystemLanguage defaultLanguage = Application.systemLanguage;
		if (!HasLanguage(defaultLanguage))
		{
			defaultLanguage = DefaultLanguage;
		}
		Load(defaultLanguage);
	}

	public bool HasLanguage(SystemLanguage language)
	{
		switch (m_loadType)
		{
			case LoadType.Resources:
				{
					// With English and the default folder this is "Config/Languages/english", with
					// no extension, as Resources.Load expects.
					string path = m_languagesFolder + language.ToString().ToLower();

					TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;

					return textAsset != null;
				}
			case LoadType.StreamingAssets:
				{
					string streamingAssetsPath = Application.streamingAssetsPath + "/" + m_languagesFolder + language.ToString().ToLower() + ".loc";
					if (Application.platform == RuntimePlatform.Android || Application.isWebPlayer)
					{
						// The loop spins until the request completes, blocking the calling thread;
						// a non-empty error makes the language count as absent.
						using (var unpackerWww = new WWW(streamingAssetsPath))
						{
							while (!unpackerWww.isDone)
							{ }
							if (!string.IsNullOrEmpty(unpackerWww.error))
							{
								return false;
							}
						}
						return true;
					}
					else
					{ 
						return File.Exists(streamingAssetsPath);
					}
				}
			default:
				Debug.LogError("Unexpected LoadType '" + m_loadType + "' in TextManager", this);
				break;
		}

		return false;
	}

    public void Load(SystemLanguage language)
    {
		// Requesting the language already loaded leaves the table as it is and raises no event.
		if (CurrentLanguage == language)
		{
			return;
		}

		string text = string.Empty;
		switch (m_loadType)
		{
			case LoadType.Resources:
				{
					string path = m_languagesFolder + language.ToString().ToLower();
					TextAsset textAsset = Resources.Load<TextAsset>(path);
					if (textAsset == null)
					{
						Debug.LogError("Language file '" + path + "' not found", this);
						// A missing resource returns early, keeping the previous language and
						// table.
						return;
					}
					text = textAsset.text;
					Resources.UnloadAsset(textAsset);
					break;
				}
			case LoadType.StreamingAssets:
				{
					string streamingAssetsPath = Application.streamingAssetsPath + "/" + m_languagesFolder + language.ToString().ToLower() + ".loc";
					if (Application.platform == RuntimePlatform.Android || Application.isWebPlayer)
					{
						using (var unpackerWww = new WWW(streamingAssetsPath))
						{
							while (!unpackerWww.isDone)
							{ }
							if (!string.IsNullOrEmpty(unpackerWww.error))
							{
								Debug.LogError("Error unpacking " + streamingAssetsPath + System.Environment.NewLine + unpackerWww.error);
								return;
							}
							text = unpackerWww.text;
						}
					}
					else
					{ 
						using (FileStream fileStream = File.OpenRead(streamingAssetsPath))
						{
							using (var reader = new StreamReader(fileStream))
							{
								text = reader.ReadToEnd();
							}
						}
					}
				}
				break;
			default:
				Assert.Throw("Unexpected load type in TextManager: " + m_loadType);
				break;
		}

		// The language is recorded only after its text was obtained. Load(text) clears the table
		// again because it can also be called on its own.
		m_currentLanguage = language;
		m_textTable.Clear();
		Load(text);
    }

	public void Load(string text)
	{
		var xmlTextReader = new XmlTextReader(new System.IO.StringReader(text));
		// With no resolver, external entities and DTDs referenced by the file are not fetched.
		xmlTextReader.XmlResolver = null;

		m_textTable.Clear();

		xmlTextReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

		while (xmlTextReader.Read())
		{
			if (xmlTextReader.NodeType == XmlNodeType.Element && xmlTextReader.Name == "word")
			{ 
				string wordID = xmlTextReader.GetAttribute("id");
				string textTranslated = xmlTextReader.GetAttribute("text");

				if (!string.IsNullOrEmpty( textTranslated ))
				{
					// Hashtable.Add throws on an id that is already present or on a missing id
					// attribute, so each word id must be unique and set. Entries with empty or
					// missing text are skipped and later count as not found.
					m_textTable.Add(wordID, textTranslated);
				}
			}
		}
		xmlTextReader.Close();

		bool isValid = IsLocalizationValid(text);
		if (!isValid)
		{
			Assert.Throw("Localization is not valid! Maybe, somebody change localization file manually! Ask your lead programmer.");
			m_textTable.Clear();
		}

		if (Application.isPlaying)
		{
			EventLanguageChanged.SafeInvoke();
		}
	}

   /// <summary>
   /// Translate the specified id.
   /// </summary>
   /// <returns>translated text or pattern ">id<".</returns>
   /// <param name="id">Unique id</param>
    public string Translate(string id)
	{
        // The Hashtable indexer yields null for an absent id, which separates a miss from a found
        // word.
        string word = (string)m_textTable[id];
        if (word != null)
		{
            return word;
		}

		Assert.Throw(string.Format("Text '{0}' not found in current localization '{1}'", id, CurrentLanguage));

		// A miss for id "menu_play" returns ">menu_play<".
		return ">" + id + "<";
	}

	public bool HasTranslate(string id)
	{
		// True only for ids with non-empty text in the current table, since empty texts were never
		// added.
		return m_textTable[id] != null;
	}
}
