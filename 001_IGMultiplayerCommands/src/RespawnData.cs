/*
 * Bundles what a player respawns with: weapon, armor and booster ids and counts, skill levels,
 * current health, spawn point index, target id, an optional last hit with a rotation, and a list
 * of active action bytes. WriteTo lays these out as a fixed 66-byte block, then the punch part
 * only when m_needApplyLastRecievedPunch is set, then a one-byte count and that many action bytes.
 * ReadFrom reads the same sequence, using the flag it has just read to decide whether the punch
 * part follows. ToString follows the same branching when dumping into a StringBuilder.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SM_Core;
using UnityEngine;

namespace IG.MultiplayerCommands
{
    public struct RespawnData : IBinaryData
    {
        public int m_playerId;
        public int m_firstWeaponID;
        public int m_secondWeaponID;
        public int m_armorSetID;
        public int m_firstBoosterID;
        public int m_firstBoosterCount;
        public int m_secondBoosterID;
        public int m_secondBoosterCount;
        public int m_thirdBoosterID;
        public int m_thirdBoosterCount;
        public int m_skillHealth;
        public int m_skillStamina;
        public int m_skillAttack;
        public int m_skillDefence;
        public float m_currentHealth;
        public byte m_respawnPointIndex;
        public int m_targetCharacterId;
        public bool m_needApplyLastRecievedPunch;
        /// <summary>
        /// Only filled by ReadFrom when m_needApplyLastRecievedPunch is true. Otherwise it and
        /// m_rotation keep whatever this struct held before.
        /// </summary>
        public PunchInfo m_lastRecievedPunch;
        public Quaternion m_rotation;
        /// <summary>
        /// A reference inside a struct, so copies of a RespawnData share this list; ReadFrom clears
        /// and refills it in place, and every such copy sees that.
        /// </summary>
        public List<byte> m_activeActions;

        /// <summary>
        /// Example: with no punch and actions [3, 7], the output is 66 + 1 + 2 = 69 bytes.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(m_playerId);
            writer.Write(m_firstWeaponID);
            writer.Write(m_secondWeaponID);
            writer.Write(m_armorSetID);
            writer.Write(m_firstBoosterID);
            writer.Write(m_firstBoosterCount);
            writer.Write(m_secondBoosterID);
            writer.Write(m_secondBoosterCount);
            writer.Write(m_thirdBoosterID);
            writer.Write(m_thirdBoosterCount);
            writer.Write(m_skillHealth);
            writer.Write(m_skillStamina);
            writer.Write(m_skillAttack);
            writer.Write(m_skillDefence);
            writer.Write(m_currentHealth);
            writer.Write(m_respawnPointIndex);
            writer.Write(m_targetCharacterId);
            writer.Write(m_needApplyLastRecievedPunch);
            // Rotation is sent only together with the punch and ahead of it, the same order
            // ReadFrom uses. m_lastRecievedPunch must be non-null whenever the flag is set.
            if (m_needApplyLastRecievedPunch)
            {
                writer.Write(m_rotation);
                m_lastRecievedPunch.WriteTo(writer);
            }
            // A null list is replaced with an empty one so a zero count is written; the assignment
            // changes this struct instance.
            if (m_activeActions == null)
            {
                m_activeActions = new List<byte>();
            }

            // The count takes one byte, and ReadFrom reads exactly that many action bytes after
            // it.
            writer.Write((byte) m_activeActions.Count);
            for (var index = 0; index < m_activeActions.Count; index++)
            {
                writer.Write(m_activeActions[index]);
            }
        }

        public void ReadFrom(BinaryReader reader)
        {
            m_playerId = reader.ReadInt32();
            m_firstWeaponID = reader.ReadInt32();
            m_secondWeaponID = reader.ReadInt32();
            m_armorSetID = reader.ReadInt32();
            m_firstBoosterID = reader.ReadInt32();
            m_firstBoosterCount = reader.ReadInt32();
            m_secondBoosterID = reader.ReadInt32();
            m_secondBoosterCount = reader.ReadInt32();
            m_thirdBoosterID = reader.ReadInt32();
            m_thirdBoosterCount = reader.ReadInt32();
            m_skillHealth = reader.ReadInt32();
            m_skillStamina = reader.ReadInt32();
            m_skillAttack = reader.ReadInt32();
            m_skillDefence = reader.ReadInt32();
            m_currentHealth = reader.ReadSingle();
            m_respawnPointIndex = reader.ReadByte();
            m_targetCharacterId = reader.ReadInt32();
            m_needApplyLastRecievedPunch = reader.ReadBoolean();
            // Each read with the flag set creates a fresh PunchInfo rather than refilling one left
            // from an earlier read.
            if (m_needApplyLastRecievedPunch)
            {
                m_lastRecievedPunch = new PunchInfo();
                m_rotation = reader.ReadQuaternion();
                m_lastRecievedPunch.ReadFrom(reader);
            }

            // An existing list is cleared and refilled; a new one is made only when the field is
            // null.
            var count = reader.ReadByte();
            if (m_activeActions == null)
            {
                m_activeActions = new List<byte>();
            }
            else
            {
                m_activeActions.Clear();
            }

            for (var index = 0; index < count; index++)
            {
                m_activeActions.Add(reader.ReadByte());
            }
        }
        
        /// <summary>
        /// Prints the punch part only when the flag is set, under its own heading, because
        /// PunchInfo.ToString writes none.
        /// </summary>
        public StringBuilder ToString(StringBuilder sb)
        {
            sb.AppendLine("Respawn data:");
            sb.Append("Player ID = ").AppendLine(m_playerId.ToString());
            sb.Append("First weapon ID = ").AppendLine(m_firstWeaponID.ToString());
            sb.Append("Second weapon ID = ").AppendLine(m_secondWeaponID.ToString());
            sb.Append("Armor set ID = ").AppendLine(m_armorSetID.ToString());
            sb.Append("First booster ID = ").AppendLine(m_firstBoosterID.ToString());
            sb.Append("First booster count = ").AppendLine(m_firstBoosterCount.ToString());
            sb.Append("Second booster ID = ").AppendLine(m_secondBoosterID.ToString());
            sb.Append("Second booster count = ").AppendLine(m_secondBoosterCount.ToString());
            sb.Append("Third booster ID = ").AppendLine(m_thirdBoosterID.ToString());
            sb.Append("Third booster count = ").AppendLine(m_thirdBoosterCount.ToString());
            sb.Append("Skill health = ").AppendLine(m_skillHealth.ToString());
            sb.Append("Skill stamina = ").AppendLine(m_skillStamina.ToString());
            sb.Append("Skill attack = ").AppendLine(m_skillAttack.ToString());
            sb.Append("Skill defence = ").AppendLine(m_skillDefence.ToString());
            sb.Append("Respawn point index = ").AppendLine(m_respawnPointIndex.ToString());
            sb.Append("Target character ID = ").AppendLine(m_targetCharacterId.ToString());
            sb.Append("Reed apply last received punch = ").AppendLine(m_needApplyLastRecievedPunch.ToString());
            if (m_needApplyLastRecievedPunch)
            {
                sb.Append("Rotation = ").AppendLine(m_rotation.ToString());
                sb.AppendLine("Last received punch:");
                m_lastRecievedPunch.ToString(sb);
            }

            sb.Append("Active actions: ");
            // A default struct that has not yet been through WriteTo or ReadFrom has a null list,
            // which is reported here instead of throwing.
            if (m_activeActions == null)
            {
                sb.AppendLine("NULL yet");
            }
            else
            {
                sb.Append("Count = ").AppendLine(m_activeActions.Count.ToString());
                for (var index = 0; index < m_activeActions.Count; index++)
                {
                    sb.Append("Action ").Append(index).Append(" = ").AppendLine(m_activeActions[index].ToString());
                }
            }
            
            return sb;
        }
    }
}
