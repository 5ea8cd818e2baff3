/*
 * Command payload carrying one character index as a single byte after the base CmdDesc data.
 * ReadFrom reads the byte back after the base part, and ToString logs it on one line.
 */
using System.IO;
using SM_Core;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdTrapFreeDesc : FenteFen.CmdDesc
	{
        #region properties
        public byte CharacterIndex
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdTrapFreeDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            // Only values 0 to 255 fit, because the index is a byte.
            writer.Write(CharacterIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            CharacterIndex = reader.ReadByte();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Character index = ").AppendLine(CharacterIndex.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
