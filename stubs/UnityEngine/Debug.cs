/*
 * Stand-in for the Unity engine's Debug log. Each log raises Debug.EventLog (which the engine
 * itself lacks; LogContainer listens to it) and the engine's log callback,
 * Application.logMessageReceived, with a stack trace in the engine's "(at file:line)" form.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static event Action<string, Object, LogType> EventLog;

		[DebuggerStepThrough]
		public static void Log(object message)
		{
			Write(LogType.Log, message, null);
		}

		[DebuggerStepThrough]
		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message, null);
		}

		[DebuggerStepThrough]
		public static void LogError(object message)
		{
			Write(LogType.Error, message, null);
		}

		[DebuggerStepThrough]
		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message, context);
		}

		[DebuggerStepThrough]
		public static void LogAssert(object message, Object context)
		{
			Write(LogType.Assert, message, context);
		}

		/// <summary>Gives the text a log entry shows: its message without trailing line breaks.</summary>
		public static string PrepareMessage(string message)
		{
			return message == null ? string.Empty : message.TrimEnd('\r', '\n');
		}

		internal static void LogException(Exception exception)
		{
			string message = exception.GetType().Name + ": " + exception.Message;
			Application.RaiseLog(message, FormatStackTrace(new StackTrace(exception, true)), LogType.Exception);
		}

		[DebuggerStepThrough]
		private static void Write(LogType logType, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (EventLog != null)
			{
				EventLog(text, context, logType);
			}
			Application.RaiseLog(text, FormatStackTrace(new StackTrace(1, true)), logType);
		}

		private static string FormatStackTrace(StackTrace stackTrace)
		{
			var sb = new StringBuilder();
			foreach (var frame in stackTrace.GetFrames())
			{
				var method = frame.GetMethod();
				if (method == null || method.DeclaringType == typeof(Debug))
				{
					continue;
				}
				sb.Append(method.DeclaringType == null ? string.Empty : method.DeclaringType.FullName).Append(':').Append(method.Name).Append("()");
				if (frame.GetFileName() != null)
				{
					sb.Append(" (at ").Append(frame.GetFileName().Replace('\\', '/')).Append(':').Append(frame.GetFileLineNumber()).Append(')');
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}
