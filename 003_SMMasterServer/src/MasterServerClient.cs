/*
 * Keeps one static client connection to a master server, which is used to register this game as a
 * host and to find games or host lists. Start stores the adapter and opens a socket. Once the
 * socket reports a connection, a connect command is sent, and the server's reply moves the status
 * from Connecting or Restoring to Connected. Incoming commands go through desc.Handle() to the
 * small handler classes at the top, which call back into the client's internal methods; those
 * methods update shared static state and raise the public events. The host must call Update
 * regularly with elapsed seconds, because reconnect attempts, connection ticks and the periodic
 * requests are all driven from there. The define turns on the Conditional debug log methods at the
 * bottom.
 */
#define LOGGER_DEBUG_ENABLE

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SM_Core;
using SM_MasterServerCommands;
using FenteFen;

namespace SM_MasterServer
{
	public class CmdConnectedToMasterServer : CmdHandler<CmdConnectedToMasterServerDesc>
	{
		#region Methods

		public override bool Validate()
		{
			return base.Validate();
		}

		public override void Execute()
		{
			base.Execute();
			// Passes the server's reported protocol version on, so that OnConnectedToServer can
			// compare it with CmdDesc.Version.
			MasterServerClient.OnConnectedToServer(m_desc.Version);
		}

		#endregion
	}

	public class CmdGameFound : CmdHandler<CmdGameFoundDesc>
	{
		#region Methods

		public override bool Validate()
		{
			return base.Validate();
		}

		public override void Execute()
		{
			base.Execute();

			// Both branches reach events only while a search is active, because GameFound and
			// GameNotFound check sm_findingGame.
			if (m_desc.GameFound)
				MasterServerClient.GameFound(m_desc.HostInfo);
			else
				MasterServerClient.GameNotFound();
		}

		#endregion
	}

	public class CmdHostList : CmdHandler<CmdHostListDesc>
	{
		#region Methods

		public override void Execute()
		{
			base.Execute();
			// Replaces the cached host list that PollHostList returns.
			MasterServerClient.OnHostListReceived(m_desc.HostList);
		}

		#endregion
	}

	public class CmdHostsFound : CmdHandler<CmdHostsFoundDesc>
	{
		#region Methods

		public override bool Validate()
		{
			return base.Validate();
		}

		public override void Execute()
		{
			base.Execute();

			// A reply with zero hosts raises the same not-found event as a failed CmdGameFound.
			if (m_desc.HostsCount > 0)
				MasterServerClient.HostsFound(m_desc.HostsInfo);
			else
				MasterServerClient.GameNotFound();
		}

		#endregion
	}

	public class CmdRegisterHostAnswer : CmdHandler<CmdRegisterHostAnswerDesc>
	{
		#region Methods

		public override bool Validate()
		{
			return base.Validate();
		}

		public override void Execute()
		{
			base.Execute();
			// The URL reaches listeners only on Success; every other result raises
			// EventRegisterHostReject without it.
			MasterServerClient.OnRegisterHostAnswer(m_desc.RegisterHostAnswer, m_desc.HTTPServerUrl);
		}

		#endregion
	}

	public class MasterServerClient
	{
		#region Consts & Enums

		/// <summary>
		/// The adapter is passed to the socket connection and is also queried for the game type and
		/// player counts in Update, FindGame and FindGameByPing.
		/// </summary>
		public interface IAdapter : NetworkConnection.INetworkAdapter
		{
			int GetPlayersCount();
			int GetPlayersLimit();
            int GetCurrentGameType();
		}

		/// <summary>
		/// Connecting covers the first attempt after Start, and Restoring follows a loss from
		/// Connected. In both states, register and find requests are stored and replayed on
		/// connection rather than sent.
		/// </summary>
		public enum Status
		{
			None,
			Connected,
			Connecting,
			Restoring
		}

		#endregion

		#region Static Fields

		public static Action EventClientStarted;
		public static Action EventClientConnectFailed;
		public static Action EventClientRestored;
		public static Action EventClientStopped;

		public static Action EventConnectionLost;
		public static Action<string> EventRegisterHostSuccess;
		public static Action EventRegisterHostReject;

