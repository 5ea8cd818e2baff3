using System;
using UnityEngine;

/// <summary>
/// Relays the engine's log callback (every log, engine exceptions and asserts included, with the
/// engine's stack trace text) to EventLog.
/// </summary>
public static class UnityLogHandler
{
	public static event Action<string, string, LogType> EventLog;

	static UnityLogHandler()
	{
		Application.logMessageReceived += OnLog;
	}

	private static void OnLog(string message, string stackTrace, LogType type)
	{
		EventLog.SafeInvoke(message, stackTrace, type);
	}
}
