/*
 * Command payload carrying one player index as a 4-byte int after the base CmdDesc data.
 */
using System.IO;
using SM_Core;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdTriumphDesc : FenteFen.CmdDesc
    {
        public int PlayerIndex
        {
            get;
            set;
        }

        public CmdTriumphDesc()
		{
		}

        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(PlayerIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            PlayerIndex = reader.ReadInt32();

            return;
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            // The log labels this value Character index, although the property is PlayerIndex.
            sb.Append("Character index = ").AppendLine(PlayerIndex.ToString());
            return sb;
        }
	}
}