		public static Action<HostInfo> EventGameFound;
		public static Action<List<IpAddres>> EventHostsFound;
		public static Action EventGameNotFound;

		public static Action EventOldVersion;

		/// <summary>
		/// Ip address of MMServer.
		/// </summary>
		public static string IpAddress { get; set; }

		/// <summary>
		/// Port of MMServer.
		/// </summary>
		public static int Port { get; set; }

		/// <summary>
		/// How often to request host list. In seconds.
		/// </summary>
		public static float HostListUpdateTime { get; set; }
		/// <summary>
		/// Seconds between player-count updates while registered as host, and seconds between
		/// connect attempts in Update.
		/// </summary>
		public static float HostDataUpdateTime { get; set; }
		public static float ReconnectTime { get; set; }
		public static float ServerTimeout { get; set; }

		public static IAdapter Adapter { get; private set; }

		/// <summary>
		/// Current MS Client status.
		/// </summary>
		public static Status ClientStatus { get; private set; }

		/// <summary>
		/// Current connection with MS.
		/// </summary>
		private static SocketNetworkConnection MasterServerConnection = null;

		/// <summary>
		/// Available host list for current game.
		/// </summary>
		private static List<HostInfo> sm_hostList = null;

		/// <summary>
		/// is Current MSClient registered as host on MS.
		/// </summary>
		private static bool sm_currentlyHost = false;

		/// <summary>
		/// When last update host list was happened.
		/// </summary>
		private static float sm_lastUpdateHostList = 0f;
		/// <summary>
		/// Accumulates frame time toward the next host data update, in the same way as
		/// sm_lastUpdateHostList.
		/// </summary>
		private static float sm_lastUpdateHostData = 0f;

		/// <summary>
		/// When last reconnected.
		/// </summary>
		private static float sm_lastReconnect = 0f;

		/// <summary>
		/// Is host list need to be update. Set to true to start requesting Host List.
		/// </summary>
		private static bool sm_needUpdateHostList = false;

		/// <summary>
		/// Gates the found and not-found events. FindGame sets it, CanselFindGame clears it, and
		/// FindGameByPing does nothing unless it is set.
		/// </summary>
		private static bool sm_findingGame = false;

		/// <summary>
		/// Deferred requests captured while not connected. OnConnectedToServer runs them once and
		/// clears them, and TryRelease and CanselFindGame drop them. Only the latest call is kept.
		/// </summary>
		private static Action sm_shouldRegisterHost = null;
		private static Action sm_shouldFindHost = null;

		/// <summary>
		/// Guards the check-create and release steps on MasterServerConnection so that two paths
		/// cannot both build or tear down the connection.
		/// </summary>
		private static object sm_connectionSynch = new object();

		#endregion

		#region Methods

		/// <summary>
		/// Command descriptions and handlers are loaded here so they exist before any command is
		/// built with CmdDesc.Get or handled. Loading from the executing assembly picks up the
		/// handler classes in this file.
		/// </summary>
		static MasterServerClient()
		{
			sm_hostList = new List<HostInfo>();
			SetStatus(Status.None);

			CmdDesc.LoadDescs(new MasterServerCommands());
			CmdDesc.LoadHandlers(Assembly.GetExecutingAssembly());

			IpAddress = "127.0.0.1";
			Port = 25001;
			HostListUpdateTime = 3f;
			HostDataUpdateTime = 3f;
			ReconnectTime = 3f;
			ServerTimeout = 5f;
			ClientStatus = Status.None;
			sm_findingGame = false;
		}

		public MasterServerClient() { }

		/// <summary>
		/// Call to start MasterServer client.
		/// </summary>
		public static void Start(IAdapter adapter)
		{
			Adapter = adapter;

			LogGeneral(String.Concat("Start connecting to MasterServer. Ip=", IpAddress, "; Port=", Port));
			// A second Start call tears down the existing connection through Stop before
			// connecting again.
			if (GetStatus() != Status.None)
			{
				Stop();
			}

			// The status is set before connecting so that the server's reply finds Connecting and
			// raises EventClientStarted.
			SetStatus(MasterServerClient.Status.Connecting);
			ConnectToServer();
		}

