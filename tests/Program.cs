/*
 * Entry of the test assembly when a test starts it as a child process, for what ends the process
 * (a crash report, a stack overflow). Under the test runner, Main is not used.
 */
using System;
using System.Diagnostics;
using UnityEngine;

namespace Tests
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 2 && args[0] == "crash")
			{
				Application.persistentDataPath = args[1];
				CrashReporter.InitInstance();
				new GameObject("Thrower").AddComponent<Thrower>();
				EngineHost.RunFrame();
				return 0;
			}
			if (args.Length == 1 && args[0] == "stream")
			{
				return FenteFen.ConnectionTests.StreamABurstToAMultithreadedHost();
			}
			return 2;
		}

		/// <summary>Starts this assembly as a child process with the given arguments, its output redirected.</summary>
		public static Process StartChild(params string[] args)
		{
			var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			start.ArgumentList.Add(typeof(Program).Assembly.Location);
			foreach (var arg in args) start.ArgumentList.Add(arg);
			return Process.Start(start);
		}

		private class Thrower : MonoBehaviour
		{
			private void Update()
			{
				throw new InvalidOperationException("boom in Update");
			}
		}
	}
}
