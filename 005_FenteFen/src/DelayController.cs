namespace FenteFen
{
#if !UNITY_WEBGL &&!PLAY_FAB
    using System;
#endif
    using System.Collections.Generic;
    using System.Threading;

    using SM_Core;

    public class DelayController
    {
        public Action<int> EventNeedPlayerKick;
        public Action<int> EventNeedPlayerPing;

        class PlayerDelay
        {
            public int m_playerId;
            public float m_in;
            public float m_out;

            public PlayerDelay(int playerId)
            {
                m_playerId = playerId;
                m_in = 0;
                m_out = 0;
            }
        }

        List<PlayerDelay> m_playersDelay = new List<PlayerDelay>();

        List<int> m_playersToRemove = new List<int>();
        List<int> m_updateIn = new List<int>();
        List<int> m_updateOut = new List<int>();

        NetworkConnection m_connection = null;

        public void Init(NetworkConnection connection)
        {
            m_connection = connection;
            m_connection.EventCmdSended += OnCmdSended;
            m_connection.EventCmdReceived += OnCmdReceived;
        }

        public void OnCmdSended(CmdDesc desc, int to)
        {
            if (m_connection.LocalId == to)
            {
                return;
            }

            if (desc is CmdPingDesc)
            {
                UpdatePlayerDelayOut(to);
            }
        }

        public void OnCmdReceived(CmdDesc desc)
        {
            if (m_connection.LocalId == desc.From)
            {
                return;
            }

            UpdatePlayerDelayIn(desc.From);
        }

        public void Tick(float deltaTime)
        {
            PlayerDelay delay;
            using (DdMonitor.Lock(m_playersToRemove))
            {
                while (m_playersToRemove.Count > 0)
                {
                    delay = GetPlayerDelay(m_playersToRemove[0]);
                    m_playersToRemove.Remove(m_playersToRemove[0]);

                    if (delay == null)
                    {
                        continue;
                    }
                        using (DdMonitor.Lock(m_updateIn))
                            m_updateIn.Remove(delay.m_playerId);
                        using (DdMonitor.Lock(m_updateOut))
                            m_updateOut.Remove(delay.m_playerId);
                        using (DdMonitor.Lock(m_playersDelay))
                            m_playersDelay.Remove(delay);

                }
            }

            using (DdMonitor.Lock(m_updateIn))
            {
                while (m_updateIn.Count > 0)
                {
                    delay = GetPlayerDelay(m_updateIn[0]);
                    if (delay != null)
                    {
                        if (delay.m_in >= 0)
                        {
                            delay.m_in = 0;
                        }
                    }
                    m_updateIn.Remove(m_updateIn[0]);
                }
            }

            using (DdMonitor.Lock(m_updateOut))
            {
                while (m_updateOut.Count > 0)
                {
                    delay = GetPlayerDelay(m_updateOut[0]);
                    if (delay != null)
                    {
                        if (delay.m_out >= 0)
                        {
                            delay.m_out = 0;
                        }
                    }
                    m_updateOut.Remove(m_updateOut[0]);
                }
            }

            using (DdMonitor.Lock(m_playersDelay))
            {
                for (int i = 0; i < m_playersDelay.Count; i++)
                {
                    delay = m_playersDelay[i];

                    delay.m_in += deltaTime;
                    delay.m_out += deltaTime;

                    if (delay.m_in > m_connection.NetworkAdapter.GetMaxDelayForPlayer(delay.m_playerId))
                    {
                        if (EventNeedPlayerKick != null)
                        {
                            EventNeedPlayerKick(delay.m_playerId);
                        }
                    }

                    float pingTime = m_connection.NetworkAdapter.GetTimeToPing();
                    if (pingTime > 0f && delay.m_out > pingTime)
                    {
                        delay.m_out = 0;
                        if (EventNeedPlayerPing != null)
                        {
                            EventNeedPlayerPing(delay.m_playerId);
                        }
                    }
                }
            }
        }

        public void DeInit()
        {
            m_connection.EventCmdReceived -= OnCmdReceived;
            m_connection.EventCmdSended -= OnCmdSended;
            using (DdMonitor.Lock(m_playersDelay))
                m_playersDelay.Clear();
            using (DdMonitor.Lock(m_playersToRemove))
                m_playersToRemove.Clear();
            using (DdMonitor.Lock(m_updateIn))
                m_updateIn.Clear();
            using (DdMonitor.Lock(m_updateOut))
                m_updateOut.Clear();
        }

        public float GetPlayerDelayIn(int playerId)
        {
            PlayerDelay delay = GetPlayerDelay(playerId);
            if (delay == null)
            {
                if (playerId != m_connection.ServerId)
                {
                    return -1f;
                }
                return 0f;
            }
            return delay.m_in;
        }

        public float GetPlayerDelayOut(int playerId)
        {
            PlayerDelay delay = GetPlayerDelay(playerId);
            if (delay == null)
            {
                if (playerId != m_connection.ServerId)
                {
                    return -1f;
                }
                return 0f;
            }
            return delay.m_out;
        }

        public void NeedPlayerWaitLong(int playerId, float howLong)
        {
            PlayerDelay delay = GetPlayerDelay(playerId);
            if (delay == null)
            {
                return;
            }

            delay.m_out = -howLong;
            delay.m_in = -howLong;
        }

        public void ResetPlayerWaitLong(int playerId)
        {
            PlayerDelay delay = GetPlayerDelay(playerId);
            if (delay == null)
            {
                return;
            }
            delay.m_out = 0;
            delay.m_in = 0;
        }

        private void UpdatePlayerDelayIn(int playerId)
        {
            using (DdMonitor.Lock(m_updateIn))
            {
                PlayerDelay playerDelay = GetPlayerDelay(playerId);
                if (playerDelay != null)
                {
                    if (m_connection.IsClient() || m_connection.LocalId != playerId)
                    {
                        m_updateIn.Add(playerId);
                    }
                }
            }
        }

        private void UpdatePlayerDelayOut(int playerId)
        {
            using (DdMonitor.Lock(m_updateOut))
            {
                PlayerDelay playerDelay = GetPlayerDelay(playerId);
                if (playerDelay != null)
                {
                    m_updateOut.Add(playerId);
                }
            }
        }

        public void AddPlayerId(int playerId)
        {
            PlayerDelay delay;

            using (DdMonitor.Lock(m_playersDelay))
            {
                if (m_playersDelay.Find(c => c.m_playerId == playerId) != null)
                {
                    Logger.LogWarning("PlayerDelay with ID " + playerId + " already exist!");
                    return;
                }

                delay = new PlayerDelay(playerId);
                m_playersDelay.Add(delay);
            }
        }

        public void RemovePlayerId(int playerId)
        {
            using (DdMonitor.Lock(m_playersToRemove))
                m_playersToRemove.Add(playerId);
        }

        private PlayerDelay GetPlayerDelay(int playerId)
        {
            using (DdMonitor.Lock(m_playersDelay))
            {
                var res = m_playersDelay.Find(c => c.m_playerId == playerId);
                if (res == null)
                {
                    Logger.LogWarning("PlayerDelay with ID " + playerId + " isn't found. Already disconnected?");
                }
                return res;
            }

        }
    }
}
