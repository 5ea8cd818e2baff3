/*
 * Drives SocketNetworkConnection hosts and clients over loopback: hosting and joining, failed
 * connects, every send form, bad frames, kicks and shutdown, silence timeouts, pings and traffic
 * counters. Most tests start a host with TestNet.Host, join clients with TestNet.Join, wait for a
 * condition with TestNet.Pump over the connections named, and end with TestNet.Close. Several use
 * raw TcpClient or Socket peers that write frames directly: a 4-byte length followed by a packed
 * command, as Frame builds them. The burst test runs in a child process, and the shared
 * TestNet.Handled list collects the commands handlers ran.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using FenteFen;
using Xunit;

namespace Tests.FenteFen
{
	using Assert = Xunit.Assert;

	public class ConnectionTests
	{
		/// <summary>
		/// xUnit makes a new instance per test, so every test here starts with Handled empty.
		/// </summary>
		public ConnectionTests()
		{
			TestNet.Handled.Clear();
		}

		[Fact]
		public void HostAcceptsClientsWithUniqueIdsAndRefusesHostingOnAClient()
		{
			// Handlers are attached before StartHost because ServerInitialized is raised during
			// that call, as the assert right after it shows; a host takes ServerId and LocalId 1.
			var server = new SocketNetworkConnection(new TestAdapter());
			server.Init();
			bool initialized = false;
			var connected = new List<int>();
			server.EventServerInitialized += () => initialized = true;
			server.EventPlayerConnected += client => connected.Add(client.ID);
			TestNet.Init();
			server.StartHost(new HostInfo { Port = NetUtils.GetFreePort() }, false);
			Assert.True(initialized);
			Assert.Equal((NetworkState.ServerActive, 1, 1), (server.State, server.ServerId, server.LocalId));

			bool joined = false;
			var first = new SocketNetworkConnection(new TestAdapter());
			first.Init();
			first.EventConnectedToServer += () => joined = true;
			first.Connect("127.0.0.2", server.GetHostInfo().Port, false);
			var second = TestNet.Join(server);
			Assert.True(TestNet.Pump(() => joined && connected.Count == 2, server, first, second));

			// Client ids must match the PlayerConnected ids, be distinct and never reuse the
			// host's id 1.
			var ids = server.GetServerInfo().Clients.Select(c => c.ID).ToList();
			Assert.Equal(ids.OrderBy(i => i), connected.OrderBy(i => i));
			Assert.DoesNotContain(1, ids);
			Assert.Equal(2, ids.Distinct().Count());
			// A client may not start hosting, and hosting on a taken port throws and leaves the
			// connection in state None, not a server.
			Assert.Throws<HostErrorExeption>(() => first.StartHost(new HostInfo { Port = NetUtils.GetFreePort() }, false));
			var busy = new SocketNetworkConnection(new TestAdapter());
			busy.Init();
			Assert.Throws<HostErrorExeption>(() => busy.StartHost(new HostInfo { Port = server.GetHostInfo().Port }, false));
			Assert.Equal((NetworkState.None, false), (busy.State, busy.IsServer()));
			busy.DeInit();
			TestNet.Close(first, second, server);
		}

		[Fact]
		public void HostOutlivesClientsThatCloseAtOnce()
		{
			// Twenty raw connections closed at once must all be dropped, and the host must still
			// accept and handle a real client afterwards.
			var server = TestNet.Host();
			for (int i = 0; i < 20; i++)
			{
				new TcpClient("127.0.0.1", server.GetHostInfo().Port).Close();
			}
			Assert.True(TestNet.Pump(() => server.GetServerInfo().Clients.Length == 0, server));
			var client = TestNet.Join(server);
			client.Send(TestNet.Chat("still here"));
			Assert.True(TestNet.Pump(() => TestNet.Handled.Count == 1, server, client));
			TestNet.Close(client, server);
		}

		[Fact]
		public void ConnectingFailsOnAClosedPortAnUnknownHostOrAHostThatNeverAccepts()
		{
			var client = new SocketNetworkConnection(new TestAdapter());
			client.Init();
			bool failed = false;
			client.EventFailedToConnect += () => failed = true;
			// A free port has no listener, so the failure arrives later and needs pumping.
			client.Connect("127.0.0.1", NetUtils.GetFreePort(), false);
			Assert.True(TestNet.Pump(() => failed, client));
			Assert.Equal(NetworkState.None, client.State);

			failed = false;
			// An .invalid name never resolves, so failed is already true when Connect returns,
			// with no pumping.
			client.Connect("no-such-host.invalid", 7777, false);
			Assert.True(failed);
			Assert.Equal(NetworkState.None, client.State);

			// A full backlog leaves further connects pending: Connect gives up after its 5 s.
			using (var listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				listener.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				listener.Listen(0);
				var waiting = new List<Socket>();
				// Nothing accepts, so connects are added until one does not finish within 300 ms,
				// which means the backlog is full, or ten are pending.
				do waiting.Add(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
				while (waiting.Count < 10 && waiting.Last().ConnectAsync((IPEndPoint)listener.LocalEndPoint).Wait(300));
				failed = false;
				// Connect runs on another task so the test can bound its blocking at 8 s.
				var connecting = Task.Run(() => client.Connect("127.0.0.1", listener.LocalEndPoint.Port(), false));
				Assert.True(connecting.Wait(8000));
				Assert.True(TestNet.Pump(() => failed && client.State == NetworkState.None, client));
				waiting.ForEach(s => s.Dispose());
			}
			client.DeInit();
		}

		[Fact]
		public void CommandsReachEachSideInEverySendForm()
		{
			var server = TestNet.Host();
			var a = TestNet.Join(server);
			var b = TestNet.Join(server);
			int idA = TestNet.IdOn(server, a);
			int idB = TestNet.IdOn(server, b);
			var got = new List<string>();
			var sent = new List<string>();
			foreach (var (connection, who) in new[] { (server, "server"), (a, "a"), (b, "b") })
			{
				connection.EventCmdReceived += cmd => { if (cmd is CmdChatDesc chat) got.Add(who + " < " + chat.From + ":" + chat.Text); };
				connection.EventCmdSended += (cmd, to) => { if (cmd is CmdChatDesc chat) sent.Add(who + " > " + to + ":" + chat.Text); };
			}

			// Six sends: client to host, host to one client, to a list holding itself, to all
			// clients, to a ClientInfo and to itself.
			a.Send(TestNet.Chat("from a"));
			server.Send(TestNet.Chat("to b"), idB);
			server.Send(TestNet.Chat("to list"), new List<int> { idA, server.LocalId });
			server.SendAllClients(TestNet.Chat("to all"));
			server.Send(TestNet.Chat("to info"), server.GetServerInfo()[idA]);
			server.Send(TestNet.Chat("to self"), server.LocalId);

			Assert.True(TestNet.Pump(() => got.Count == 8, server, a, b));
			// Eight arrivals: host sends carry From 1 and the client's carries idA; ordinal
			// sorting makes delivery order irrelevant.
			Assert.Equal(new[] { "a < 1:to all", "a < 1:to info", "a < 1:to list", "b < 1:to all", "b < 1:to b",
				"server < 1:to list", "server < 1:to self", "server < " + idA + ":from a" }, got.OrderBy(s => s, StringComparer.Ordinal));
			Assert.Equal(8, TestNet.Handled.Count);
			// Sending to its own LocalId alone raises no sent event, while the same id inside a
			// list does, and the client's send shows target 1.
			Assert.Equal(new[] { "a > 1:from a", "server > 1:to list", "server > " + idA + ":to all", "server > " + idA + ":to info",
				"server > " + idA + ":to list", "server > " + idB + ":to all", "server > " + idB + ":to b" }, sent.OrderBy(s => s, StringComparer.Ordinal));
			TestNet.Close(a, b, server);
		}

		[Fact]
		public void UnknownShortOrLongDataGetsTheSenderKicked()
		{
			var server = TestNet.Host();
			var disconnected = new List<int>();
			server.EventPlayerDisconnected += disconnected.Add;
			// Each frame must get its raw sender kicked: two hand-written byte frames, a valid
			// chat with one extra byte, and a packed CmdSyncGameTimeDesc.
			var frames = new[]
			{
				new byte[] { 4, 0, 0, 0, 0x0F, 0x27, 0, 0 },
				new byte[] { 2, 0, 0, 0, 1, 2 },
				Frame(CmdDesc.Pack(TestNet.Chat("x"), out _).Concat(new byte[] { 7 }).ToArray()),
				Frame(CmdDesc.Pack(CmdDesc.Get<CmdSyncGameTimeDesc>(), out _)),
			};
			foreach (var frame in frames)
			{
				using (var raw = new TcpClient("127.0.0.1", server.GetHostInfo().Port))
				{
					// Waits until the host lists this peer before writing, so the kick is what
					// empties the list.
					Assert.True(TestNet.Pump(() => server.GetServerInfo().Clients.Length == 1, server));
					raw.GetStream().Write(frame, 0, frame.Length);
					// The timeout keeps Read from hanging; a Read of 0 means the host closed the
					// connection.
					raw.ReceiveTimeout = 5000;
					Assert.True(TestNet.Pump(() => server.GetServerInfo().Clients.Length == 0, server));
					Assert.Equal(0, raw.GetStream().Read(new byte[64], 0, 64));
				}
			}
			Assert.Equal(4, disconnected.Count);
			Assert.Empty(TestNet.Handled);
			TestNet.Close(server);
		}

		/// <summary>
		/// Prefixes a packed message with its length as 4 bytes in the machine's byte order.
		/// </summary>
		private static byte[] Frame(byte[] message)
		{
			return BitConverter.GetBytes(message.Length).Concat(message).ToArray();
		}

		[Fact]
		public void ClientPingsOnConnectAndEveryTimeToPing()
		{
			var server = TestNet.Host();
			// TimeToPing 0.5 s makes the later Tick(0.6f) send a second ping.
			var adapter = new TestAdapter { TimeToPing = 0.5f };
			var client = new SocketNetworkConnection(adapter);
			client.Init();
			int answers = 0;
			client.EventCmdReceived += cmd => { if (cmd is CmdPingAnswerDesc) answers++; };
			client.Connect("127.0.0.1", server.GetHostInfo().Port, false);
			Assert.True(TestNet.Pump(() => client.State == NetworkState.ClientActive, client));
			// Sleeping 200 ms before the host is pumped stretches the first ping, so Ping must be
			// at least 90; the second, answered at once, must stay under 90.
			Thread.Sleep(200);
			Assert.True(TestNet.Pump(() => answers == 1, server, client));
			Assert.InRange(client.Ping, 90, 2000);

			client.Tick(0.6f);
			Assert.True(TestNet.Pump(() => answers == 2, server, client));
			Assert.InRange(client.Ping, 0, 89);
			TestNet.Close(client, server);
		}

		[Fact]
		public void KickDisconnectAndShutdownRaiseTheirEvents()
		{
			var server = TestNet.Host();
			var disconnected = new List<int>();
			server.EventPlayerDisconnected += disconnected.Add;
			var kicked = TestNet.Join(server);
			var leaving = TestNet.Join(server);
			var staying = TestNet.Join(server);
			var lostServer = new List<string>();
			kicked.EventDisconnectedFromServer += () => lostServer.Add("kicked");
			leaving.EventDisconnectedFromServer += () => lostServer.Add("leaving");
			staying.EventDisconnectedFromServer += () => lostServer.Add("staying");
			bool shutdown = false;
			server.EventServerShutdown += () => shutdown = true;

			int kickedId = TestNet.IdOn(server, kicked);
			// A kick and a voluntary leave must each raise DisconnectedFromServer on that client
			// and PlayerDisconnected on the host.
			server.Kick(kickedId);
			leaving.Disconnect();
			Assert.True(TestNet.Pump(() => disconnected.Count == 2 && lostServer.Count == 2, server, kicked, leaving));
			Assert.Contains(kickedId, disconnected);
			Assert.Equal(NetworkState.None, leaving.State);

			// Shutting the host down raises ServerShutdown, drops the remaining client and gives
			// the third PlayerDisconnected.
			server.Disconnect();
			Assert.True(TestNet.Pump(() => shutdown && lostServer.Contains("staying"), server, staying));
			Assert.Equal(3, disconnected.Count);
			TestNet.Close(kicked, leaving, staying, server);
		}

		[Fact]
		public void AKickCrossingTheClientsDisconnectStillRaisesDisconnectedFromServer()
		{
			var server = TestNet.Host();
			var client = TestNet.Join(server);
			bool lost = false;
			client.EventDisconnectedFromServer += () => lost = true;
			var closing = new ManualResetEventSlim();
			var disconnected = new ManualResetEventSlim();
			// Holds the client's receive thread inside its own Close of the kicked connection until Disconnect has run.
			string closedByServer = "Closing connection " + client.GetClientInfo().ID + ": Closed by the other side";
			// Set tells the test the receive thread is inside Close; the 300 ms Wait frees that
			// thread even if Disconnect does not return while it is held.
			Action<string, UnityEngine.Object, UnityEngine.LogType> hold = (message, context, type) =>
			{
				if (message.Contains(closedByServer))
				{
					closing.Set();
					disconnected.Wait(300);
				}
			};
			UnityEngine.Debug.EventLog += hold;
			try
			{
				server.Kick(TestNet.IdOn(server, client));
				Assert.True(closing.Wait(5000));
				client.Disconnect();
				disconnected.Set();
			}
			finally
			{
				UnityEngine.Debug.EventLog -= hold;
			}
			Assert.True(TestNet.Pump(() => lost, server, client));
			TestNet.Close(client, server);
		}

		[Fact]
		public void TickKicksAPeerSilentTooLong()
		{
			// With MaxDelay 0.5, the two 0.4 s ticks below, 0.8 s without pumping, are enough for
			// the host to kick the client.
			var server = TestNet.Host(new TestAdapter { MaxDelay = 0.5f });
			var client = TestNet.Join(server);
			bool lost = false;
			client.EventDisconnectedFromServer += () => lost = true;
			Assert.True(TestNet.Pump(() => server.NetworkTraffic.GetTraffic(typeof(CmdPingDesc)).m_receivedCount == 1, server));
			// The delay controller gives 0 both ways for the host's own id and -1 for an unknown
			// id 99.
			Assert.Equal((0f, 0f, -1f), (server.DelayController.GetPlayerDelayIn(server.ServerId), server.DelayController.GetPlayerDelayOut(server.ServerId), server.DelayController.GetPlayerDelayIn(99)));
			server.Tick(0.4f);
			server.Tick(0.4f);
			Assert.True(TestNet.Pump(() => lost, server, client));
			TestNet.Close(client, server);
		}

		[Fact]
		public void TrafficCountsPacketsAndBytesEachWay()
		{
			var server = TestNet.Host();
			var client = TestNet.Join(server);
			Assert.True(TestNet.Pump(() => server.NetworkTraffic.GetTraffic(typeof(CmdPingDesc)).m_receivedCount == 1, server, client));
			// len is the packed size alone, so the byte counts exclude the 4-byte length prefix.
			CmdDesc.Pack(TestNet.Chat("count me"), out int len);
			client.Send(TestNet.Chat("count me"));
			client.Send(TestNet.Chat("count me"));
			Assert.True(TestNet.Pump(() => TestNet.Handled.Count == 2, server, client));

			var received = server.NetworkTraffic.GetTraffic(typeof(CmdChatDesc));
			var sent = client.NetworkTraffic.GetTraffic(typeof(CmdChatDesc));
			Assert.Equal((2, 2 * len), (received.m_receivedCount, received.m_receivedBytes));
			Assert.Equal((2, 2 * len), (sent.m_sendedCount, sent.m_sendedBytes));
			// Three packets each way: the client's connect ping plus two chats.
			Assert.StartsWith("Received: 3 packets", server.NetworkTraffic.GetRecievedInfo());
			Assert.StartsWith("Sended: 3 packets", client.NetworkTraffic.GetSendedInfo());
			Assert.NotEqual("0 Bytes / sec", client.NetworkTraffic.GetBandwidthOutInfo());
			// A 6 s tick with nothing sent brings outgoing bandwidth back to 0.
			client.NetworkTraffic.Tick(6f);
			Assert.Equal("0 Bytes / sec", client.NetworkTraffic.GetBandwidthOutInfo());
			TestNet.Close(client, server);
		}

		[Fact]
		public void AMultithreadedHostTakesAFastBurstWithoutOverflowingItsStack()
		{
			using (var child = Program.StartChild("stream"))
			{
				// Reading stderr asynchronously before waiting keeps a full pipe from stalling the
				// child, and the text goes into the failure message.
				var output = child.StandardError.ReadToEndAsync();
				Assert.True(child.WaitForExit(60000));
				Assert.True(child.ExitCode == 0, "exit code " + child.ExitCode + " " + output.Result);
			}
		}

		/// <summary>In a child process: 512 MB of 16 KB commands to a multithreaded host; 0 once all are received.</summary>
		public static int StreamABurstToAMultithreadedHost()
		{
			TestNet.Init();
			var server = new SocketNetworkConnection(new TestAdapter());
			server.Init();
			int received = 0;
			// A multithreaded host may raise EventCmdReceived from several threads, hence
			// Interlocked; each cmd goes back to the pool.
			server.EventCmdReceived += cmd => { Interlocked.Increment(ref received); cmd.ReturnToPool(); };
			server.StartHost(new HostInfo { Port = NetUtils.GetFreePort() }, true);
			var frame = Frame(CmdDesc.Pack(TestNet.Chat(new string('x', 16 * 1024)), out _));
			// One burst is 1024 frames in a row; written 32 times it gives 32 × 1024 commands.
			var burst = Enumerable.Repeat(frame, 1024).SelectMany(b => b).ToArray();
			using (var raw = new TcpClient("127.0.0.1", server.GetHostInfo().Port))
			{
				for (int i = 0; i < 32; i++)
				{
					raw.GetStream().Write(burst, 0, burst.Length);
				}
				var watch = Stopwatch.StartNew();
				// Writes block while the host falls behind, so this 30 s wait starts only once all
				// data is handed to the socket.
				while (received < 32 * 1024 && watch.ElapsedMilliseconds < 30000)
				{
					Thread.Sleep(10);
				}
			}
			return received == 32 * 1024 ? 0 : 1;
		}

		[Fact]
		public void SendingToAPeerThatNeverReadsDoesNotBlock()
		{
			var server = TestNet.Host();
			using (var raw = new TcpClient("127.0.0.1", server.GetHostInfo().Port))
			{
				Assert.True(TestNet.Pump(() => server.GetServerInfo().Clients.Length == 1, server));
				int id = server.GetServerInfo().Clients[0].ID;
				// 1024 chats of 16 KB, about 16 MB, far more than loopback socket buffers usually
				// hold, must all be sent within 10 s though the peer never reads.
				string text = new string('x', 16 * 1024);
				var sending = Task.Run(() =>
				{
					for (int i = 0; i < 1024; i++)
					{
						server.Send(TestNet.Chat(text), id);
					}
				});
				Assert.True(sending.Wait(10000));
			}
			TestNet.Close(server);
		}
	}
}
