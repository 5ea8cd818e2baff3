/*
 * Records a trap index, the index of the character caught and an initiator index as three bytes,
 * written and read in the same order. Each index is therefore limited to 0–255, and an entry is
 * exactly 3 bytes on the wire.
 */
using System.IO;
using System.Text;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public struct TrapVictimInfo : IBinaryData
    {
        public byte TrapIndex { get; set; }
        public byte CharacterIndex { get; set; }
        public byte InitiatorIndex { get; set; }

        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(TrapIndex);
            writer.Write(CharacterIndex);
            writer.Write(InitiatorIndex);
        }

        public void ReadFrom(BinaryReader reader)
        {
            TrapIndex = reader.ReadByte();
            CharacterIndex = reader.ReadByte();
            InitiatorIndex = reader.ReadByte();
        }
        
        /// <summary>
        /// No heading line is written, so callers add their own.
        /// </summary>
        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Trap index = ").AppendLine(TrapIndex.ToString());
            sb.Append("Character index = ").AppendLine(CharacterIndex.ToString());
            sb.Append("Initiator index = ").AppendLine(InitiatorIndex.ToString());

            return sb;
        }
    }
}
