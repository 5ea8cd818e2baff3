#define LOGGER_DEBUG_ENABLE
#define SOCKET_NETWORK_DEBUG

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using SM_Core;

namespace FenteFen
{
    public class SocketNetworkConnection : NetworkConnection
    {
        /// <summary>
        /// Interface for socket network adapter
        /// </summary>
        public interface ISocketNetworkAdapter : NetworkConnection.INetworkAdapter
        {
            int GetPort();
        }

        #region Constants
        const int m_defaultServerId = 1;
        #endregion // Constants

        #region Fields
        HostInfo m_hostInfo;
        ConnectionType m_connectionType;
        Server m_server = null;
        ClientInfo m_client = null;
        bool m_multithreaded = false;
        #endregion // Fields

        #region UnityThreadTransfer
        private Queue<Action> m_actionsQueue = new Queue<Action>();
        #endregion // UnityThreadTransfer

        #region PublicMethods
        public SocketNetworkConnection(NetworkConnection.INetworkAdapter networkAdapter)
            : base(networkAdapter)
        {
            m_connectionType = ConnectionType.None;
        }

        #region Logging
#if SOCKET_NETWORK_DEBUG
        static readonly object sm_cmdLocker = new object();
        [DebuggerStepThrough]
        [Conditional("SOCKET_NETWORK_DEBUG")]
        void Log(string message)
        {
            Logger.Log("CI", "SocketNetworkConnection: " + message);
        }
#endif
        #endregion // Logging

        public override void Init()
        {
            base.Init();
        }

        public override void Tick(float deltaTime)
        {
            base.Tick(deltaTime);

            if (m_actionsQueue == null)
                Logger.LogError("m_actionsQueue is null");

            lock (m_actionsQueue)
            {
                if (m_actionsQueue.Count > 0)
                {
                    int actCount = m_actionsQueue.Count;
                    for (int i = 0; i < actCount; i++)
                    {
                        Action act = m_actionsQueue.Dequeue();
                        if (act != null)
                        {
                            act();
                        }
                        else
                        {
                            Logger.LogError("act in m_actionsQueue is null");
                        }
                    }
                }
            }
        }

        public override void DeInit()
        {
            if (m_client != null)
            {
                lock (m_client)
                {
                    m_client.OnClose -= OnClientClose;
                    m_client.OnReadBytes -= OnClientReadData;
                    m_client = null;
                }
            }
            if (m_server != null)
            {
                m_server.OnClientConnect -= OnClientConnect;
                m_server.OnClientReady -= OnClientReady;
                m_server = null;
            }
            base.DeInit();
        }

        /// <summary>
        /// Создать сервер
        /// </summary>
        /// <param name="host">Host information</param>
        /// <param name="multithreaded">Create it is multithreaded service if true</param>
        public override void StartHost(HostInfo host, bool multithreaded)
        {
            Ping = 0;
            if (IsClient())
            {
                Logger.LogWarning("Connection already works in client mode!");
                throw new HostErrorExeption(HostError.NetworkConnectionError, "Connection already works in client mode!");
            }

            this.m_multithreaded = multithreaded;
            m_hostInfo = host;

            ServerId = m_defaultServerId;
            LocalId = ServerId;
            m_connectionType = ConnectionType.Server;
            State = NetworkState.ServerActive;
            EventServerInitialized.SafeInvoke();

            try
            {
                int port = m_hostInfo.Port;
                m_server = new Server(port, this.DelayController);
                m_server.OnClientConnect += OnClientConnect;
                m_server.OnClientReady += OnClientReady;
            }
            catch (SocketException ex)
            {
                m_connectionType = ConnectionType.None;
                State = NetworkState.None;
                throw new HostErrorExeption(HostError.NetworkConnectionError, ex.Message);
            }
        }

