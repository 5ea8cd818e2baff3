/*
 * Holds the connection state shared by all transports (ids, ping, state, delay controller and
 * traffic counter) and the events that transports raise. Init must run before Tick or DeInit,
 * because both use the objects Init creates. DeInit unhooks the delay controller's handlers so it
 * stops calling Kick and OnNeedPlayerPing. Sending, connecting and kicking are abstract and left
 * to the subclass.
 */
using System;
using System.Collections.Generic;

namespace FenteFen
{
    /// <summary>
    /// Base of a network connection that hosts or joins a game and exchanges commands. Init creates
    /// its DelayController and NetworkTraffic, and lets the delay controller kick silent players and
    /// ping the others; Tick runs both. The transport (SocketNetworkConnection...) does the rest.
    /// </summary>
    public abstract class NetworkConnection
    {
        /// <summary>
        /// Supplies per-game timing limits; the adapter is fixed at construction.
        /// </summary>
        public interface INetworkAdapter
        {
            /// <summary>Seconds a player may stay silent before being kicked.</summary>
            float GetMaxDelayForPlayer(int playerId);

            /// <summary>Seconds between pings; 0 or less pings no one.</summary>
            float GetTimeToPing();
        }

        #region Events
        /// <summary>
        /// The events are public delegate fields, so any caller can replace or invoke them, and a
        /// plain assignment drops every handler added before it.
        /// </summary>
        public Action EventServerInitialized;
        public Action EventServerShutdown;
        public Action<ClientInfo> EventPlayerConnected;
        public Action<int> EventPlayerDisconnected;
        public Action EventConnectedToServer;
        public Action EventFailedToConnect;
        public Action EventDisconnectedFromServer;
        public Action<CmdDesc, int> EventCmdSended;
        public Action<CmdDesc> EventCmdReceived;
        #endregion // Events

        /// <summary>
        /// Time of the most recent ping sent, set in OnNeedPlayerPing.
        /// </summary>
        protected DateTime m_pingStarted;

        protected NetworkConnection(INetworkAdapter networkAdapter)
        {
            NetworkAdapter = networkAdapter;
        }

        #region Properties
        public INetworkAdapter NetworkAdapter { get; private set; }

        public int ServerId { get; protected set; }

        public int LocalId { get; protected set; }

        public DelayController DelayController { get; private set; }

        public NetworkTraffic NetworkTraffic { get; private set; }

        /// <summary>Milliseconds a command takes to reach the server, measured by pings.</summary>
        public int Ping { get; protected set; }

        public NetworkState State { get; protected set; }
        #endregion // Properties

        public virtual void Init()
        {
            NetworkTraffic = new NetworkTraffic();
            DelayController = new DelayController();
            DelayController.Init(this);
            // Kick is abstract, so a silent player is removed in whatever way the transport
            // defines.
            DelayController.EventNeedPlayerKick += Kick;
            DelayController.EventNeedPlayerPing += OnNeedPlayerPing;
        }

        /// <summary>
        /// Both objects are null until Init runs, so calling Tick earlier throws
        /// NullReferenceException.
        /// </summary>
        public virtual void Tick(float deltaTime)
        {
            DelayController.Tick(deltaTime);
            NetworkTraffic.Tick(deltaTime);
        }

        public virtual void DeInit()
        {
            DelayController.EventNeedPlayerKick -= Kick;
            DelayController.EventNeedPlayerPing -= OnNeedPlayerPing;
            DelayController.DeInit();
        }

        /// <summary>
        /// A client pings the server and ignores playerId, while a server pings only that player.
        /// When it is neither, nothing is sent, yet m_pingStarted is still updated.
        /// </summary>
        protected void OnNeedPlayerPing(int playerId)
        {
            var ping = CmdDesc.Get<CmdPingDesc>();
            m_pingStarted = DateTime.Now;
            if (IsClient())
            {
                Send(ping);
            }
            else if (IsServer())
            {
                Send(ping, playerId);
            }
        }

        /// <summary>
        /// Thin wrapper so transports pack commands through CmdDesc.Pack; len comes back from
        /// CmdDesc.Pack.
        /// </summary>
        protected byte[] PackData(CmdDesc desc, out int len)
        {
            return CmdDesc.Pack(desc, out len);
        }

        #region Abstract
        public abstract void StartHost(HostInfo host, bool multithreaded);
        public abstract void Connect(string ip, int port, bool multithreaded);
        public abstract void Disconnect();
        public abstract void Kick(int clientId);
        public abstract void Send(CmdDesc cmd);
        public abstract void Send(CmdDesc cmd, int clientId);
        public abstract void Send(CmdDesc cmd, ClientInfo clientInfo);
        /// <summary>
        /// The mode defaults to CmdSendMode.Optional when callers leave it out.
        /// </summary>
        public abstract void Send(CmdDesc cmd, List<int> clientsId, CmdSendMode mode = CmdSendMode.Optional);
        public abstract void SendAllClients(CmdDesc cmd);
        public abstract bool IsClient();
        public abstract bool IsServer();
        public abstract bool IsValid();
        public abstract bool IsAvailable();
        #endregion // Abstract
    }
}
