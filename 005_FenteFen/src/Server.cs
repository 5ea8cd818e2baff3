/*
 * Accepts clients in a chain of asynchronous accepts: each OnAccepted handles one socket and then
 * calls Accept again, which stops re-arming once Close sets m_closed. The client list is read by
 * callers and changed by accept and close callbacks on other threads, so each access locks it. A
 * client joins the list before OnClientConnect is asked and leaves it through its OnClose.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace FenteFen
{
    /// <summary>
    /// Listens on a TCP port. For each client it accepts, it asks OnClientConnect (false closes
    /// the client), raises OnClientReady, then starts reading. A closed client leaves Clients.
    /// </summary>
    public class Server
    {
        private readonly Socket m_listener;
        private readonly List<ClientInfo> m_clients = new List<ClientInfo>();
        private bool m_closed;

        public event ClientEvent OnClientConnect;
        public event ClientEvent OnClientReady;

        /// <summary>
        /// Address servers listen on: every interface unless a host sets another.
        /// </summary>
        public static IPAddress ListenAddress { get; set; } = IPAddress.Any;

        public Server(int port, DelayController delayController)
        {
            m_listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            m_listener.Bind(new IPEndPoint(ListenAddress, port));
            // Up to 100 pending connections can wait to be accepted.
            m_listener.Listen(100);
            Accept();
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while clients are being added or removed.
        /// </summary>
        public ClientInfo[] Clients
        {
            get
            {
                lock (m_clients)
                {
                    return m_clients.ToArray();
                }
            }
        }

        /// <summary>
        /// Linear search by ID; gives null when no client matches.
        /// </summary>
        public ClientInfo this[int id]
        {
            get
            {
                lock (m_clients)
                {
                    return m_clients.Find(c => c.ID == id);
                }
            }
        }

        public bool ContainsClient(int id)
        {
            return this[id] != null;
        }

        public bool ContainsClient(ClientInfo client)
        {
            lock (m_clients)
            {
                return m_clients.Contains(client);
            }
        }

        /// <summary>
        /// The flag is set first so a pending accept callback won't re-arm. Iterating the copy
        /// matters because each close removes its client from m_clients.
        /// </summary>
        public void Close()
        {
            m_closed = true;
            m_listener.Close();
            foreach (var client in Clients)
            {
                client.Close("Server closed", null);
            }
        }

        private void OnAccepted(IAsyncResult ar)
        {
            Socket socket;
            try
            {
                socket = m_listener.EndAccept(ar);
            }
            catch (Exception)
            {
                // A failed accept, such as after the listener closes, just re-arms; Accept then
                // does nothing once m_closed is set or the socket is disposed.
                Accept();
                return;
            }

            socket.NoDelay = true;
            // Receiving starts later, so OnReadBytes handlers can be attached in OnClientReady
            // before any data arrives.
            var client = new ClientInfo(socket, false);
            lock (m_clients)
            {
                m_clients.Add(client);
            }
            client.OnClose += OnClientClosed;

            var onConnect = OnClientConnect;
            if (onConnect != null && !onConnect(this, client))
            {
                // Close raises OnClose, whose OnClientClosed handler removes the refused client
                // from the list.
                client.Close("Refused by the server", null);
            }
            else
            {
                var onReady = OnClientReady;
                if (onReady != null)
                {
                    onReady(this, client);
                }
                client.BeginReceive();
            }

            Accept();
        }

        private void Accept()
        {
            try
            {
                if (!m_closed)
                {
                    m_listener.BeginAccept(OnAccepted, null);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void OnClientClosed(ClientInfo client)
        {
            lock (m_clients)
            {
                m_clients.Remove(client);
            }
        }
    }
}