        public override void Connect(string ip, int port, bool multithreaded)
        {
            Ping = 0;
            if (IsServer())
            {
                Logger.LogWarning("Connection already works in server mode!");
                EventFailedToConnect.SafeInvoke();
                return;
            }

            this.m_multithreaded = multithreaded;

            Log("Connect to " + ip);
            State = NetworkState.ClientConnectingToHost;

            IPAddress[] adresses;
            try
            {
                adresses = Dns.GetHostAddresses(ip);
            }
            catch (SocketException)
            {
                State = NetworkState.None;
                EventFailedToConnect.SafeInvoke();
                return;
            }
            bool found = false;
            foreach (var address in adresses)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    found = true;
                    var sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    sock.NoDelay = true;
                    var result = sock.BeginConnect(address, port, OnAsyncConnected, sock);
                    result.AsyncWaitHandle.WaitOne(5000);
                    if (!result.IsCompleted)
                    {
                        sock.Close();
                        EventFailedToConnect.SafeInvoke();
                    }
                    result = null;
                    break;
                }
            }
            if (!found)
                throw new ConnectionException("Not found IPv4 address for " + ip);
        }

        public override void Disconnect()
        {
            Log("Disconnect");
            if (m_client != null)
            {
                this.DelayController.RemovePlayerId(ServerId);
                lock (m_client)
                {
                    m_client.Close(null, null);
                }
            }
            if (m_server != null)
            {
                if (m_multithreaded)
                {
                    EventServerShutdown.SafeInvoke();
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventServerShutdown.SafeInvoke();
                        }
                        );
                    }
                }
                m_server.Close();
            }
            m_connectionType = ConnectionType.None;
            State = NetworkState.None;
        }

        public override void Kick(int clientId)
        {
            Log("Try kick id=" + clientId);
            if (IsClient())
            {
                Disconnect();
                return;
            }
            else if (clientId == ServerId)
            {
                Logger.LogWarning("Server tries kicking itself");
                return;
            }
            else if (m_server.ContainsClient(clientId))
            {
                var ci = m_server[clientId];
                Log("CloseConnection for " + NetUtils.RemoteIpAddres(ci));
                ci.Close("Kicked by server.", null);
            }
            else
                Logger.LogError("ClientInfo for '" + clientId + "' not found");
        }

        public override void Send(CmdDesc cmd)
        {
            if (m_client == null)
            {
                Logger.LogError("Connection not in client mode. Can't send cmd " + cmd.Name());
                return;
            }
            if (!IsClient())
            {
                Logger.LogError("Connection not in client mode. Can't send cmd " + cmd.Name() + ". Connection type " + m_connectionType);
                return;
            }

            MPLogger.LogCmdSended(cmd, CmdSendMode.Server);

            lock (m_client)
            {
                int len = 0;
                var data = PackData(cmd, out len);
                NetworkTraffic.PacketSended(cmd.GetType(), len);
                m_client.Send(data, len);
                if (m_multithreaded)
                {
                    EventCmdSended.SafeInvoke(cmd, ServerId);
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventCmdSended.SafeInvoke(cmd, ServerId);
                        }
                        );
                    }
                }
            }
            ReturnSendedToPool(cmd);
        }

        public override void Send(CmdDesc cmd, int clientId)
        {
            if (!IsServer())
            {
                Logger.LogError("Connection not in server mode. Can't send cmd " + cmd.Name());
                return;
            }

            MPLogger.LogCmdSended(cmd, clientId);

            int len = 0;
            var data = PackData(cmd, out len);

            if (clientId == LocalId)
            {
                ProcessCommand(null, data, len);
            }
            else
            {
                if (m_server.ContainsClient(clientId))
                {
                    var client = m_server[clientId];
                    NetworkTraffic.PacketSended(cmd.GetType(), len);
                    client.Send(data, len);
                    if (m_multithreaded)
                    {
                        EventCmdSended.SafeInvoke(cmd, clientId);
                    }
                    else
                    {
                        lock (m_actionsQueue)
                        {
                            m_actionsQueue.Enqueue(() =>
                            {
                                EventCmdSended.SafeInvoke(cmd, clientId);
                            }
                            );
                        }
                    }
                }
                else
                {
                    Logger.LogError("ClientInfo for '" + clientId + "' not found");
                }
            }
            ReturnSendedToPool(cmd);
        }

        public override void Send(CmdDesc cmd, ClientInfo clientInfo)
        {
            if (!IsServer())
            {
                Logger.LogError("Connection not in server mode. Can't send cmd " + cmd.Name());
                return;
            }

            MPLogger.LogCmdSended(cmd, clientInfo.ID);

            int len = 0;
            var data = PackData(cmd, out len);
            if (m_server.ContainsClient(clientInfo))
            {
                NetworkTraffic.PacketSended(cmd.GetType(), len);
                clientInfo.Send(data, len);
            }
            else
            {
                Logger.LogError("ClientInfo for '" + clientInfo.ID + "' not found");
            }
            if (m_multithreaded)
            {
                EventCmdSended.SafeInvoke(cmd, clientInfo.ID);
            }
            else
            {
                lock (m_actionsQueue)
                {
                    m_actionsQueue.Enqueue(() =>
                    {
                        EventCmdSended.SafeInvoke(cmd, clientInfo.ID);
                    }
                    );
                }
            }
            ReturnSendedToPool(cmd);
        }

        public override void Send(CmdDesc cmd, List<int> clientsId, CmdSendMode mode = CmdSendMode.Optional)
        {
            if (!IsServer())
            {
                Logger.LogError("Connection not in server mode. Can't send cmd " + cmd.Name());
                return;
            }

            MPLogger.LogCmdSended(cmd, mode);

            bool dataSended = false;
            int len = 0;
            var data = PackData(cmd, out len);
            bool needLoopback = false;
            foreach (var clientId in clientsId)
            {
                if (clientId == LocalId)
                {
                    needLoopback = true;
                }
                else if (m_server.ContainsClient(clientId))
                {
                    var client = m_server[clientId];
                    client.Send(data, len);
                    dataSended = true;
                }
                else
                {
                    Logger.LogError("ClientInfo for '" + clientId + "' not found");
                }
                if (m_multithreaded)
                {
                    EventCmdSended.SafeInvoke(cmd, clientId);
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventCmdSended.SafeInvoke(cmd, clientId);
                        }
                        );
                    }
                }
            }
            if (needLoopback)
            {
                ProcessCommand(null, data, len);
            }
            if (dataSended)
            {
                NetworkTraffic.PacketSended(cmd.GetType(), len);
            }
            ReturnSendedToPool(cmd);
        }

        public override void SendAllClients(CmdDesc cmd)
        {
            if (!IsServer())
            {
                Logger.LogError("Connection not in server mode. Can't send cmd " + cmd.Name());
                return;
            }

            MPLogger.LogCmdSended(cmd, CmdSendMode.All);

            int len = 0;
            var data = PackData(cmd, out len);

            bool dataSended = false;
            foreach (var client in m_server.Clients)
            {
                client.Send(data, len);
                dataSended = true;
                if (m_multithreaded)
                {
                    EventCmdSended.SafeInvoke(cmd, client.ID);
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventCmdSended.SafeInvoke(cmd, client.ID);
                        }
                        );
                    }
                }
            }

            if (dataSended)
            {
                NetworkTraffic.PacketSended(cmd.GetType(), len);
            }
            ReturnSendedToPool(cmd);
        }

        public override bool IsClient()
        {
            return m_connectionType == ConnectionType.Client;
        }

        public override bool IsServer()
        {
            return m_connectionType == ConnectionType.Server;
        }

        public override bool IsValid()
        {
            return IsClient() || IsServer();
        }

        public override bool IsAvailable()
        {
            return true;
        }

        public HostInfo GetHostInfo()
        {
            return m_hostInfo;
        }

        public ClientInfo GetClientInfo()
        {
            return m_client;
        }

        public Server GetServerInfo()
        {
            return m_server;
        }
        #endregion // PublicMethods

        #region Private
        void OnAsyncConnected(IAsyncResult ar)
        {
            var sock = (Socket)ar.AsyncState;
            if (sock.Connected)
            {
                sock.EndConnect(ar);
                Log("Connection with remote node is success");
                ServerId = m_defaultServerId;
                m_client = new ClientInfo(sock, false);
                lock (m_client)
                {
                    m_client.OnClose += OnClientClose;
                    m_client.OnReadBytes += OnClientReadData;
                    m_client.BeginReceive();
                    LocalId = m_client.ID;
                }
                this.DelayController.AddPlayerId(ServerId);
                State = NetworkState.ClientActive;
                m_connectionType = ConnectionType.Client;
                if (m_multithreaded)
                {
                    EventConnectedToServer.SafeInvoke();
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventConnectedToServer.SafeInvoke();
                        }
                        );
                    }
                }
                OnNeedPlayerPing(ServerId);
            }
            else
            {
                Logger.LogError("Connection with remote node is failed. ");
                sock.Close();
                if (m_multithreaded)
                {
                    EventFailedToConnect.SafeInvoke();
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventFailedToConnect.SafeInvoke();
                        }
                        );
                    }
                }
                State = NetworkState.None;
                m_connectionType = ConnectionType.None;
            }

            ar = null;
        }

        /// <summary>
        /// Returns a sent command to the pool once the events queued for it have run.
        /// </summary>
        void ReturnSendedToPool(CmdDesc cmd)
        {
            if (m_multithreaded)
            {
                cmd.ReturnToPool();
            }
            else
            {
                lock (m_actionsQueue)
                {
                    m_actionsQueue.Enqueue(() => cmd.ReturnToPool());
                }
            }
        }

        bool OnClientConnect(Server server, ClientInfo client)
        {
            if (server != m_server)
            {
                return false;
            }

            Log("Client connected " + NetUtils.RemoteInfo(client));

            this.DelayController.AddPlayerId(client.ID);
            client.OnClose += OnClientClose;
            client.OnReadBytes += OnClientReadData;
            return true;
        }

        bool OnClientReady(Server server, ClientInfo client)
        {
            Log("Client ready " + NetUtils.RemoteInfo(client));
            if (m_multithreaded)
            {
                EventPlayerConnected.SafeInvoke(client);
            }
            else
            {
                lock (m_actionsQueue)
                {
                    m_actionsQueue.Enqueue(() =>
                    {
                        EventPlayerConnected.SafeInvoke(client);
                    }
                    );
                }
            }
            return true;
        }

        void OnClientReadData(ClientInfo ci, byte[] bytes, int len)
        {
            if (m_multithreaded)
            {
                ProcessCommand(ci, bytes, len);
            }
            else
            {
                lock (m_actionsQueue)
                {
                    m_actionsQueue.Enqueue(() =>
                    {
                        ProcessCommand(ci, bytes, len);
                    }
                    );
                }
            }
        }

        void ProcessCommand(ClientInfo from, byte[] data, int len)
        {
            int remoteId;
            if (IsClient())
            {
                remoteId = ServerId;
            }
            else
            {
                if (from == null)
                {
                    Assert.Test(ServerId == LocalId, "ServerId and LocalId: " + ServerId + " != " + LocalId);
                    remoteId = LocalId;
                }
                else
                {
                    remoteId = from.ID;
                }
            }

            int readed = 0;
            var cmd = CmdDesc.Unpack(data, 0, len, out readed);

            if (cmd == null)
            {
                Logger.LogWarning("Received data invalid. Try get Desc by AssemblyIndex");
                if (len < sizeof(int))
                {
                    Logger.LogError("Invalid data received from '" + NetUtils.RemoteIpAddres(from) + "'");
                }
                else
                {
                    int assemblyIndex = BitConverter.ToInt32(data, 0);
                    var descByIndex = CmdDesc.GetDesc(assemblyIndex);
                    if (descByIndex != null)
                    {
                        Logger.LogWarning(string.Format("Wrong CmdDesc with AssemblyIndex {0} recieved. This is {1}. Length {2}, readed {3}", assemblyIndex, descByIndex.Name(), len, readed));
                    }
                    else
                    {
                        Logger.LogWarning(string.Format("Wrong CmdDesc with AssemblyIndex {0} recieved. Not found desc with the same AssemblyIndex. Length {1}, readed {2}", assemblyIndex, len, readed));
                    }
                }

                Kick(remoteId);
                return;
            }

            if (readed < len)
            {
                Logger.LogError(string.Format("{0} recieved. Length {1} but readed {2} bytes only.", cmd.Name(), len, readed));
                cmd.ReturnToPool();
                Kick(remoteId);
                return;
            }
            cmd.From = remoteId;

            if (cmd.From != LocalId)
            {
                NetworkTraffic.PacketReceived(cmd.GetType(), readed);
            }

            // Handling ping command
            if (cmd is CmdPingDesc)
            {
                var response = CmdDesc.Get<CmdPingAnswerDesc>();
                response.SomeData = 1;
                if (IsClient())
                {
                    Send(response);
                }
                else if (IsServer())
                {
                    Send(response, from);
                }
            }
            // Handling ping answer command
            else if (cmd is CmdPingAnswerDesc)
            {
                if (IsClient())
                {
                    Ping = (int)((DateTime.Now - m_pingStarted).TotalMilliseconds / 2);
                }
            }
            else
            {
                if (cmd.Handler == null)
                {
                    Logger.LogError("Handler for command '" + cmd.GetType().Name + "' not found.");
                    cmd.ReturnToPool();
                    Kick(remoteId);
                    return;
                }
            }

            EventCmdReceived.SafeInvoke(cmd);
        }

        void OnClientClose(ClientInfo clientInfo)
        {
            if (IsClient())
            {
                m_connectionType = ConnectionType.None;
                if (m_multithreaded)
                {
                    EventDisconnectedFromServer.SafeInvoke();
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventDisconnectedFromServer.SafeInvoke();
                        }
                        );
                    }
                }
                this.DelayController.RemovePlayerId(ServerId);
            }
            else if (IsServer())
            {
                Log("OnClientClose");
                if (m_multithreaded)
                {
                    EventPlayerDisconnected.SafeInvoke(clientInfo.ID);
                }
                else
                {
                    lock (m_actionsQueue)
                    {
                        m_actionsQueue.Enqueue(() =>
                        {
                            EventPlayerDisconnected.SafeInvoke(clientInfo.ID);
                        }
                        );
                    }
                }
                this.DelayController.RemovePlayerId(clientInfo.ID);
            }
        }
        #endregion // Private

        #region Privates
        enum ConnectionType
        {
            None,
            Client,
            Server
        }

        class Packet
        {
            public ClientInfo m_client;
            public byte[] m_data;
            public int m_dataLen;

            public Packet(ClientInfo client, byte[] data, int len)
            {
                m_client = client;
                m_data = new byte[len];
                Array.Copy(data, m_data, len);
                m_dataLen = len;
            }
        }
        #endregion // Privates
    }
}
