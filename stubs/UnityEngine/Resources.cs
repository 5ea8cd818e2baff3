/*
 * Stand-in for the Unity engine's Resources, TextAsset and WWW. Resources are the files of the
 * "Resources" folder beside the running program, named by their path without extension, as the
 * engine names them. WWW reads local files and file:// addresses (the stand-in's StreamingAssets).
 */
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}

	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object))
			{
				return null;
			}

			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder)
				? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
				: null;
			return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>A loaded asset holds only its text, which the collector frees.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}

	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			try
			{
				text = File.ReadAllText(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
			}
			catch (Exception ex)
			{
				error = ex.Message;
				text = string.Empty;
			}
		}

		public bool isDone
		{
			get { return true; }
		}

		public string error { get; private set; }

		public string text { get; private set; }

		public void Dispose()
		{
		}
	}
}
