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
        private int m_closeRaised;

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

        /// <summary>
        /// Reads until the connection closes. Reads that complete at once are handled in this loop,
        /// not by OnReceived, so a fast sender cannot deepen the stack.
        /// </summary>
        public void BeginReceive()
        {
            IAsyncResult ar;
            do
            {
                try
                {
                    ar = Socket.BeginReceive(m_buffer, 0, m_buffer.Length, SocketFlags.None, OnReceived, null);
                }
                catch (Exception ex)
                {
                    Close("Receive failed", ex);
                    return;
                }
            }
            while (ar.CompletedSynchronously && Received(ar));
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
                    Socket.SendExt(frame);
                }
            }
            catch (Exception ex)
            {
                Close("Send failed", ex);
            }
        }

        /// <summary>
        /// Closes the connection; OnClose is raised once, by the first caller that reaches it, so no
        /// caller returns before it has been raised and none waits for another.
        /// </summary>
        public void Close(string reason, Exception error)
        {
            if (Interlocked.Exchange(ref m_closed, 1) == 0 && (reason != null || error != null))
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
            if (Interlocked.Exchange(ref m_closeRaised, 1) == 0 && onClose != null)
            {
                onClose(this);
            }
        }

        private void OnReceived(IAsyncResult ar)
        {
            if (!ar.CompletedSynchronously && Received(ar))
            {
                BeginReceive();
            }
        }

        /// <summary>Handles a finished read; true while the connection stays open.</summary>
        private bool Received(IAsyncResult ar)
        {
            int read;
            try
            {
                read = Socket.EndReceive(ar);
            }
            catch (Exception ex)
            {
                Close("Connection lost", ex is ObjectDisposedException ? null : ex);
                return false;
            }

            if (read <= 0)
            {
                Close("Closed by the other side", null);
                return false;
            }

            Append(read);
            int start = 0;
            while (m_closed == 0 && m_pendingLength - start >= HeaderSize)
            {
                int len = BitConverter.ToInt32(m_pending, start);
                if (len < 0 || len > MaxMessageSize)
                {
                    Close("Invalid message length " + len, null);
                    return false;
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
            return m_closed == 0;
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
