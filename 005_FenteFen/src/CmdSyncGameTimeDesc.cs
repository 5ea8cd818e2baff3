/*
 * Time sync message carrying host and client clock values as two floats, so its payload is 8 bytes
 * after the 4-byte type id.
 */
namespace FenteFen
{
    using System.IO;

    using System.Text;


    public class CmdSyncGameTimeDesc : CmdDesc
    {
        float hostTime;
        public float HostTime
        {
            get => hostTime;
            set => hostTime = value;
        }

        float clientTime;
        public float ClientTime
        {
            get => clientTime;
            set => clientTime = value;
        }

        public CmdSyncGameTimeDesc()
        {
        }

        /// <summary>
        /// ReadFrom must read the fields in this same order, HostTime then ClientTime.
        /// </summary>
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);
            writer.Write(HostTime);
            writer.Write(ClientTime);
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);
            HostTime = reader.ReadSingle();
            ClientTime = reader.ReadSingle();
        }

        /// <summary>
        /// Replaces the pooled-builder ToString() of CmdDesc with its own text; the StringBuilder
        /// overload below writes a differently worded, one-line-per-field form.
        /// </summary>
        public override string ToString()
        {
            return "HostTime: " + HostTime + ";\nClientTime: " + ClientTime;
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Host time = ").Append(HostTime).AppendLine();
            sb.Append("Client time = ").Append(ClientTime).AppendLine();
            return sb;
        }
    }
}
