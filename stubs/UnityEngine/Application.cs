/*
 * Stand-in for the Unity engine's Application, PlayerPrefs (kept in memory), Profiler and Time.
 * The stand-in plays an Android device: platform is Android. Folders lie beside the running
 * program; the host may point persistentDataPath elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	/// <summary>
	/// Lists far fewer languages than Unity's enum, so from English on the numbers differ from
	/// Unity's, and a culture outside this list gives Unknown where Unity would name it.
	/// </summary>
	public enum SystemLanguage
	{
		Afrikaans,
		Arabic,
		Basque,
		Belarusian,
		Bulgarian,
		Catalan,
		Chinese,
		English,
		French,
		German,
		Italian,
		Japanese,
		Korean,
		Portuguese,
		Russian,
		Spanish,
		Unknown
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>The engine's log callback.</summary>
		public static event LogCallback logMessageReceived;

		private static string sm_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(sm_persistentDataPath);
				return sm_persistentDataPath;
			}
			set { sm_persistentDataPath = value; }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static SystemLanguage systemLanguage { get; set; } = LanguageOf(CultureInfo.CurrentUICulture);

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isWebPlayer
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			var callback = logMessageReceived;
			if (callback != null)
			{
				callback(condition, stackTrace, type);
			}
		}

		private static SystemLanguage LanguageOf(CultureInfo culture)
		{
			SystemLanguage language;
			while (!culture.IsNeutralCulture && !culture.Equals(culture.Parent))
			{
				culture = culture.Parent;
			}
			return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
		}
	}

	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> sm_values = new Dictionary<string, object>();

		public static void DeleteKey(string key) { sm_values.Remove(key); }
		public static void DeleteAll() { sm_values.Clear(); }
		public static bool HasKey(string key) { return sm_values.ContainsKey(key); }

		/// <summary>Values live in memory for the life of the process: nothing to write.</summary>
		public static void Save() { }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetFloat(string key, float value) { sm_values[key] = value; }
		public static void SetInt(string key, int value) { sm_values[key] = value; }
		public static void SetString(string key, string value) { sm_values[key] = value; }

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return sm_values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}
	}

	public static class Profiler
	{
		/// <summary>
		/// These read the .NET garbage collector's figures, capped at uint.MaxValue, not the
		/// engine's own memory counters as Unity's Profiler does.
		/// </summary>
		public static uint usedHeapSize
		{
			get { return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().HeapSizeBytes); }
		}

		public static uint GetMonoHeapSize()
		{
			return (uint)Math.Min(uint.MaxValue, GC.GetGCMemoryInfo().TotalCommittedBytes);
		}

		public static uint GetMonoUsedSize()
		{
			return (uint)Math.Min(uint.MaxValue, GC.GetTotalMemory(false));
		}
	}

	public static class Time
	{
		/// <summary>
		/// The stopwatch starts when this static field is initialized, not at player start as
		/// Unity's clock does.
		/// </summary>
		private static readonly Stopwatch sm_sinceStartup = Stopwatch.StartNew();

		public static float realtimeSinceStartup
		{
			get { return (float)sm_sinceStartup.Elapsed.TotalSeconds; }
		}
	}
}
