/*
 * Tracks network traffic as running totals, per-command-type counters and two rolling timelines of
 * recent packet sizes. PacketSended and PacketReceived stamp each packet with the internal clock
 * and update every view. Tick advances that clock and drops timeline entries older than the
 * window, and the bandwidth getters average what remains. Each collection is guarded by a
 * DdMonitor lock on itself, while the totals use Interlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace FenteFen
{
    public class NetworkTraffic
    {
        private int m_bytesSended = 0;
        private int m_bytesRecieved = 0;

        private int m_packetsSended = 0;
        private int m_packetsRecieved = 0;

        private Dictionary<System.Type, CmdTraffic> m_descTraffic = null;

        private float m_time = 0f;
        /// <summary>
        /// Window length in the same units as the deltaTime passed to Tick; it controls both
        /// pruning and the per-second average.
        /// </summary>
        private float m_bandwidthTime = 5f;

        /// <summary>
        /// Holds (m_time at enqueue, byte count) pairs in arrival order, so the oldest entry sits
        /// at the head where ClearBandwidth checks it.
        /// </summary>
        private Queue<KeyValuePair<float, int>> m_bandwidthInTimeline = null;
        private Queue<KeyValuePair<float, int>> m_bandwidthOutTimeline = null;
        
        public NetworkTraffic()
        {
            m_descTraffic = new Dictionary<Type, CmdTraffic>();
            m_bandwidthInTimeline = new Queue<KeyValuePair<float, int>>();
            m_bandwidthOutTimeline = new Queue<KeyValuePair<float, int>>();
        }
        /// <summary>
        /// Only Tick advances m_time and prunes. Without calls, new entries all carry the same
        /// stamp and never expire.
        /// </summary>
        public void Tick(float deltaTime)
        {
            m_time += deltaTime;

            ClearBandwidth(m_bandwidthInTimeline);
            ClearBandwidth(m_bandwidthOutTimeline);
        }           
        public void PacketSended(Type cmdType, int byteCount)
        {
            // The timeline and the per-type dictionary use separate locks, so a reader may see one
            // updated before the other.
            using (DdMonitor.Lock(m_bandwidthOutTimeline, false))
            {
                m_bandwidthOutTimeline.Enqueue(new KeyValuePair<float, int>(m_time, byteCount));
            }

            CmdTraffic cmdTraffic;

            using (DdMonitor.Lock(m_descTraffic, false))
            {
                // The first packet of a type creates its zeroed counter entry.
                if (m_descTraffic.ContainsKey(cmdType))
                {
                    cmdTraffic = m_descTraffic[cmdType];
                }
                else
                {
                    cmdTraffic = new CmdTraffic();
                    m_descTraffic.Add(cmdType, cmdTraffic);
                }
                cmdTraffic.m_sendedCount++;
                cmdTraffic.m_sendedBytes += byteCount;
                cmdTraffic.m_updateTime = DateTime.Now;
            }

            // Totals are updated with Interlocked outside the locks; the Get*Info methods read
            // them without synchronization.
            Interlocked.Increment(ref m_packetsSended);
            Interlocked.Add(ref m_bytesSended, byteCount);
        }
        public void PacketReceived(Type cmdType, int byteCount)
        {
            using (DdMonitor.Lock(m_bandwidthInTimeline, false))
            {         
                m_bandwidthInTimeline.Enqueue(new KeyValuePair<float, int>(m_time, byteCount));
            }

            CmdTraffic cmdTraffic;

            using (DdMonitor.Lock(m_descTraffic, false))
            {
                if (m_descTraffic.ContainsKey(cmdType))
                {
                    cmdTraffic = m_descTraffic[cmdType];
                }
                else
                {
                    cmdTraffic = new CmdTraffic();
                    m_descTraffic.Add(cmdType, cmdTraffic);
                }
                cmdTraffic.m_receivedCount++;
                cmdTraffic.m_receivedBytes += byteCount;
                cmdTraffic.m_updateTime = DateTime.Now;
            }

            Interlocked.Increment(ref m_packetsRecieved);
            Interlocked.Add(ref m_bytesRecieved, byteCount);
        }
        public string GetSendedInfo()
        {
            return "Sended: " + m_packetsSended + " packets (" + ConvertBytes(m_bytesSended) + ")";
        }
        public string GetRecievedInfo()
        {
            return "Received: " + m_packetsRecieved + " packets (" + ConvertBytes(m_bytesRecieved) + ")";
        }
        public string GetBandwidthInInfo()
        {
            int total = 0;

            using (DdMonitor.Lock(m_bandwidthInTimeline, false))
            {
                // The sum is divided by the full window even if less time has passed. For example,
                // 10240 bytes in the window gives 10240 / 5 = 2048, which is shown as "2 KBytes /
                // sec".
                total = (int)(m_bandwidthInTimeline.Sum(pair => pair.Value) / m_bandwidthTime);
            }

            string str = ConvertBytes(total) + " / sec";

            return str;
        }
        public string GetBandwidthOutInfo()
        {
            int total = 0;

            using (DdMonitor.Lock(m_bandwidthOutTimeline, false))
            {
                total = (int)(m_bandwidthOutTimeline.Sum(pair => pair.Value) / m_bandwidthTime);
            }

            string str = ConvertBytes(total) + " / sec";

            return str;
        }
        /// <summary>
        /// Returns the live shared instance, which later packets keep mutating. An unknown type is
        /// added with zero counts as a side effect.
        /// </summary>
        public CmdTraffic GetTraffic(Type cmdType)
        {
            CmdTraffic cmdTraffic;
            using (DdMonitor.Lock(m_descTraffic, false))
            {
                if (m_descTraffic.ContainsKey(cmdType))
                {
                    cmdTraffic = m_descTraffic[cmdType];
                }
                else
                {
                    cmdTraffic = new CmdTraffic();
                    m_descTraffic.Add(cmdType, cmdTraffic);
                }
            }

            return cmdTraffic;
        }
        private void ClearBandwidth(Queue<KeyValuePair<float, int>> bandwidthTimeline)
        {
            using (DdMonitor.Lock(bandwidthTimeline, false))
            {
                // Only entries strictly older than the window are removed. At m_time 12 with a
                // 5-second window, an entry stamped 7 stays (5 > 5 is false), while one stamped
                // 6.9 is dropped.
                while (bandwidthTimeline.Count > 0 && m_time - bandwidthTimeline.First().Key > m_bandwidthTime)
                {
                    bandwidthTimeline.Dequeue();
                }
            }
        }
        /// <summary>
        /// Uses binary units. 1536 gives "1.5 KBytes", 1048576 gives "1 MBytes", and any value
        /// below 1024, including a negative one, stays in Bytes.
        /// </summary>
        private string ConvertBytes(int bytes)
        {
            if (bytes < 1024)
            {
                return bytes + " Bytes";
            }

            int kb = 1024;
            int mb = kb * kb;

            if (bytes < mb)
            {
                float value = (float)bytes / (float)kb;

                return Math.Round(value, 2) + " KBytes";
            }
            else
            {
                float value = (float)bytes / (float)mb;

                return Math.Round(value, 2) + " MBytes";
            }
        }

        /// <summary>
        /// Per-command-type counters with plain mutable fields. NetworkTraffic writes them only
        /// while holding the m_descTraffic lock.
        /// </summary>
        public class CmdTraffic
        {
            public int m_receivedCount;
            public int m_receivedBytes;
            public int m_sendedCount;
            public int m_sendedBytes;
            public DateTime m_updateTime;
        }
    }
}
