namespace FenteFen
{
#if !UNITY_WEBGL &&!PLAY_FAB
    using System;
#endif
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using System.Linq;
    using System.Reflection;

    using SM_Core;
    using Logger = SM_Core.Logger;

    /// <summary>
    /// Контроллер команд. Обрабатывает описания команд и позволяет создавать и уничтожать сообщения. Наличие пула позволяет не загружать очередь
    /// по созданию/уничтожению объектов
    /// </summary>
    internal class CommandController : DescContainer
    {
        #region Nested type: CmdDescPool

        /// <summary>
        /// Предназначен для каждого типа вести пул создангых объектов. Если очередь пуста, то создает новый объект, если
        /// уже есть - использует старый (грязный!!!)
        /// </summary>
        class CmdDescPool
        {
            private readonly Queue<CmdDesc> m_container = new Queue<CmdDesc>();

            private int m_created = 0;
            private int m_used = 0;
            private int m_returned = 0;

            private Type m_type;

            static List<Type> m_handlers = new List<Type>();

            public CmdDescPool(Type type)
            {
                m_type = type;
            }

            public int Count
            {
                get
                {
                    return m_container.Count;
                }
            }

            public int Created
            {
                get
                {
                    return m_created;
                }
            }

            public int Used
            {
                get
                {
                    return m_used;
                }
            }

            public int Returned
            {
                get
                {
                    return m_returned;
                }
            }

            static int m_totalCreated = 0;

            public static int TotalCreated
            {
                get
                {
                    return m_totalCreated;
                }
            }

            static int m_totalUsed = 0;

            public static int TotalUsed
            {
                get
                {
                    return m_totalUsed;
                }
            }

            static int m_totalReturned = 0;

            public static int TotalReturned
            {
                get
                {
                    return m_totalReturned;
                }
            }

            public CmdDesc GetObject()
            {
                using (DdMonitor.Lock(m_container))
                    if (m_container.Count > 0)
                    {
                        m_used++;
                        Interlocked.Increment(ref m_totalUsed);
                        return m_container.Dequeue();
                    }

                Interlocked.Increment(ref m_created);
                Interlocked.Increment(ref m_totalCreated);

                if (m_created >= 10)
                {
                    Logger.LogWarning("CI", "Already created " + m_created + " objects of type " + m_type + ". Used " + m_used + ", returned " + m_returned);
                }

                return Create(m_type);
            }

            public bool ReturnObject(CmdDesc obj)
            {
                using (DdMonitor.Lock(m_container))
                    if (!m_container.Contains(obj))
                    {
                        m_returned++;
                        Interlocked.Increment(ref m_totalReturned);
                        m_container.Enqueue(obj);
                        return true;
                    }

                return true;
            }

            public static void UpdateAssembly(Assembly assembly)
            {
                m_handlers.AddRange(assembly.GetTypes().Where(c => c.IsSubclassOf(typeof(CmdHandlerBase))));
            }

            private CmdDesc Create(Type typeDesc)
            {
                var desc = typeDesc.GetConstructors().First(c => c.GetParameters().Length == 0).Invoke(new object[] { }) as CmdDesc;

                var typeHandler = FindHandlerForCmd(typeDesc, m_handlers);
                if (Equals(typeHandler, null))
                {
                    return desc;
                }
                
                var ctors = typeHandler.GetConstructors();
                foreach (var ctor in ctors)
                {
                    if (ctor.GetParameters().Length == 0)
                    {
                        var handler = ctor.Invoke(new object[] { }) as CmdHandlerBase;
                        handler.SetDesc(desc);
                        desc.Handler = handler;
                        break;
                    }
                }
                
                return desc;
            }

            private Type FindHandlerForCmd(Type cmdDesc, List<Type> from)
            {
                foreach (var type in from)
                {
                    var baseType = type.BaseType;
                    if (Equals(baseType, null) || !baseType.IsSubclassOf(typeof(CmdHandlerBase)))
                    {
                        continue;
                    }

                    var isOk = FindHandlerRecursive(cmdDesc, baseType);
                    if (isOk)
                    {
                        return type;
                    }
                }
                return null;
            }

