/*
 * Command payload of two byte indexes, a character index and an action process index, written in
 * that order after the base CmdDesc data and read back the same way.
 */
using System.IO;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdSyncComboProcessDesc : FenteFen.CmdDesc
    {
        /// <summary>
        /// Both fields are public and byte-sized, so each holds 0 to 255 and defaults to 0.
        /// </summary>
        public byte HumanIndex = 0;
        public byte ActionProcessIndex = 0;
        public CmdSyncComboProcessDesc()
        {
        }

        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(HumanIndex);
            writer.Write(ActionProcessIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            HumanIndex = reader.ReadByte();
            ActionProcessIndex = reader.ReadByte();

            return;
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Character index = ").AppendLine(HumanIndex.ToString());
            sb.Append("ActionProcessIndex = ").AppendLine(ActionProcessIndex.ToString());
            return sb;
        }
    }
}
