/*
 * Networking test support. A static helper loads the test command set and this assembly's handlers
 * once, from its static constructor. It can host a server on a free loopback port, join clients to
 * it, and tick connections until a condition holds. Two command descriptions and their handlers
 * record what they executed as strings in a shared concurrent queue that tests read back. The
 * adapter returns a fixed maximum delay and ping time that tests may set.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using FenteFen;

namespace Tests.FenteFen
{
	public class TestCommands : DescContainer
	{
		public TestCommands() : base(30000) { }
	}

	public class CmdChatDesc : CmdDesc
	{
		public string Text { get; set; } = string.Empty;

		public override void WriteTo(BinaryWriter writer) { writer.Write(Text); }
		public override void ReadFrom(BinaryReader reader) { Text = reader.ReadString(); }
		public override StringBuilder ToString(StringBuilder sb) { return sb.Append("Text = ").AppendLine(Text); }
	}

	[AssemblyIndexOrder(0)]
	public class CmdVetoDesc : CmdDesc
	{
		public override StringBuilder ToString(StringBuilder sb) { return sb; }
	}

	public class CmdChat : CmdHandler<CmdChatDesc>
	{
		/// <summary>
		/// The sender and the text are joined with a colon, so a chat "hi" whose From is 3 is
		/// queued as "3:hi".
		/// </summary>
		public override void Execute() { TestNet.Handled.Enqueue(m_desc.From + ":" + m_desc.Text); }
	}

	public class CmdVeto : CmdHandler<CmdVetoDesc>
	{
		/// <summary>
		/// Validate always answers false, so a test can look for whether "veto executed" ever
		/// reaches the queue.
		/// </summary>
		public override bool Validate() { return false; }
		public override void Execute() { TestNet.Handled.Enqueue("veto executed"); }
	}

	public class TestAdapter : NetworkConnection.INetworkAdapter
	{
		public float MaxDelay = 30f;
		public float TimeToPing;

		public float GetMaxDelayForPlayer(int playerId) { return MaxDelay; }
		public float GetTimeToPing() { return TimeToPing; }
	}

	public static class TestNet
	{
		/// <summary>
		/// Shared by every test in the process and never cleared here, so a reader should look for
		/// its own entries and not assume the queue is empty.
		/// </summary>
		public static readonly ConcurrentQueue<string> Handled = new ConcurrentQueue<string>();

		/// <summary>
		/// Runs once per process, on the first touch of any TestNet member. Descriptions are loaded
		/// before the handlers written against them.
		/// </summary>
		static TestNet()
		{
			CmdDesc.LoadDescs(new TestCommands());
			CmdDesc.LoadHandlers(Assembly.GetExecutingAssembly());
		}

		/// <summary>
		/// Empty on purpose: calling it is enough to make the static constructor run before a test
		/// uses CmdDesc.
		/// </summary>
		public static void Init() { }

		public static SocketNetworkConnection Host(TestAdapter adapter = null)
		{
			Init();
			var server = new SocketNetworkConnection(adapter ?? new TestAdapter());
			server.Init();
			// Without this subscription, received commands would reach no handler and the queue
			// would stay empty.
			server.EventCmdReceived += cmd => cmd.Handle();
			server.StartHost(new HostInfo { HostName = "127.0.0.1", Port = NetUtils.GetFreePort() }, false);
			return server;
		}

		public static SocketNetworkConnection Join(SocketNetworkConnection server, TestAdapter adapter = null)
		{
			var client = new SocketNetworkConnection(adapter ?? new TestAdapter());
			client.Init();
			client.EventCmdReceived += cmd => cmd.Handle();
			// The count is taken before connecting so that the wait below needs one client beyond
			// those already on the server.
			int before = server.GetServerInfo().Clients.Length;
			client.Connect("127.0.0.1", server.GetHostInfo().Port, false);
			// Pump's result is not checked, so after the 5 s limit the client is returned in
			// whatever state it reached.
			Pump(() => client.State == NetworkState.ClientActive && server.GetServerInfo().Clients.Length > before, server, client);
			return client;
		}

		/// <summary>Ticks the connections until the condition holds; false after 5 s.</summary>
		public static bool Pump(Func<bool> condition, params NetworkConnection[] connections)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > 5000) return false;
				// Each pass ticks every connection with zero elapsed time and then sleeps 2 ms, so
				// the 5 s limit spans at most a couple of thousand passes.
				foreach (var connection in connections) connection.Tick(0f);
				Thread.Sleep(2);
			}
			// One more tick after the condition holds, so work queued on the same pass is
			// processed before the caller continues.
			foreach (var connection in connections) connection.Tick(0f);
			return true;
		}

		/// <summary>The ID the server gave the client.</summary>
		public static int IdOn(SocketNetworkConnection server, SocketNetworkConnection client)
		{
			int port = client.GetClientInfo().Socket.LocalEndPoint.Port();
			// The server sees the client's local port as the remote port. Single throws if no
			// client, or more than one, matches that port.
			return server.GetServerInfo().Clients.Single(c => c.RemotePort() == port).ID;
		}

		public static CmdChatDesc Chat(string text)
		{
			var chat = CmdDesc.Get<CmdChatDesc>();
			chat.Text = text;
			return chat;
		}

		public static void Close(params NetworkConnection[] connections)
		{
			foreach (var connection in connections)
			{
				// Only a valid connection is disconnected, but every connection is still ticked
				// once and de-initialised.
				if (connection.IsValid()) connection.Disconnect();
				connection.Tick(0f);
				connection.DeInit();
			}
		}
	}
}