		public static void Update(float deltaTime)
		{
			// A reconnect is attempted here only when no connection object exists and the status
			// is Connecting.
			if (MasterServerConnection == null)
			{
				if (GetStatus() == Status.Connecting)
				{
					sm_lastReconnect += deltaTime;
					if (sm_lastReconnect >= ReconnectTime)
					{
						LogConnection("Try connect to server...");
						ConnectToServer();
						// Subtracting keeps the leftover time, so the attempts stay on the period.
						// For example, an accumulator of 3.2 with ReconnectTime 3 leaves 0.2.
						sm_lastReconnect -= ReconnectTime;
					}
				}
			}
			else
			{
				MasterServerConnection?.Tick(deltaTime);

				sm_lastUpdateHostList += deltaTime;
				sm_lastUpdateHostData += deltaTime;

				// Requests run only after StartRequiringHostList. That method presets the
				// accumulator, so the first request goes out on the next Update.
				if (sm_needUpdateHostList && sm_lastUpdateHostList >= HostListUpdateTime)
				{
					LogGeneral(String.Concat("Send request for host list with name '", Adapter.GetCurrentGameType(), "'"));
					var desc = CmdDesc.Get<CmdRequestHostListDesc>();
					desc.GameType = Adapter.GetCurrentGameType();
					Send(desc);
					sm_lastUpdateHostList -= HostListUpdateTime;
				}

				// Set as soon as the register request is sent. While it holds, the player count
				// and limit go out every HostDataUpdateTime seconds.
				if (sm_currentlyHost && sm_lastUpdateHostData >= HostDataUpdateTime)
				{
					var desc = CmdDesc.Get<CmdUpdateHostDesc>();
					desc.PlayersCount = Adapter.GetPlayersCount();
					desc.PlayersLimit = Adapter.GetPlayersLimit();
					Send(desc);
					sm_lastUpdateHostData -= HostDataUpdateTime;
				}
			}
		}

		/// <summary>
		/// Stop MasterServer client.
		/// </summary>
		public static void Stop()
		{
			LogGeneral("Stopping connection with MasterServer");
			// The release runs even when the status is already None, so a leftover connection is
			// still torn down; EventClientStopped is raised only on a real state change.
			TryRelease();

			if (GetStatus() == Status.None)
				return;

			SetStatus(Status.None);
			StopRequiringHostList();
			sm_currentlyHost = false;


			ActionExt.SafeInvoke(EventClientStopped);
		}

		public static void FindGame(int mpuID, string mpuToken)
		{
			// The flag is set before the status check, so it stays set even when the request is
			// refused in None.
			sm_findingGame = true;
			switch (GetStatus())
			{
				case Status.None:
					LogError("Can't find host. Not connected to MasterServer");
					break;
				case Status.Connected:
					LogGeneral("Find host on MasterServer");
					var descFindGame = CmdDesc.Get<CmdFindGameDesc>();
					descFindGame.MpuID = mpuID;
					descFindGame.MpuToken = mpuToken;
					descFindGame.GameType = Adapter.GetCurrentGameType();
					Send(descFindGame);
					sm_shouldFindHost = null;
					break;
				case Status.Connecting:
				case Status.Restoring:
					LogError("Can't find host while connecting to MasterServer. Host was registered after automaticly");
					// The closure captures the arguments and replaces any earlier deferred find,
					// including one from FindGameByPing.
					sm_shouldFindHost = () => FindGame(mpuID, mpuToken);
					break;
			}
		}

