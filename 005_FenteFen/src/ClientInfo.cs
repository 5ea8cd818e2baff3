using System;
using System.Net.Sockets;
using System.Threading;

using SM_Core;

namespace FenteFen
{
    /// <summary>
    /// One end of a TCP connection. Each message goes out framed by its length (4 bytes, little
    /// endian), so OnReadBytes gets exactly one whole message however TCP splits or joins them.
    /// Every ClientInfo gets a unique ID above 1, the server's.
    /// </summary>
    public class ClientInfo
    {
        private const int HeaderSize = sizeof(int);
        private const int MaxMessageSize = 16 * 1024 * 1024;

        private static int sm_lastId = 1;

        private readonly object m_sendLock = new object();
        private readonly byte[] m_buffer = new byte[8192];
        private byte[] m_pending = new byte[8192];
        private int m_pendingLength;
        private int m_closed;

        public event ConnectionClosed OnClose;
        public event ConnectionReadBytes OnReadBytes;

        /// <param name="startReceiving">Begins reading at once; else the owner calls BeginReceive once its handlers are set.</param>
        public ClientInfo(Socket socket, bool startReceiving)
        {
            Socket = socket;
            ID = Interlocked.Increment(ref sm_lastId);
            if (startReceiving)
            {
                BeginReceive();
            }
        }

        public int ID { get; private set; }

        public Socket Socket { get; private set; }

        public void BeginReceive()
        {
            try
            {
                Socket.BeginReceive(m_buffer, 0, m_buffer.Length, SocketFlags.None, OnReceived, null);
            }
            catch (Exception ex)
            {
                Close("Receive failed", ex);
            }
        }

        public void Send(byte[] data, int len)
        {
            var frame = new byte[HeaderSize + len];
            BitConverter.TryWriteBytes(new Span<byte>(frame, 0, HeaderSize), len);
            Buffer.BlockCopy(data, 0, frame, HeaderSize, len);
            try
            {
                lock (m_sendLock)
                {
                    Socket.Send(frame);
                }
            }
            catch (Exception ex)
            {
                Close("Send failed", ex);
            }
        }

        /// <summary>
        /// Closes the connection once; OnClose is raised the first time only.
        /// </summary>
        public void Close(string reason, Exception error)
        {
            if (Interlocked.Exchange(ref m_closed, 1) != 0)
            {
                return;
            }

            if (reason != null || error != null)
            {
                Logger.Log("CI", "Closing connection " + ID + ": " + reason + (error != null ? " " + error.Message : string.Empty));
            }

            try
            {
                Socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }
            Socket.Close();

            var onClose = OnClose;
            if (onClose != null)
            {
                onClose(this);
            }
        }

        private void OnReceived(IAsyncResult ar)
        {
            int read;
            try
            {
                read = Socket.EndReceive(ar);
            }
            catch (Exception ex)
            {
                Close("Connection lost", ex is ObjectDisposedException ? null : ex);
                return;
            }

            if (read <= 0)
            {
                Close("Closed by the other side", null);
                return;
            }

            Append(read);
            int start = 0;
            while (m_closed == 0 && m_pendingLength - start >= HeaderSize)
            {
                int len = BitConverter.ToInt32(m_pending, start);
                if (len < 0 || len > MaxMessageSize)
                {
                    Close("Invalid message length " + len, null);
                    return;
                }
                if (m_pendingLength - start < HeaderSize + len)
                {
                    break;
                }

                var message = new byte[len];
                Buffer.BlockCopy(m_pending, start + HeaderSize, message, 0, len);
                start += HeaderSize + len;

                var onReadBytes = OnReadBytes;
                if (onReadBytes != null)
                {
                    onReadBytes(this, message, len);
                }
            }
            m_pendingLength -= start;
            Buffer.BlockCopy(m_pending, start, m_pending, 0, m_pendingLength);

            if (m_closed == 0)
            {
                BeginReceive();
            }
        }

        private void Append(int read)
        {
            if (m_pendingLength + read > m_pending.Length)
            {
                Array.Resize(ref m_pending, Math.Max(m_pending.Length * 2, m_pendingLength + read));
            }
            Buffer.BlockCopy(m_buffer, 0, m_pending, m_pendingLength, read);
            m_pendingLength += read;
        }
    }
}
