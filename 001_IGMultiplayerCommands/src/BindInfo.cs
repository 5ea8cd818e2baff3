/*
 * Two-byte record pairing a character index with a trap index. WriteTo and ReadFrom use the same
 * field order, CharacterIndex then TrapIndex, so the reading side gets both bytes back in place.
 */
using System.IO;
using System.Text;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public struct BindInfo : IBinaryData
    {
        public byte CharacterIndex { get; set; }
        public byte TrapIndex { get; set; }

        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(CharacterIndex);
            writer.Write(TrapIndex);
        }

        public void ReadFrom(BinaryReader reader)
        {
            CharacterIndex = reader.ReadByte();
            TrapIndex = reader.ReadByte();
        }

        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Character index = ").AppendLine(CharacterIndex.ToString());
            sb.Append("Trap index = ").AppendLine(TrapIndex.ToString());

            return sb;
        }
    }
}
