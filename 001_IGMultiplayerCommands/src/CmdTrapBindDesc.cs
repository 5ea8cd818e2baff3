/*
 * Command payload pairing a character index with a trap index, both single bytes appended after
 * the base CmdDesc data. ReadFrom reads them in the order WriteTo writes them, and ToString logs
 * each as a labelled line.
 */
using System.IO;
using SM_Core;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdTrapBindDesc : FenteFen.CmdDesc
	{
        #region properties
        public byte CharacterIndex
        {
            get;
            set;
        }
        public byte TrapIndex
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdTrapBindDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            // Two bytes follow the base part, CharacterIndex then TrapIndex. CmdTrapUnbindDesc
            // uses the same layout, so these two bytes alone do not tell the two commands apart.
            writer.Write(CharacterIndex);
            writer.Write(TrapIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            CharacterIndex = reader.ReadByte();
            TrapIndex = reader.ReadByte();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Character index = ").AppendLine(CharacterIndex.ToString());
            sb.Append("Trap index = ").AppendLine(TrapIndex.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