            private bool FindHandlerRecursive(Type cmdDesc, Type baseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericArguments().Count() == 1 && Equals(baseType.GetGenericArguments()[0], cmdDesc))
                {
                    return true;
                }

                if (!Equals(baseType.BaseType, null))
                {
                    return FindHandlerRecursive(cmdDesc, baseType.BaseType);
                }
                return false;
            }
        }

        #endregion

        Dictionary<Type, CmdDescPool> m_descPool;

        Dictionary<Type, int> m_typeToInt;
        Dictionary<int, Type> m_intToType;
        List<Type> m_descAll;
        List<DescContainer> m_loadedAssemblies;

        public CommandController()
            : base(0)
        {
            m_typeToInt = new Dictionary<Type, int>();
            m_intToType = new Dictionary<int, Type>();
            m_descAll = new List<Type>();
            m_descPool = new Dictionary<Type, CmdDescPool>();
            m_loadedAssemblies = new List<DescContainer>();
        }

        public T GetCmd<T>() where T : CmdDesc
        {
            if (!m_descPool.ContainsKey(typeof(T)))
            {
                return null;
            }
            return m_descPool[typeof(T)].GetObject() as T;
        }

        public CmdDesc GetDesc(int descType)
        {
            if (!m_intToType.ContainsKey(descType))
            {
                return null;
            }
            return GetDesc(m_intToType[descType]);
        }

        public CmdDesc GetDesc(Type descType)
        {
            if (!m_descPool.ContainsKey(descType))
            {
                return null;
            }
            return m_descPool[descType].GetObject();
        }

        public bool ReturnDesc(CmdDesc desc)
        {
            if (desc == null)
            {
                Logger.LogError("Returned desc is null!");
                return false;
            }

            if (!m_descPool.ContainsKey(desc.GetType()))
            {
                Logger.LogError("Unrecognized desc " + desc.GetType());
                return false;
            }

            return m_descPool[desc.GetType()].ReturnObject(desc);
        }

        public int GetType(Type cmdDesc)
        {
            if (!m_typeToInt.ContainsKey(cmdDesc))
            {
                return -1;
            }
            return m_typeToInt[cmdDesc];
        }

        public void Init()
        {
            LoadDescs(this);
        }

        #region Descs managment

        public void LoadDescs(DescContainer descContainer)
        {
            if (m_loadedAssemblies.Find(c => object.Equals(c.GetType(), descContainer.GetType())) != null)
                return;

            var descs = descContainer.GetDescriptions();
            int type = descContainer.StartId;

            foreach (var desc in descs)
            {
                m_typeToInt.Add(desc, type);
                m_intToType.Add(type, desc);
                m_descPool.Add(desc, new CmdDescPool(desc));
                type++;
            }

            m_descAll.AddRange(descs);
            m_loadedAssemblies.Add(descContainer);
            LogLoaded(descContainer, descs);
        }

        public void LoadHandlers(Assembly assembly)
        {
            CmdDescPool.UpdateAssembly(assembly);
        }

        public Type[] GetAllDesc()
        {
            return m_descAll.ToArray();
        }

        [DebuggerStepThrough]
        [Conditional("LOGGER_DEBUG_ENABLE")]
        void LogLoaded(DescContainer from, List<Type> descs)
        {
            if (descs.Count == 0)
            {
                Log("No descs in '" + from.GetType().Name + "'");
                return;
            }

            var output = "Loaded from '" + from.GetType().Name + "' Descs:" + Environment.NewLine + descs.Aggregate(string.Empty, (current, t) => current + "\t" + t + "   AssemblyType=" + GetType(t) + "\n");
            Log(output);
        }
        [DebuggerStepThrough]
        [Conditional("LOGGER_DEBUG_ENABLE")]
        private static void Log(string msg)
        {
            Logger.Log("CI", msg);
        }
        #endregion

        public static int TotalCreated
        {
            get
            {
                return CmdDescPool.TotalCreated;
            }
        }

        public static int TotalUsed
        {
            get
            {
                return CmdDescPool.TotalUsed;
            }
        }

        public static int TotalReturned
        {
            get
            {
                return CmdDescPool.TotalReturned;
            }
        }
    }
}