		public static void FindGameByPing(int mpuID, string mpuToken, Dictionary<IpAddres, int> pingData)
		{
			if (sm_findingGame)
			{
				switch (GetStatus())
				{
					case Status.None:
						LogError("Can't find host. Not connected to MasterServer");
						break;
					case Status.Connected:
						LogGeneral("Find host on MasterServer, mpuToken " + mpuToken);
						var descFindGame = CmdDesc.Get<CmdFindGameByPingDesc>();
						descFindGame.MpuID = mpuID;
						descFindGame.MpuToken = mpuToken;
						descFindGame.GameType = Adapter.GetCurrentGameType();
						descFindGame.HostCount = pingData.Count;
						// Both lists are cleared and then filled from pingData, so index i of
						// Hosts pairs with index i of PingTime and HostCount matches their length.
						descFindGame.Hosts.Clear();
						descFindGame.PingTime.Clear();
                        foreach (var p in pingData)
						{
							descFindGame.Hosts.Add(p.Key);
							descFindGame.PingTime.Add(p.Value);
						}
						Send(descFindGame);
						sm_shouldFindHost = null;
						break;
					case Status.Connecting:
					case Status.Restoring:
						LogError("Can't find host while connecting to MasterServer. Host was registered after automaticly");
						sm_shouldFindHost = () => FindGameByPing(mpuID, mpuToken, pingData);
						break;
				}
			}
		}

		/// <summary>
		/// Results for requests already sent are dropped afterwards by the sm_findingGame checks,
		/// and a deferred find never runs.
		/// </summary>
		public static void CanselFindGame()
		{
			sm_findingGame = false;
			sm_shouldFindHost = null;
		}

		/// <summary>
		/// Register host on mm server.
		/// </summary>
		public static void RegisterHost(HostInfo hostInfo)
		{
			switch (GetStatus())
			{
				case Status.None:
					LogError("Can't register host. Not connected to MasterServer");
					break;
				case MasterServerClient.Status.Connected:
					LogGeneral("Register host on MasterServer");
					var descRegister = CmdDesc.Get<CmdRegisterHostDesc>();
					descRegister.HostInfo = hostInfo;
					Send(descRegister);
					// The flag is set before the server answers, so periodic updates start even if
					// the registration is later rejected.
					sm_currentlyHost = true;
					sm_shouldRegisterHost = null;
					break;
				case MasterServerClient.Status.Connecting:
				case MasterServerClient.Status.Restoring:
					LogError("Can't register host while connecting to MasterServer. Host was registered after automaticly");
					sm_shouldRegisterHost = () => RegisterHost(hostInfo);
					break;
			}
		}

		/// <summary>
		/// Unregister current host.
		/// </summary>
		public static void UnregisterHost()
		{
			// Send is attempted in any status; outside Connected it is logged and dropped, but the
			// local flags are cleared anyway.
			LogGeneral("UnregisterHost");
			sm_currentlyHost = false;
			sm_shouldRegisterHost = null;
			var descUnregister = CmdDesc.Get<CmdUnregisterHostDesc>();
			Send(descUnregister);
		}

		/// <summary>
		/// Start automatic updating host list.
		/// </summary>
		public static void StartRequiringHostList()
		{
			LogGeneral(String.Concat("Start requiring host list for '", Adapter.GetCurrentGameType(), "'"));
			// Presetting the accumulator to the full period makes the condition in Update true on
			// the next call.
			sm_lastUpdateHostList = HostListUpdateTime; //Request host list at first run
			sm_needUpdateHostList = true;
		}

		/// <summary>
		/// Stop automatic updating host list.
		/// </summary>
		public static void StopRequiringHostList()
		{
			LogGeneral("Stop requiring host list");
			sm_needUpdateHostList = false;
		}

		/// <summary>
		/// Return actual host list. Request to update host list will be sended to MasterServer automaticly.
		/// </summary>
		public static HostInfo[] PollHostList()
		{
			LogGeneral("PollHostList");
			// Returns a copy, so callers cannot change the cache. The list is empty after any
			// disconnect or release.
			return sm_hostList.ToArray();
		}

		/// <summary>
		/// Public entry points called by the handler classes; each forwards its result only while a
		/// search is active.
		/// </summary>
		public static void HostsFound(List<IpAddres> hostsData)
		{
			if (sm_findingGame)
				ActionExt.SafeInvoke(EventHostsFound, hostsData);  
		}

		public static void GameFound(HostInfo hostData)
		{
			if (sm_findingGame)
				ActionExt.SafeInvoke(EventGameFound, hostData);
		}

		public static void GameNotFound()
		{
			if (sm_findingGame)
				ActionExt.SafeInvoke(EventGameNotFound);
		}

		#endregion

		#region Internal commands recieving

