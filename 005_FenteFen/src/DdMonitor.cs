using System;
using System.Threading;

using SM_Core;

namespace FenteFen
{
    /// <summary>
    /// Monitor lock released by Dispose, for "using (DdMonitor.Lock(obj))". Unless told not to, it
    /// detects a lock held too long: it logs a possible deadlock, then goes on waiting.
    /// </summary>
    public static class DdMonitor
    {
        public static readonly TimeSpan DeadlockTimeout = TimeSpan.FromSeconds(10);

        public static IDisposable Lock(object obj)
        {
            return Lock(obj, true);
        }

        public static IDisposable Lock(object obj, bool detectDeadlock)
        {
            if (!detectDeadlock)
            {
                Monitor.Enter(obj);
            }
            else if (!Monitor.TryEnter(obj, DeadlockTimeout))
            {
                Logger.LogError("DdMonitor", "Possible deadlock: lock on " + obj.GetType().Name + " not taken in " + DeadlockTimeout.TotalSeconds + " s");
                Monitor.Enter(obj);
            }
            return new Releaser(obj);
        }

        private sealed class Releaser : IDisposable
        {
            private object m_obj;

            public Releaser(object obj)
            {
                m_obj = obj;
            }

            public void Dispose()
            {
                var obj = Interlocked.Exchange(ref m_obj, null);
                if (obj != null)
                {
                    Monitor.Exit(obj);
                }
            }
        }
    }
}
