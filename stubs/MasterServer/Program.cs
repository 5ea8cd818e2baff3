/*
 * Runs the master server stand-in until Ctrl+C:
 * dotnet run --project stubs/MasterServer -- [port] [listen address] [HTTP server URL]
 */
using System;
using System.Threading;
using UnityEngine;

namespace MasterServerStandIn
{
	/// <summary>
	/// Echoes master-server-tagged logs and errors; Ctrl+C is cancelled so the server is disposed
	/// on exit.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var settings = MasterServerSettings.FromArgs(args);
			Application.logMessageReceived += (message, stackTrace, type) =>
			{
				if (message.StartsWith("[" + MasterServer.LogLayer + "]") || type == LogType.Error || type == LogType.Exception)
					Console.WriteLine(message);
			};

			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			using (MasterServer.Start(settings))
			{
				Console.WriteLine("Master server listening on " + settings.ListenAddress + ":" + settings.Port + " (protocol version "
					+ FenteFen.CmdDesc.Version + "); Ctrl+C stops it");
				stop.Wait();
			}
		}
	}
}
