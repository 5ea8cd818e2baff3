/*
 * Carries a potion's position and rotation as a struct that writes and reads them in the same
 * order through the SM_Core stream extensions, and appends both to a caller's StringBuilder for
 * logging.
 */
using System.IO;
using System.Text;
using SM_Core;
using UnityEngine;

namespace IG.MultiplayerCommands
{
    public struct PotionInfo : IBinaryData
    {
        public Vector3 m_pos;
        public Quaternion m_rot;

        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(m_pos);
            writer.Write(m_rot);
        }

        public void ReadFrom(BinaryReader reader)
        {
            m_pos = reader.ReadVector3();
            m_rot = reader.ReadQuaternion();
        }

        public StringBuilder ToString(StringBuilder sb)
        {
            sb.AppendLine("Potion info:");
            sb.Append("Position = ").AppendLine(m_pos.ToString());
            sb.Append("Rotation = ").AppendLine(m_rot.ToString());

            return sb;
        }
    }
}
