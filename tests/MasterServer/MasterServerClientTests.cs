/*
 * Drives the static MasterServerClient against a master server started in process on a free port,
 * recording each client event as a string in a locked list. Expect calls Update until a given
 * string appears or 5 s pass and then removes it, so the same event can be awaited again later and
 * any leftovers appear in the failure message. The constructor resets the client's static port,
 * update intervals and event hooks for each test, and Dispose stops the client and the server. The
 * client's state is static and shared across tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FenteFen;
using IG.MultiplayerCommands;
using MasterServerStandIn;
using SM_MasterServer;
using SM_MasterServerCommands;
using Xunit;

namespace Tests.MasterServer
{
	using Assert = Xunit.Assert;
	using StandIn = MasterServerStandIn.MasterServer;

	public class MasterServerClientTests : IDisposable
	{
		/// <summary>
		/// Its counts and game type are mutable, and tests change them between updates to alter
		/// what the client reports.
		/// </summary>
		private class Adapter : MasterServerClient.IAdapter
		{
			public int PlayersCount = 1;
			public int PlayersLimit = 4;
			public int GameType = 2;

			public float GetMaxDelayForPlayer(int playerId) { return 30f; }
			public float GetTimeToPing() { return 0f; }
			public int GetPlayersCount() { return PlayersCount; }
			public int GetPlayersLimit() { return PlayersLimit; }
			public int GetCurrentGameType() { return GameType; }
		}

		private readonly List<string> m_events = new List<string>();
		private readonly Adapter m_adapter = new Adapter();
		private readonly int m_port = NetUtils.GetFreePort();
		private StandIn m_server;
		private HostInfo m_found;
		private List<IpAddres> m_hostsFound;

		public MasterServerClientTests()
		{
			m_server = StandIn.Start(new MasterServerSettings { Port = m_port, HttpServerUrl = "http://stats.test/" });
			MasterServerClient.Port = m_port;
			// With 1 s intervals, one call to Update with HostDataUpdateTime advances exactly one
			// interval.
			MasterServerClient.HostListUpdateTime = 1f;
			MasterServerClient.HostDataUpdateTime = 1f;
			MasterServerClient.EventClientStarted = () => Add("started");
			MasterServerClient.EventClientConnectFailed = () => Add("connect failed");
			MasterServerClient.EventClientRestored = () => Add("restored");
			MasterServerClient.EventClientStopped = () => Add("stopped");
			MasterServerClient.EventConnectionLost = () => Add("lost");
			MasterServerClient.EventOldVersion = () => Add("old version");
			MasterServerClient.EventRegisterHostSuccess = url => Add("registered " + url);
			MasterServerClient.EventRegisterHostReject = () => Add("rejected");
			MasterServerClient.EventGameFound = info => { m_found = info; Add("found"); };
			MasterServerClient.EventGameNotFound = () => Add("not found");
			MasterServerClient.EventHostsFound = hosts => { m_hostsFound = hosts.ToList(); Add("hosts found"); };
		}

		private void Add(string ev)
		{
			// Every read and write of m_events goes through this lock.
			lock (m_events) m_events.Add(ev);
		}

		private bool Has(string ev)
		{
			lock (m_events) return m_events.Contains(ev);
		}

		public void Dispose()
		{
			MasterServerClient.Stop();
			if (m_server != null) m_server.Dispose();
		}

		private void Expect(string ev)
		{
			var watch = Stopwatch.StartNew();
			while (!Has(ev) && watch.ElapsedMilliseconds < 5000)
			{
				MasterServerClient.Update(0f);
				Thread.Sleep(5);
			}
			lock (m_events)
			{
				// Remove returns false when the event never arrived. The message then lists
				// everything that was recorded.
				Assert.True(m_events.Remove(ev), "no '" + ev + "' in: " + string.Join(", ", m_events));
			}
		}

		private static IGHostInfo Arena()
		{
			return new IGHostInfo { HostName = "arena.local", Port = 7000, ArenaType = 4, GameType = 2 };
		}

		private void StartAndRegister()
		{
			MasterServerClient.Start(m_adapter);
			// RegisterHost is called before "started" is awaited, so registration is requested
			// while the connection is still being made.
			MasterServerClient.RegisterHost(Arena());
			Expect("started");
			Expect("registered http://stats.test/");
			// Advancing one full interval makes the client send the adapter's host data once.
			MasterServerClient.Update(MasterServerClient.HostDataUpdateTime);
		}

		[Fact]
		public void StartsStopsAndReportsAMissingServer()
		{
			MasterServerClient.Start(m_adapter);
			Expect("started");
			MasterServerClient.Stop();
			Expect("stopped");

			// No server listens on a newly picked free port, so the next start reports a failed
			// connection.
			MasterServerClient.Port = NetUtils.GetFreePort();
			MasterServerClient.Start(m_adapter);
			Expect("connect failed");
		}

		[Fact]
		public void AnOlderClientIsToldItsVersionIsOld()
		{
			int port = NetUtils.GetFreePort();
			var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			start.ArgumentList.Add(typeof(StandIn).Assembly.Location);
			start.ArgumentList.Add(port.ToString());
			// Runs the server assembly as a separate dotnet process on its own port, and waits up
			// to 30 s for its first output line, which must contain "listening".
			var child = Process.Start(start);
			try
			{
				var listening = child.StandardOutput.ReadLineAsync();
				Assert.True(listening.Wait(30000));
				Assert.Contains("listening", listening.Result);
				// The client reports version 1 against the server's 2. The finally block puts 2
				// back, because Version is static and other tests expect it.
				CmdDesc.Version = 1;
				MasterServerClient.Port = port;
				MasterServerClient.Start(m_adapter);
				Expect("old version");
				Assert.False(Has("started"));
			}
			finally
			{
				CmdDesc.Version = 2;
				child.Kill();
				child.Dispose();
			}
		}

		[Fact]
		public void RegistersWhileConnectingRejectsASecondHostAndUpdatesHostData()
		{
			// With 4 of 4 players the host counts as full, so the first search finds nothing.
			// After dropping to 3 and pushing one interval of host data, the same search finds it.
			m_adapter.PlayersCount = 4;
			StartAndRegister();
			MasterServerClient.RegisterHost(Arena());
			Expect("rejected");

			MasterServerClient.FindGame(1, "token");
			Expect("not found");
			m_adapter.PlayersCount = 3;
			MasterServerClient.Update(MasterServerClient.HostDataUpdateTime);
			MasterServerClient.FindGame(1, "token");
			Expect("found");
			var found = Assert.IsType<IGHostInfo>(m_found);
			Assert.Equal(("arena.local", 7000, 4, 2), (found.HostName, found.Port, found.ArenaType, found.GameType));

			// Once unregistered, the host is no longer offered.
			MasterServerClient.UnregisterHost();
			MasterServerClient.FindGame(1, "token");
			Expect("not found");
		}

		[Fact]
		public void PollsTheHostListOfItsGameType()
		{
			StartAndRegister();
			MasterServerClient.StartRequiringHostList();
			var watch = Stopwatch.StartNew();
			// Each update advances 0.1 s, so about ten passes cover one 1 s host-list interval.
			while (MasterServerClient.PollHostList().Length == 0 && watch.ElapsedMilliseconds < 5000)
			{
				MasterServerClient.Update(0.1f);
				Thread.Sleep(5);
			}
			var host = Assert.IsType<IGHostInfo>(Assert.Single(MasterServerClient.PollHostList()));
			Assert.Equal(("arena.local", 4, 2), (host.HostName, host.ArenaType, host.GameType));

			// Switching the adapter to game type 5 makes the polled list drop the host of type 2.
			m_adapter.GameType = 5;
			watch.Restart();
			while (MasterServerClient.PollHostList().Length != 0 && watch.ElapsedMilliseconds < 5000)
			{
				MasterServerClient.Update(0.1f);
				Thread.Sleep(5);
			}
			Assert.Empty(MasterServerClient.PollHostList());
		}

		private static byte[] Frame(CmdDesc desc)
		{
			byte[] packed = CmdDesc.Pack(desc, out int len);
			desc.ReturnToPool();
			// Prefixes the packed bytes with len as a 4-byte integer in machine byte order.
			return BitConverter.GetBytes(len).Concat(packed).ToArray();
		}

		[Fact]
		public void FindsHostsByPingLowestFirstAndStopsWhenCancelled()
		{
			StartAndRegister();
			using (var other = new TcpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
			{
				other.Connect(IPAddress.Loopback, m_port);
				var register = CmdDesc.Get<CmdRegisterHostDesc>();
				register.HostInfo = new IGHostInfo { HostName = "other", Port = 7001, GameType = 2 };
				var update = CmdDesc.Get<CmdUpdateHostDesc>();
				update.PlayersCount = 0;
				update.PlayersLimit = 2;
				byte[] frames = Frame(register).Concat(Frame(update)).ToArray();
				other.GetStream().Write(frames, 0, frames.Length);
				// Gives the server time to handle both frames before the searches.
				Thread.Sleep(200);

				var local = IpAddres.Parse("127.0.0.1");
				var second = IpAddres.Parse("127.0.0.2");
				MasterServerClient.FindGame(1, "token");
				Expect("found");
				MasterServerClient.FindGameByPing(1, "token", new Dictionary<IpAddres, int> { { local, 50 }, { second, 10 } });
				Expect("hosts found");
				Assert.Equal(new[] { "127.0.0.2", "127.0.0.1" }, m_hostsFound.Select(a => a.ToString()));
				MasterServerClient.FindGameByPing(1, "token", new Dictionary<IpAddres, int> { { local, 5 }, { second, 80 } });
				Expect("hosts found");
				Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, m_hostsFound.Select(a => a.ToString()));

				// Neither host has game type 9, so the search by ping finds nothing.
				m_adapter.GameType = 9;
				MasterServerClient.FindGameByPing(1, "token", new Dictionary<IpAddres, int> { { local, 5 } });
				Expect("not found");

				MasterServerClient.FindGame(1, "token");
				MasterServerClient.CanselFindGame();
				MasterServerClient.FindGameByPing(1, "token", new Dictionary<IpAddres, int>());
				Thread.Sleep(300);
				// A search cancelled right away, and a search by ping with an empty map, must
				// raise no events within 300 ms. All earlier events were already consumed by
				// Expect.
				Assert.Empty(m_events);
			}
		}

		[Fact]
		public void LosesTheServerRestoresAndStops()
		{
			MasterServerClient.Start(m_adapter);
			Expect("started");
			m_server.Dispose();
			Expect("lost");

			// A new server on the same port without the stats URL is enough for Restart to
			// reconnect and report "restored".
			m_server = StandIn.Start(new MasterServerSettings { Port = m_port });
			MasterServerClient.Restart();
			Expect("restored");
			MasterServerClient.Stop();
			Expect("stopped");
		}
	}
}
