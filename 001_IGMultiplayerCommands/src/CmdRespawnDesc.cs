/*
 * Command payload carrying a respawn point index as one byte after the base CmdDesc data; ToString
 * logs it as a labelled line.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdRespawnDesc : FenteFen.CmdDesc
    {
        #region properties
        public byte RespawnPointIndex
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdRespawnDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            // Byte-sized, so only indexes 0 to 255 can be sent, and ReadFrom reads exactly one
            // byte back.
            writer.Write(RespawnPointIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            RespawnPointIndex = reader.ReadByte();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Respawn point index = ").AppendLine(RespawnPointIndex.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
