/*
 * Hosts on a free loopback port, connects a client, sends a command each way and one of the game's
 * commands, prints what each side's handler received and the client's ping, then disconnects.
 */
using System;
using System.Diagnostics;
using System.Threading;
using FenteFen;
using IG.MultiplayerCommands;

namespace Examples
{
	public class CmdSyncGameTime : CmdHandler<CmdSyncGameTimeDesc>
	{
		public override void Execute()
		{
			// The side is told by From alone: a command from sender 1 is printed as received by
			// the client, and one from any other sender as received by the server.
			Console.WriteLine((m_desc.From == 1 ? "Client" : "Server") + " handler received " + m_desc.Name() + " from " + m_desc.From
				+ ": host time " + m_desc.HostTime + ", client time " + m_desc.ClientTime);
			NetworkExample.Handled++;
		}
	}

	public class CmdPVPPlayerScore : CmdHandler<CmdPVPPlayerScoreDesc>
	{
		public override void Execute()
		{
			Console.WriteLine("Client handler received game command " + m_desc.Name() + ": player " + m_desc.PlayerId + " scored " + m_desc.Score);
			NetworkExample.Handled++;
		}
	}

	public class ExampleAdapter : NetworkConnection.INetworkAdapter
	{
		public float GetMaxDelayForPlayer(int playerId) { return 30f; }
		public float GetTimeToPing() { return 1f; }
	}

	public static class NetworkExample
	{
		/// <summary>
		/// Both handlers add to this count, and Run waits until it reaches 3: the client's sync on
		/// the server, plus the server's sync and score on the client. Nothing resets it.
		/// </summary>
		public static int Handled;

		public static void Run()
		{
			CmdDesc.LoadDescs(new MultiplayerCommands());
			// Loads handlers from this assembly, which holds the two handlers above.
			CmdDesc.LoadHandlers(typeof(NetworkExample).Assembly);
			var server = new SocketNetworkConnection(new ExampleAdapter());
			var client = new SocketNetworkConnection(new ExampleAdapter());
			bool pinged = false;
			server.Init();
			client.Init();
			server.EventCmdReceived += cmd => cmd.Handle();
			// `|=` keeps pinged true once any ping answer has arrived, whatever commands come
			// after it.
			client.EventCmdReceived += cmd => pinged |= cmd is CmdPingAnswerDesc;
			client.EventCmdReceived += cmd => cmd.Handle();

			int port = NetUtils.GetFreePort();
			server.StartHost(new HostInfo { HostName = "127.0.0.1", Port = port }, false);
			client.Connect("127.0.0.1", port, false);
			Pump(() => client.State == NetworkState.ClientActive && server.GetServerInfo().Clients.Length == 1, server, client);
			Console.WriteLine("Hosting on port " + port + "; client connected");

			var toServer = CmdDesc.Get<CmdSyncGameTimeDesc>();
			toServer.ClientTime = 1.5f;
			client.Send(toServer);
			var toClient = CmdDesc.Get<CmdSyncGameTimeDesc>();
			toClient.HostTime = 2.5f;
			toClient.ClientTime = 0f;
			server.SendAllClients(toClient);
			var score = CmdDesc.Get<CmdPVPPlayerScoreDesc>();
			score.PlayerId = 2;
			score.Score = 150;
			server.SendAllClients(score);
			// Pump returns after 5 s even if the count or the ping never comes, and Run goes on
			// either way.
			Pump(() => Handled == 3 && pinged, server, client);
			Console.WriteLine("Client ping: " + client.Ping + " ms");

			client.Disconnect();
			server.Disconnect();
			// The condition holds at once, but the do-while in Pump still ticks each side once
			// after Disconnect and before DeInit.
			Pump(() => true, server, client);
			client.DeInit();
			server.DeInit();
		}

		/// <summary>Ticks both sides, as the game's frames do, until the condition holds or 5 s pass.</summary>
		private static void Pump(Func<bool> condition, params NetworkConnection[] connections)
		{
			var watch = Stopwatch.StartNew();
			do
			{
				// Each pass moves both sides on by 0.01 s and sleeps 10 ms, which keeps their time
				// close to wall time. So 5 s allow at most about 500 passes.
				foreach (var connection in connections) connection.Tick(0.01f);
				Thread.Sleep(10);
			} while (!condition() && watch.ElapsedMilliseconds < 5000);
		}
	}
}
