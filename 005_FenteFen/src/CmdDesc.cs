namespace FenteFen
{
#if !UNITY_WEBGL &&!PLAY_FAB
    using System;
#endif
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using System.Text;

    using SM_Core;

    /// <summary>
    /// Base class that all messages should implement
    /// </summary>
    public abstract class CmdDesc : IBinaryData
    {
        internal static CommandController CommandController;

        private string m_name = null;

        private System.Text.StringBuilder m_sb = new System.Text.StringBuilder();

        static CmdDesc()
        {
            sm_version = 1;
            CommandController = new CommandController();
            CommandController.Init();
        }

        [ThreadStatic]
        private static StaticThreadMemoryStream sm_stream;
        private static int sm_version;

        static INetworkChecker networkChecker;

        public static INetworkChecker NetworkChecker
        {
            get => networkChecker;
            set => networkChecker = value;
        }

        public static int Version
        {
            get { return sm_version; }
            set { sm_version = value; }
        }

        int assembleType;
        public int AssembleType
        {
            get => assembleType;
            private set => assembleType = value;
        }

        int from;
        public int From
        {
            get => from;
            set => from = value;
        }

        CmdHandlerBase handler;
        internal CmdHandlerBase Handler
        {
            get => handler;
            set => handler = value;
        }

        private static StaticThreadMemoryStream Stream
        {
            get
            {
                if (sm_stream == null)
                {
                    sm_stream = new StaticThreadMemoryStream();
                }
                return sm_stream;
            }
        }

        protected CmdDesc()
        {
            AssembleType = CommandController.GetType(GetType());
        }

        public static void LoadDescs(DescContainer descContainer)
        {
            CommandController.LoadDescs(descContainer);
        }

        public static void LoadHandlers(Assembly from)
        {
            CommandController.LoadHandlers(from);
        }

        public static T Get<T>() where T : CmdDesc
        {
            return CommandController.GetCmd<T>();
        }

        public static CmdDesc GetDesc(int descType)
        {
            return CommandController.GetDesc(descType);
        }

        public static Type[] GetAllDescs()
        {
            return CommandController.GetAllDesc();
        }

        public static CmdDesc GetDesc(Type cmdDesc)
        {
            return CommandController.GetDesc(cmdDesc);
        }

        public static byte[] Pack(CmdDesc desc, out int len)
        {
            using (var msl = new MemoryStream())
            using (var writer = new BinaryWriter(msl))
            {
                writer.Write(desc.AssembleType);
                desc.WriteTo(writer);
                len = (int) msl.Position;
                return msl.ToArray();
            }
        }

        public static CmdDesc Unpack(byte[] data)
        {
            CmdDesc desc = null;
            using (var ms = new MemoryStream(data))
            using (var reader = new BinaryReader(ms))
            {
                ms.Position = 0;
                int num = reader.ReadInt32();
                desc = GetDesc(num);
                if (desc != null)
                {
                    try
                    {
                        desc.ReadFrom(reader);
                    }
                    catch (Exception exc)
                    {
                        SM_Core.Logger.LogError("Error while reading desc '" + desc.Name() + "'. Message: " + exc.Message + Environment.NewLine + "data.Length " + data.Length + " cmdIndex "+ num);
                        desc = null;
                    }
                }
            }
            return desc;
        }

        public static CmdDesc Unpack(byte[] data, int startIndex, int length, out int readed)
        {
            if (length - startIndex < 4)
            {
                readed = 0;
                return null;
            }

            CmdDesc desc = null;     

            using (var ms = new MemoryStream())
            {
                using (var writer = new BinaryWriter(ms))
                using (var reader = new BinaryReader(ms))
                {
                    writer.Write(data, 0, length);

                    ms.Position = startIndex;
                    int num = reader.ReadInt32();
                    desc = GetDesc(num);

                    if (desc == null)
                    {
                        readed = 4;
                        return null;
                    }

                    try
                    {
                        desc.ReadFrom(reader);
                    }
                    catch (Exception exc)
                    {
                        SM_Core.Logger.LogError("Error while reading desc '" + desc.Name() + "'-" + num + ". Exception: " + exc);
                        desc = null;
                    }

                    readed = (int)ms.Position - startIndex;
                }
            }

            return desc;
        }

        public bool ReturnToPool()
        {
            return CommandController.ReturnDesc(this);
        }

        public virtual void WriteTo(BinaryWriter writer)
        {
           
        }

        public virtual void ReadFrom(BinaryReader reader)
        {
            
        }

        public bool Handle()
        {
            MPLogger.LogCmdReceived(this);
            
            if (this is CmdPingDesc || this is CmdPingAnswerDesc)
            {
                this.ReturnToPool();
                return false;
            }

            Assert.Test(Handler != null, "Check CmdDesc.Handler for null in implementation of NetworkConnection (for example SocketNetworkConnection). '" + GetType().Name + "'");

            if (Handler.Validate())
            {
                Handler.Execute();
                this.ReturnToPool();
                return true;
            }
            else
            {
                Logger.LogWarning("Command " + this.GetType().Name + " rejected.");
                this.ReturnToPool();
                return false;
            }
        }

        public string Name()
        {
            if (m_name == null)
            {
                string trimmedName = GetType().Name;
                if (trimmedName.StartsWith("Cmd") && trimmedName.EndsWith("Desc"))
                {
                    trimmedName = trimmedName.Replace("Cmd", "");
                    trimmedName = trimmedName.Replace("Desc", "");
                }
                m_name = "[" + trimmedName + ":" + AssembleType + "]";
            }
            return m_name;
        }

        public override string ToString()
        {
            m_sb.Remove(0, m_sb.Length);
            return this.ToString(m_sb).ToString();
        }

        public abstract StringBuilder ToString(StringBuilder sb);
    }
}
