/*
 * Carries one trap's index, type, active flag, state and remaining time; only trap type 2 also
 * carries a position and an owner character index. WriteTo, ReadFrom and ToString all branch on
 * the same TrapType test, and ReadFrom reads TrapType before that test so the branch follows the
 * value just read.
 */
using System.IO;
using System.Text;
using SM_Core;
using UnityEngine;

namespace IG.MultiplayerCommands
{
    public struct TrapInfo : IBinaryData
    {
        public byte TrapIndex { get; set; }
        public byte TrapType { get; set; }
        public Vector3 Position { get; set; }
        public byte CharacterOwnerIndex { get; set; }
        public bool IsActive { get; set; }
        public byte State { get; set; }
        public float RemainingTime { get; set; }


        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(TrapIndex);
            writer.Write(TrapType);

            // For any other type this branch is skipped, and the record is 1+1+1+1+4 = 8 bytes.
            // Type 2 adds the Vector3 and one more byte.
            if (TrapType == 2)
            {
                writer.Write(Position);
                writer.Write(CharacterOwnerIndex);
            }

            writer.Write(IsActive);
            writer.Write(State);
            writer.Write(RemainingTime);
        }

        public void ReadFrom(BinaryReader reader)
        {
            TrapIndex = reader.ReadByte();
            TrapType = reader.ReadByte();

            // When the type is not 2, Position and CharacterOwnerIndex keep whatever this struct
            // held before.
            if (TrapType == 2)
            {
                Position = reader.ReadVector3();
                CharacterOwnerIndex = reader.ReadByte();
            }

            IsActive = reader.ReadBoolean();
            State = reader.ReadByte();
            RemainingTime = reader.ReadSingle();
        }
        
        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Trap index = ").AppendLine(TrapIndex.ToString());
            sb.Append("Trap type = ").AppendLine(TrapType.ToString());

            // Mirrors the wire format, so a dump of a non-type-2 trap shows no position even if
            // one is set.
            if (TrapType == 2)
            {
                sb.Append("Position = ").AppendLine(Position.ToString());
                sb.Append("Character owner index = ").AppendLine(CharacterOwnerIndex.ToString());
            }

            sb.Append("Is active = ").AppendLine(IsActive.ToString());
            sb.Append("State = ").AppendLine(State.ToString());
            sb.Append("Remaining time = ").AppendLine(RemainingTime.ToString());

            return sb;
        }
    }
}
