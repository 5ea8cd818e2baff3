using System.Net;
using System.Net.Sockets;
using SM_Core;

namespace FenteFen
{
    public struct SocksProxy
    {
        public IPAddress host;
        public ushort port;
        public string username;
        public string password;

        public SocksProxy(string hostname, ushort port, string username, string password)
        {
            this.port = port;
            this.username = username;
            this.password = password;
            host = System.Array.Find(Dns.GetHostAddresses(hostname), a => a.AddressFamily == AddressFamily.InterNetwork);
        }
    }
}
