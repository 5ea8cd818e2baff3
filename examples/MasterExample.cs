/*
 * With the master server stand-in running (dotnet run --project stubs/MasterServer), starts the
 * master-server client with a small adapter, registers an IGHostInfo, polls the host list, finds
 * the game, prints each answer and stops.
 */
using System;
using System.Diagnostics;
using System.Threading;
using FenteFen;
using IG.MultiplayerCommands;
using SM_MasterServer;

namespace Examples
{
	public class ArenaAdapter : MasterServerClient.IAdapter
	{
		public float GetMaxDelayForPlayer(int playerId) { return 30f; }
		public float GetTimeToPing() { return 5f; }
		public int GetPlayersCount() { return 1; }
		public int GetPlayersLimit() { return 2; }
		public int GetCurrentGameType() { return 1; }
	}

	public static class MasterExample
	{
		public static int Run(int port)
		{
			CmdDesc.LoadDescs(new MultiplayerCommands());
			bool started = false, failed = false, registered = false;
			HostInfo found = null;
			MasterServerClient.Port = port;
			MasterServerClient.EventClientStarted = () => started = true;
			MasterServerClient.EventClientConnectFailed = () => failed = true;
			MasterServerClient.EventOldVersion = () => failed = true;
			MasterServerClient.EventRegisterHostSuccess = url => { registered = true; Console.WriteLine("Host registered; HTTP server: " + url); };
			MasterServerClient.EventRegisterHostReject = () => { failed = true; Console.WriteLine("Host registration rejected"); };
			MasterServerClient.EventGameFound = info => found = info;
			MasterServerClient.EventGameNotFound = () => failed = true;

			MasterServerClient.Start(new ArenaAdapter());
			MasterServerClient.RegisterHost(new IGHostInfo { HostName = "my-arena", Port = 7777, ArenaType = 3, GameType = 1 });
			if (!Wait(() => registered || failed) || !started)
			{
				Console.WriteLine("No master server on port " + port + ": start it first with dotnet run --project stubs/MasterServer");
				MasterServerClient.Stop();
				return 1;
			}

			// A frame as long as HostDataUpdateTime sends the host's players count and limit: a host with room can be found.
			MasterServerClient.Update(MasterServerClient.HostDataUpdateTime);
			MasterServerClient.StartRequiringHostList();
			Wait(() => MasterServerClient.PollHostList().Length > 0);
			foreach (var host in MasterServerClient.PollHostList())
			{
				var arena = (IGHostInfo)host;
				Console.WriteLine("Host list: " + arena.HostName + ":" + arena.Port + ", arena " + arena.ArenaType + ", game type " + arena.GameType);
			}

			MasterServerClient.FindGame(1, "token");
			Wait(() => found != null || failed);
			Console.WriteLine(found != null ? "Game found: " + found.HostName + ":" + found.Port : "No game found");

			MasterServerClient.UnregisterHost();
			MasterServerClient.Stop();
			return found != null ? 0 : 1;
		}

		/// <summary>Updates the client, as the game's frames do, until the condition holds or 5 s pass.</summary>
		private static bool Wait(Func<bool> condition)
		{
			var watch = Stopwatch.StartNew();
			while (!condition() && watch.ElapsedMilliseconds < 5000)
			{
				MasterServerClient.Update(0.1f);
				Thread.Sleep(100);
			}
			return condition();
		}
	}
}
