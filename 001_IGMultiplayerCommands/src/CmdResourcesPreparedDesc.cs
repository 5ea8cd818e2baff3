/*
 * Command payload carrying one player id as a 4-byte int after the base CmdDesc data. ToString
 * writes the id into a resources-loaded sentence for logs.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdResourcesPreparedDesc : FenteFen.CmdDesc
    {
        #region properties
        public int ForPlayerID
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdResourcesPreparedDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(this.ForPlayerID);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            // Read after the base part to match the order in WriteTo.
            this.ForPlayerID = reader.ReadInt32();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Resources loaded for player with ID = ").AppendLine(this.ForPlayerID.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