		internal static void OnConnectedToServer(int version)
		{
			// On a version mismatch the status stays as it was and the deferred requests are not
			// replayed.
			if (version != CmdDesc.Version)
			{
				LogConnection("Connection success, but wrong version of client.");
				ActionExt.SafeInvoke(EventOldVersion);
			}
			else
			{
				if (GetStatus() == Status.Restoring)
				{
					LogConnection("Connection restored");
					SetStatus(Status.Connected);
					ActionExt.SafeInvoke(EventClientRestored);
				}
				else if (GetStatus() == Status.Connecting)
				{
					LogConnection("Connected to MasterServer");
					SetStatus(Status.Connected);
					ActionExt.SafeInvoke(EventClientStarted);
				}
				else
				{
					LogError("Logic error. Recieved ConnectedToServer but MSClient already connected");
				}

				// Registration is replayed before a find. The status is now Connected, so each
				// replay sends directly and clears its own field.
				if (sm_shouldRegisterHost != null)
				{
					sm_shouldRegisterHost();
					sm_shouldRegisterHost = null;
				}

				if (sm_shouldFindHost != null)
				{
					sm_shouldFindHost();
					sm_shouldFindHost = null;
				}
			}
		}

		internal static void OnRegisterHostAnswer(CmdRegisterHostAnswerDesc.RegisterHostResult answer, string HTTPServerUrl)
		{
			switch (answer)
			{
				case CmdRegisterHostAnswerDesc.RegisterHostResult.Success:
					ActionExt.SafeInvoke(EventRegisterHostSuccess, HTTPServerUrl);
					break;
				default:
					ActionExt.SafeInvoke(EventRegisterHostReject);
					break;
			}
		}

		internal static void OnHostListReceived(List<HostInfo> hostList)
		{
			// Clearing first means an empty reply empties the cached list.
			sm_hostList.Clear();

			if (hostList.Count != 0)
			{
				LogGeneral(
					String.Concat(
						"Host list received. Count=", hostList.Count, ";\n ",
						hostList.Aggregate("", (current, hostData) => current + String.Format("  [{0}]\n", hostData.HostName))
						)
					);

				sm_hostList.AddRange(hostList);
			}
			else
			{
				LogGeneral("HostList Received. No host found.");
			}
		}

		#endregion

		#region Inner logic and utils

		/// <summary>
		/// Sending command to MasterServer
		/// </summary>
		public static void Send(CmdDesc desc)
		{
			// Commands are sent only when Connected; in every other status they are logged and
			// lost, not queued.
			switch (GetStatus())
			{
				case Status.Connected:
					MasterServerConnection.Send(desc);
					break;

				default:
					LogError(String.Concat("Sending command ", desc.Name(), " rejected. Current status is '", GetStatus(), "'."));
					break;
			}
		}

		private static void ConnectToServer()
		{
			// The lock covers only the check and creation; Connect runs after it is released.
			using(DdMonitor.Lock(sm_connectionSynch, false))
			{
				if (MasterServerConnection != null)
				{
					LogConnection("Socket already connected.");
					return;
				}

				MasterServerConnection = new SocketNetworkConnection(Adapter);
				MasterServerConnection.Init();
				MasterServerConnection.EventCmdReceived += OnMasterServerCmdReceived;
				MasterServerConnection.EventDisconnectedFromServer += OnDisconnectedFromMasterServer;
				MasterServerConnection.EventConnectedToServer += OnStartedConnectingToMasterServer;
				MasterServerConnection.EventFailedToConnect += OnFailedToConnectToMasterServer;
			}

			MasterServerConnection.Connect(IpAddress, Port, true);
		}

		private static Status GetStatus()
		{
			return ClientStatus;
		}

		private static void SetStatus(Status status)
		{
			// Setting the same status again is a no-op and logs nothing.
			if (GetStatus() == status)
				return;

			LogConnection(string.Concat("Change Status from '", GetStatus(), "' to '", status, "'"));
			ClientStatus = status;
		}

