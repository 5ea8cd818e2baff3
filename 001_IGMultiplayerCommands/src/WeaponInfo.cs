/*
 * Describes a weapon that is either attached to a player or lying loose. The stream starts with
 * id, unique id, source type and the two flags, with m_isAttached sent before m_isHandfight,
 * unlike their declaration order. An attached weapon then sends only its owner's player id. A
 * loose weapon that is not a handfight weapon sends position and rotation, and a loose handfight
 * weapon sends nothing more. ReadFrom and ToString take the same branches.
 */
using System.IO;
using System.Text;
using SM_Core;
using UnityEngine;

namespace IG.MultiplayerCommands
{
    public struct WeaponInfo : IBinaryData
    {
        public int m_id;
        public uint m_uniqueID;
        public byte m_sourceType;
        public bool m_isHandfight;
        public bool m_isAttached;
        public int m_playerID;
        public Vector3 m_pos;
        public Quaternion m_rot;

        /// <summary>
        /// The fixed header is 4+4+1+1+1 = 11 bytes. An attached weapon adds 4 bytes for
        /// m_playerID, 15 in all.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(m_id);
            writer.Write(m_uniqueID);
            writer.Write(m_sourceType);
            writer.Write(m_isAttached);
            writer.Write(m_isHandfight);

            // The early return means position and rotation are never sent for an attached weapon,
            // even when m_isHandfight is false.
            if (m_isAttached)
            {
                writer.Write(m_playerID);
                return;
            }

            if (!m_isHandfight)
            {
                writer.Write(m_pos);
                writer.Write(m_rot);
            }
        }

        public void ReadFrom(BinaryReader reader)
        {
            m_id = reader.ReadInt32();
            m_uniqueID = reader.ReadUInt32();
            m_sourceType = reader.ReadByte();
            m_isAttached = reader.ReadBoolean();
            m_isHandfight = reader.ReadBoolean();

            // Fields outside the branch taken keep their previous values in this struct.
            if (m_isAttached)
            {
                m_playerID = reader.ReadInt32();
                return;
            }

            if (!m_isHandfight)
            {
                m_pos = reader.ReadVector3();
                m_rot = reader.ReadQuaternion();
            }
        }

        public StringBuilder ToString(StringBuilder sb)
        {
            sb.AppendLine("Weapon info:");
            sb.Append("ShopItem ID = ").AppendLine(m_id.ToString());
            sb.Append("Unique ID = ").AppendLine(m_uniqueID.ToString());
            sb.Append("Source type = ").AppendLine(m_sourceType.ToString());
            sb.Append("Is handfight = ").AppendLine(m_isHandfight.ToString());
            sb.Append("Is attached = ").AppendLine(m_isAttached.ToString());

            if (m_isAttached)
            {
                sb.Append("Owner ID = ").AppendLine(m_playerID.ToString());
                return sb;
            }

            if (!m_isHandfight)
            {
                sb.Append("Position = ").AppendLine(m_pos.ToString());
                sb.Append("Rotation = ").AppendLine(m_rot.ToString());
            }
            
            return sb;
        }
    }
}
