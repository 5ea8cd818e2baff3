/*
 * Command payload carrying a single player id, serialized as a 4-byte int after the base CmdDesc
 * data and logged as one labelled line.
 */
using System.IO;
using System.Text;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public class CmdPlayerStartDesc : FenteFen.CmdDesc
    {
        public int PlayerId { get; set; }

        public CmdPlayerStartDesc() {}
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);
            writer.Write(PlayerId);
        }

        public override void ReadFrom(BinaryReader reader)
        {
            // The base part is read first because WriteTo writes it first.
            base.ReadFrom(reader);
            PlayerId = reader.ReadInt32();
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Player ID = ").AppendLine(PlayerId.ToString());
            return sb;
        }
    }
}
