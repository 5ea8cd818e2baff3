/*
 * Command payload carrying an arena type as a 4-byte int after the base CmdDesc data. ReadFrom
 * mirrors the order in WriteTo, and ToString logs the value as one labelled line.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdStartLoadingDesc : FenteFen.CmdDesc
    {
        #region properties
        public int ArenaType
        {
            get;
            set;
        }
        #endregion


        #region default_ctr_and_ctr
        public CmdStartLoadingDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(ArenaType);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            // The int is taken as it arrives; nothing here checks its range.
            ArenaType = reader.ReadInt32();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Arena type = ").AppendLine(ArenaType.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