		private static void OnDisconnectedFromMasterServer()
		{
			// The cached host list is cleared on every disconnect, whatever the status.
			sm_hostList.Clear();

			switch (GetStatus())
			{
				// Moving to Restoring makes the next successful reply raise EventClientRestored
				// instead of EventClientStarted.
				case Status.Connected:
					LogConnection("Connection lost. Trying to restore.");
					SetStatus(Status.Restoring);
					ActionExt.SafeInvoke(EventConnectionLost);
					break;
				case Status.Connecting:
					LogConnection("Error while connecting. Try connect again.");
					break;
				case Status.Restoring:
					LogConnection("Restoring failed. Trying to restore again.");
					break;
				// A disconnect in None leads to Stop, which releases the connection object.
				default:
					LogConnection("Connection stoped");
					Stop();
					break;
			}
		}

		/// <summary>
		/// Builds a new connection without touching the status, so whichever of Connecting,
		/// Restoring or Connected holds decides what the next reply does.
		/// </summary>
		public static void Restart()
		{
			TryRelease();
			ConnectToServer();
		}

		/// <summary>
		/// Requires a live connection, because MasterServerConnection is null before Start and
		/// after Stop or TryRelease.
		/// </summary>
		public static ClientInfo GetClientInfo()
		{
			return MasterServerConnection.GetClientInfo();
		}

		private static void OnMasterServerCmdReceived(CmdDesc desc)
		{
			// Master-server commands get the connection's client info attached before they are
			// handled.
			if (desc is CmdMasterServerDesc)
				(desc as CmdMasterServerDesc).ClientInfo = MasterServerConnection.GetClientInfo();

            desc.Handle();
		}

		/// <summary>
		/// Subscribed to EventConnectedToServer. The handshake bypasses Send, because the status is
		/// still Connecting or Restoring and Send would reject it.
		/// </summary>
		private static void OnStartedConnectingToMasterServer()
		{
			var connectCommand = CmdDesc.Get<CmdConnectToMasterServerDesc>();
			MasterServerConnection.Send(connectCommand);
		}

		/// <summary>
		/// The status is left unchanged; only listeners are notified.
		/// </summary>
		internal static void OnFailedToConnectToMasterServer()
		{
			LogError("Connection with remote node is failed. Check your network.");
			ActionExt.SafeInvoke(EventClientConnectFailed);
		}

		/// <summary>
		/// Handlers are unsubscribed before Disconnect, so any disconnect event raised during
		/// teardown no longer reaches OnDisconnectedFromMasterServer.
		/// </summary>
		private static void TryRelease()
		{
			using(DdMonitor.Lock(sm_connectionSynch, false))
			{
				if (MasterServerConnection != null)
				{
					MasterServerConnection.EventCmdReceived -= OnMasterServerCmdReceived;
					MasterServerConnection.EventDisconnectedFromServer -= OnDisconnectedFromMasterServer;
					MasterServerConnection.EventConnectedToServer -= OnStartedConnectingToMasterServer;
					MasterServerConnection.EventFailedToConnect -= OnFailedToConnectToMasterServer;

					MasterServerConnection.Disconnect();
					MasterServerConnection.DeInit();
					MasterServerConnection = null;
				}
			}

			// Clearing here also drops deferred register and find requests, so Restart and Stop
			// start with none.
			sm_hostList.Clear();
			sm_shouldRegisterHost = null;
			sm_shouldFindHost = null;
		}

		#endregion

		#region Logger

		/// <summary>
		/// Calls to the two Conditional methods are compiled out when the symbol is undefined,
		/// while LogError always logs.
		/// </summary>
		[System.Diagnostics.Conditional("LOGGER_DEBUG_ENABLE")]
		[System.Diagnostics.DebuggerStepThrough]
		private static void LogGeneral(string message)
		{
			Logger.Log(MasterServerCommands.LogLayer, message);
		}

		[System.Diagnostics.DebuggerStepThrough]
		[System.Diagnostics.Conditional("LOGGER_DEBUG_ENABLE")]
		private static void LogConnection(string message)
		{
			Logger.Log(MasterServerCommands.LogLayerConnection, message);
		}

		[System.Diagnostics.DebuggerStepThrough]
		private static void LogError(string message)
		{
			Logger.LogError(MasterServerCommands.LogLayer, message);
		}

		#endregion
	}
}
