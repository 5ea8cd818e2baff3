/*
 * Describes one hit: damage and effect strengths, who was hit, by which weapon or trap, and which
 * character parts are hidden, cut off or precut. WriteTo and ReadFrom walk the properties in the
 * same order, sending each enum as a single byte and the enemy index list through a matching pair
 * of SM_Core list extensions. ToString dumps every property into a caller's StringBuilder without
 * a heading, so a caller can nest it under its own heading, as RespawnData does.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public class PunchInfo : IBinaryData
    {
        /// <summary>
        /// Index and id fields start at their type's maximum value or at -1 rather than 0, and
        /// TrapTime starts at -1. EnemyIndexes starts as an empty list so WriteTo and ToString can
        /// read it on a fresh instance.
        /// </summary>
        public PunchInfo()
        {
            DamageDone = 0f;
            StunningPower = 0f;
            StunningTime = 0f;
            PenetrationPower = 0f;
            BleedingPower = 0f;
            TrapTime = -1f;
            PunchType = PunchType.Undefined;
            Valid = false;
            EnemyIndex = byte.MaxValue;
            EnemyIndexes = new List<byte>();
            WeaponUID = uint.MaxValue;
            WeaponEffectId = -1;
            TrapIndex = ushort.MaxValue;
            BeBlocked = false;
            PartHide = CharacterPart.None;
            PartCutoff = CharacterPart.None;
            PartPrecut = CharacterPart.None;
            NeedPlayAnimation = false;
        }

        public float DamageDone { get; set; }
        public float StunningPower { get; set; }
        public float StunningTime { get; set; }
        public float PenetrationPower { get; set; }
        public float BleedingPower { get; set; }
        public float TrapTime { get; set; }
        public PunchType PunchType { get; set; }
        public bool Valid { get; set; }
        public byte EnemyIndex { get; set; }
        public List<byte> EnemyIndexes { get; set; }
        public uint WeaponUID { get; set; }
        public int WeaponEffectId { get; set; }
        public ushort TrapIndex { get; set; }
        public bool BeBlocked { get; set; }
        public CharacterPart PartHide { get; set; }
        public CharacterPart PartCutoff { get; set; }
        public CharacterPart PartPrecut { get; set; }
        public bool NeedPlayAnimation { get; set; }


        /// <summary>
        /// Fixed part: six floats (24 bytes), then one byte each for type, Valid and EnemyIndex,
        /// then the list, then 4+4+2 bytes for weapon UID, effect id and trap index. Five one-byte
        /// fields follow, giving 42 bytes plus whatever the list extension writes.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(DamageDone);
            writer.Write(StunningPower);
            writer.Write(StunningTime);
            writer.Write(PenetrationPower);
            writer.Write(BleedingPower);
            writer.Write(TrapTime);
            // PunchType and the three CharacterPart values must stay within a byte range, since
            // each is narrowed to one byte here and widened back in ReadFrom.
            writer.Write((byte)PunchType);
            writer.Write(Valid);
            writer.Write(EnemyIndex);
            // Written through an SM_Core extension whose format ReadByteList in ReadFrom must
            // match; the list must not be null at this point.
            writer.Write(EnemyIndexes);
            writer.Write(WeaponUID);
            writer.Write(WeaponEffectId);
            writer.Write(TrapIndex);
            writer.Write(BeBlocked);
            writer.Write((byte)PartHide);
            writer.Write((byte)PartCutoff);
            writer.Write((byte)PartPrecut);
            writer.Write(NeedPlayAnimation);
        }

        /// <summary>
        /// Order must match WriteTo exactly. The enum bytes are cast back without range checks.
        /// </summary>
        public void ReadFrom(BinaryReader reader)
        {
            DamageDone = reader.ReadSingle();
            StunningPower = reader.ReadSingle();
            StunningTime = reader.ReadSingle();
            PenetrationPower = reader.ReadSingle();
            BleedingPower = reader.ReadSingle();
            TrapTime = reader.ReadSingle();
            PunchType = (PunchType)reader.ReadByte();
            Valid = reader.ReadBoolean();
            EnemyIndex = reader.ReadByte();
            EnemyIndexes = reader.ReadByteList();
            WeaponUID = reader.ReadUInt32();
            WeaponEffectId = reader.ReadInt32();
            TrapIndex = reader.ReadUInt16();
            BeBlocked = reader.ReadBoolean();
            PartHide = (CharacterPart)reader.ReadByte();
            PartCutoff = (CharacterPart)reader.ReadByte();
            PartPrecut = (CharacterPart)reader.ReadByte();
            NeedPlayAnimation = reader.ReadBoolean();
        }
        
        /// <summary>
        /// Writes no heading line, so callers add their own. Each list entry gets its own line; for
        /// example, [4, 9] gives "Enemy index[0] = 4" and "Enemy index[1] = 9".
        /// </summary>
        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Damage done = ").AppendLine(DamageDone.ToString());
            sb.Append("Stunning power = ").AppendLine(StunningPower.ToString());
            sb.Append("Stunning time = ").AppendLine(StunningTime.ToString());
            sb.Append("Penetration power = ").AppendLine(PenetrationPower.ToString());
            sb.Append("Bleeding power = ").AppendLine(BleedingPower.ToString());
            sb.Append("Trap time = ").AppendLine(TrapTime.ToString());
            sb.Append("Punch type = ").AppendLine(PunchType.ToString());
            sb.Append("Valid = ").AppendLine(Valid.ToString());
            sb.Append("Enemy index = ").AppendLine(EnemyIndex.ToString());

            // Reads Count directly, so EnemyIndexes must not be null here.
            sb.Append("Enemy indexes count = ").AppendLine(EnemyIndexes.Count.ToString());
            if (EnemyIndexes.Count > 0)
            {
                for (int i = 0; i < EnemyIndexes.Count; i++)
                {
                    sb.Append("Enemy index[").Append(i).Append("] = ").AppendLine(EnemyIndexes[i].ToString());
                }
            }

            sb.Append("Weapon UID = ").AppendLine(WeaponUID.ToString());
            sb.Append("Weapon effect id = ").AppendLine(WeaponEffectId.ToString());
            sb.Append("Trap index = ").AppendLine(TrapIndex.ToString());
            sb.Append("Be blocked = ").AppendLine(BeBlocked.ToString());
            sb.Append("Part hide = ").AppendLine(PartHide.ToString());
            sb.Append("Part cutoff = ").AppendLine(PartCutoff.ToString());
            sb.Append("Part precut = ").AppendLine(PartPrecut.ToString());
            sb.Append("Need play animation = ").AppendLine(NeedPlayAnimation.ToString());

            return sb;
        }
    }
}
