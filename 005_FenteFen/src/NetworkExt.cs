/*
 * Socket extensions for connecting asynchronously with a callback, sending without waiting, and
 * receiving with a blocking call. Send completions are finished in OnAsyncSended, which logs a
 * warning on failure instead of throwing. The connect helpers make sure the callback runs exactly
 * once, whether the connect completes synchronously or asynchronously.
 */
using System;
using System.Net;
using System.Net.Sockets;
using SM_Core;

namespace FenteFen
{
    public static class NetworkExt
    {
        public static int SendSyncTimeout = 10500;
        public static int ReceiveTimeout = 10500;

        private static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(10);
        public static void ConnectAsync(this Socket socket, string address, int port, EventHandler<SocketAsyncEventArgs> callback)
        {
            // IPAddress.Parse throws on text that is not a valid IP address.
            socket.ConnectAsync(new IPEndPoint(IPAddress.Parse(address), port), callback);
        }

        public static void ConnectAsync(this Socket socket, IPEndPoint endpoint, EventHandler<SocketAsyncEventArgs> callback)
        {
            var socketArgs = new SocketAsyncEventArgs();
            socketArgs.Completed += callback;
            socketArgs.RemoteEndPoint = endpoint;
            // Socket.ConnectAsync returns false when the connect has already completed
            // synchronously. In that case Completed is not raised, so the handler is unsubscribed
            // and the callback is invoked directly, with the socket as sender.
            if (!socket.ConnectAsync(socketArgs))
            {
                socketArgs.Completed -= callback;
                callback(socket, socketArgs);
            }
        }

        public static void SendExt(this Socket socket, byte[] buffer)
        {
            socket.SendExt(buffer, buffer.Length);
        }

        public static void SendExt(this Socket socket, byte[] buffer, int size)
        {
            // This returns at once. The socket is passed as the state so that OnAsyncSended can
            // end the send.
            socket.BeginSend(buffer, 0, size, SocketFlags.None, OnAsyncSended, socket);
        }

        /// <summary>
        /// Runs when a send completes. It ends the operation only while the socket is still
        /// connected. A disconnected socket or a failing EndSend produces a warning, not an
        /// exception.
        /// </summary>
        static void OnAsyncSended(IAsyncResult ar)
        {
            try
            {
                var sock = (Socket)ar.AsyncState;
                if (sock != null && sock.Connected)
                {
                    sock.EndSend(ar);
                }
                else
                {
                    Logger.LogWarning("Cannot EndSend: socket already disconnected");
                }
            }
            catch (Exception ex)
            {
                Logger.LogWarning("Failed EndSend: " + ex);
            }
            ar = null;
        }

        /// <summary>
        /// This blocks until data arrives. It returns the number of bytes read, and zero when the
        /// remote side has closed the connection.
        /// </summary>
        public static int ReceiveSync(this Socket socket, byte[] buffer)
        {
            return socket.Receive(buffer);
        }

        public static int ReceiveSync(this Socket socket, byte[] buffer, int size)
        {
            return socket.Receive(buffer, size, SocketFlags.None);
        }
    }
}
