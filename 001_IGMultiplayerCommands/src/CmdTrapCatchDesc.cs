/*
 * Command payload carrying three byte indexes, CharacterIndex, CharacterInitiatorIndex and
 * TrapIndex, after the base CmdDesc data. WriteTo and ReadFrom share one order, while ToString
 * prints the fields in a different order.
 */
using System.IO;
using SM_Core;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdTrapCatchDesc : FenteFen.CmdDesc
	{
        #region properties
        public byte CharacterIndex
        {
            get;
            set;
        }

        public byte CharacterInitiatorIndex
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
        public CmdTrapCatchDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            // Wire order is CharacterIndex, CharacterInitiatorIndex, TrapIndex, and ReadFrom must
            // keep it, since all three are bytes and a swap would go unnoticed.
            writer.Write(this.CharacterIndex);
            writer.Write(this.CharacterInitiatorIndex);
            writer.Write(TrapIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            this.CharacterIndex = reader.ReadByte();
            this.CharacterInitiatorIndex = reader.ReadByte();
            TrapIndex = reader.ReadByte();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            // The log shows Trap index before Initiator index, which is not the order used on the
            // wire.
            sb.Append("Character index = ").AppendLine(this.CharacterIndex.ToString());
            sb.Append("Trap index = ").AppendLine(TrapIndex.ToString());
            sb.Append("Initiator index = ").AppendLine(this.CharacterInitiatorIndex.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
