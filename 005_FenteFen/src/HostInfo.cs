using System;
using System.IO;
using System.Text;

using SM_Core;

namespace FenteFen
{
    /// <summary>
    /// A host's name and port. The game may name its own subclass (HostInfoType), which
    /// GetHostInfo then creates wherever host info is read.
    /// </summary>
    public class HostInfo : IBinaryData
    {
        public HostInfo()
        {
            HostName = string.Empty;
        }

        /// <summary>
        /// The class of the game's host info: HostInfo or a subclass of it.
        /// </summary>
        public static Type HostInfoType { get; set; } = typeof(HostInfo);

        public string HostName { get; set; }

        public int Port { get; set; }

        public static T GetHostInfo<T>() where T : HostInfo
        {
            return (T)Activator.CreateInstance(HostInfoType);
        }

        public virtual void WriteTo(BinaryWriter writer)
        {
            writer.Write(HostName ?? string.Empty);
            writer.Write(Port);
        }

        public virtual void ReadFrom(BinaryReader reader)
        {
            HostName = reader.ReadString();
            Port = reader.ReadInt32();
        }

        public virtual StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Host name = ").AppendLine(HostName);
            sb.Append("Port = ").AppendLine(Port.ToString());
            return sb;
        }

        public virtual string GetAdditionalProperties()
        {
            return string.Empty;
        }
    }
}
