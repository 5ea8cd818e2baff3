/*
 * Network helper extensions. They read the address and port from socket endpoints, find a default
 * gateway, probe for a free TCP port, and detect a 64-bit platform.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace FenteFen
{
    public static class NetUtils
    {
        /// <summary>
        /// The cast throws InvalidCastException if the endpoint is not an IPEndPoint.
        /// </summary>
        public static string IpAddress(this EndPoint endPoint)
        {
            return ((IPEndPoint)endPoint).Address.ToString();
        }

        public static int Port(this EndPoint endPoint)
        {
            return ((IPEndPoint)endPoint).Port;
        }

        public static string RemoteIpAddres(this ClientInfo clientInfo)
        {
            return clientInfo.Socket.RemoteEndPoint.IpAddress();
        }

        public static string LocalIpAddres(this ClientInfo clientInfo)
        {
            return clientInfo.Socket.LocalEndPoint.IpAddress();
        }

        public static int RemotePort(this ClientInfo clientInfo)
        {
            return clientInfo.Socket.RemoteEndPoint.Port();
        }

        public static string RemoteInfo(this ClientInfo clientInfo)
        {
            return string.Format("[{0}:{1}]", clientInfo.RemoteIpAddres(), clientInfo.RemotePort());
        }

        /// <summary>
        /// Looks only at the first interface the system reports and that interface's first gateway.
        /// The method returns null if either one is missing.
        /// </summary>
        public static IPAddress GetDefaultGateway()
        {
            var networkInterface = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault();
            if (networkInterface == null) return null;

            var address = networkInterface.GetIPProperties().GatewayAddresses.FirstOrDefault();
            return address == null ? null : address.Address;
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick a free loopback port. The socket is
        /// closed before returning, so the port is known to be free only at the moment of the bind.
        /// </summary>
        public static int GetFreePort()
        {
            var endPoint = new IPEndPoint(IPAddress.Loopback, 0);
            var socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            socket.Bind(endPoint);
            var port = ((IPEndPoint)socket.LocalEndPoint).Port;
            socket.Close();
            return port;
        }

        public static int GetFreePort(int startPort, int endPort)
        {
            int realStartPort = startPort < endPort ? startPort : endPort;
            int realEndPort = endPort > startPort ? endPort : startPort;
            IPAddress ipAddress = IPAddress.Parse("127.0.0.1");
            for (int port = realStartPort; port <= realEndPort; port++)
            {
                try
                {
                    using var testSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    testSocket.Bind(new IPEndPoint(ipAddress, port));
                    testSocket.Close();
                    return port;
                }
                catch
                {
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns true for a 64-bit process. It also returns true when PROCESSOR_ARCHITEW6432 is
        /// set and does not start with "x86".
        /// </summary>
        public static bool Is64BitPlatform()
        {
            string architew6432 = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            return Environment.Is64BitProcess || !string.IsNullOrEmpty(architew6432) && architew6432.Substring(0, 3) != "x86";
        }
    }
}
