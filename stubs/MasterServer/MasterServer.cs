/*
 * Stand-in for the master server the game's MasterServerClient talks to, built on the project's own
 * FenteFen. It keeps the hosts its clients register and answers each command from them: the
 * version is its CmdDesc.Version once the game's commands are loaded; host lists and game searches
 * are for the IGHostInfo.GameType asked for, a found game being a host with room.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using FenteFen;
using IG.MultiplayerCommands;
using SM_Core;
using SM_MasterServerCommands;

namespace MasterServerStandIn
{
	public class MasterServerSettings
	{
		public int Port = 25001;
		public IPAddress ListenAddress = IPAddress.Loopback;
		public string HttpServerUrl = "http://localhost:8080/";

		/// <summary>[port] [listen address] [HTTP server URL]</summary>
		public static MasterServerSettings FromArgs(string[] args)
		{
			var settings = new MasterServerSettings();
			if (args.Length > 0) settings.Port = int.Parse(args[0]);
			if (args.Length > 1) settings.ListenAddress = IPAddress.Parse(args[1]);
			if (args.Length > 2) settings.HttpServerUrl = args[2];
			return settings;
		}
	}

	public class MasterServer : NetworkConnection.INetworkAdapter, IDisposable
	{
		public const string LogLayer = "MasterServer";

		public class Host
		{
			public HostInfo Info;
			public IpAddres Address;
			public int PlayersCount;
			public int PlayersLimit;

			public int GameType
			{
				get { return Info is IGHostInfo ? ((IGHostInfo)Info).GameType : 0; }
			}
		}

		private readonly SocketNetworkConnection m_connection;
		private readonly Thread m_thread;
		private volatile bool m_stopping;

		/// <summary>Hosts by the ID of the client that registered them, in the order they came.</summary>
		private readonly List<KeyValuePair<int, Host>> m_hosts = new List<KeyValuePair<int, Host>>();

		static MasterServer()
		{
			CmdDesc.LoadDescs(new MasterServerCommands());
			CmdDesc.LoadDescs(new MultiplayerCommands());
			CmdDesc.LoadHandlers(typeof(MasterServer).Assembly);
		}

		/// <summary>The running master server, which the command handlers answer for.</summary>
		public static MasterServer Current { get; private set; }

		public MasterServerSettings Settings { get; private set; }

		private MasterServer(MasterServerSettings settings)
		{
			Settings = settings;
			m_connection = new SocketNetworkConnection(this);
			m_connection.Init();
			m_connection.EventCmdReceived += OnCmdReceived;
			m_connection.EventPlayerDisconnected += Unregister;

			var listenAddress = Server.ListenAddress;
			Server.ListenAddress = settings.ListenAddress;
			try
			{
				m_connection.StartHost(new HostInfo { HostName = settings.ListenAddress.ToString(), Port = settings.Port }, false);
			}
			finally
			{
				Server.ListenAddress = listenAddress;
			}
			m_thread = new Thread(Run) { IsBackground = true, Name = LogLayer };
		}

		public static MasterServer Start(MasterServerSettings settings)
		{
			Current = new MasterServer(settings);
			Current.m_thread.Start();
			return Current;
		}

		public void Dispose()
		{
			m_stopping = true;
			if (Thread.CurrentThread != m_thread)
			{
				m_thread.Join();
			}
			m_connection.Disconnect();
			m_connection.Tick(0f);
			m_connection.DeInit();
		}

		public float GetMaxDelayForPlayer(int playerId)
		{
			return 30f;
		}

		public float GetTimeToPing()
		{
			return 2f;
		}

		#region Answers
		public void Send(CmdDesc answer, int clientId)
		{
			m_connection.Send(answer, clientId);
		}

		/// <summary>Null when the client is gone: its registration is dropped.</summary>
		public CmdRegisterHostAnswerDesc.RegisterHostResult? Register(int clientId, HostInfo info)
		{
			if (HostsOf(clientId).Any())
			{
				return CmdRegisterHostAnswerDesc.RegisterHostResult.AlredyHost;
			}
			var client = m_connection.GetServerInfo()[clientId];
			if (client == null)
			{
				return null;
			}
			m_hosts.Add(new KeyValuePair<int, Host>(clientId, new Host { Info = info, Address = IpAddres.Parse(client.RemoteIpAddres()) }));
			Logger.Log(LogLayer, "Host registered by client " + clientId + ": " + info.HostName + ":" + info.Port);
			return CmdRegisterHostAnswerDesc.RegisterHostResult.Success;
		}

		public void Unregister(int clientId)
		{
			m_hosts.RemoveAll(h => h.Key == clientId);
		}

		public void Update(int clientId, int playersCount, int playersLimit)
		{
			foreach (var host in HostsOf(clientId))
			{
				host.PlayersCount = playersCount;
				host.PlayersLimit = playersLimit;
			}
		}

		public List<Host> Hosts(int gameType)
		{
			return m_hosts.Select(h => h.Value).Where(h => h.GameType == gameType).ToList();
		}

		public List<Host> HostsWithRoom(int gameType)
		{
			return Hosts(gameType).Where(h => h.PlayersCount < h.PlayersLimit).ToList();
		}
		#endregion // Answers

		private IEnumerable<Host> HostsOf(int clientId)
		{
			return m_hosts.Where(h => h.Key == clientId).Select(h => h.Value);
		}

		private void OnCmdReceived(CmdDesc desc)
		{
			var request = desc as CmdMasterServerDesc;
			if (request != null)
			{
				request.ClientInfo = m_connection.GetServerInfo()[desc.From];
			}
			desc.Handle();
		}

		private void Run()
		{
			while (!m_stopping)
			{
				m_connection.Tick(0.01f);
				Thread.Sleep(10);
			}
		}
	}
}
