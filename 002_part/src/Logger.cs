/*
 * Every public overload ends in Write, which picks the UnityEngine.Debug call by level. Overloads
 * that take a layer prefix the message, so Log("Net", "up") writes "[Net] up" as a plain log.
 */
using System.Diagnostics;

namespace SM_Core
{
	/// <summary>
	/// Writes a message through UnityEngine.Debug, headed by its layer ("[layer] message"), at the
	/// Unity log level of its LogType.
	/// </summary>
	public static class Logger
	{
		[DebuggerStepThrough]
		public static void Log(string layer, string message)
		{
			Log(layer, message, LogType.DebugLog);
		}

		[DebuggerStepThrough]
		public static void Log(string layer, string message, LogType logType)
		{
			Write("[" + layer + "] " + message, logType);
		}

		/// <summary>
		/// Without a layer the text goes out with no prefix, so LogWarning("x") and LogWarning("",
		/// "x") differ: the second writes "[] x".
		/// </summary>
		[DebuggerStepThrough]
		public static void LogWarning(string message)
		{
			Write(message, LogType.Warning);
		}

		[DebuggerStepThrough]
		public static void LogWarning(string layer, string message)
		{
			Log(layer, message, LogType.Warning);
		}

		[DebuggerStepThrough]
		public static void LogError(string message)
		{
			Write(message, LogType.Error);
		}

		[DebuggerStepThrough]
		public static void LogError(string layer, string message)
		{
			Log(layer, message, LogType.Error);
		}

		[DebuggerStepThrough]
		private static void Write(string message, LogType logType)
		{
			switch (logType)
			{
				case LogType.Error:
					UnityEngine.Debug.LogError(message);
					break;
				case LogType.Warning:
					UnityEngine.Debug.LogWarning(message);
					break;
				// DebugLog and any other value fall back to a plain log.
				default:
					UnityEngine.Debug.Log(message);
					break;
			}
		}
	}
}
