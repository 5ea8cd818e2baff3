/*
 * Command payload wrapping one RespawnData struct, serialized by the struct's own WriteTo and
 * ReadFrom after the base CmdDesc data.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdWantRespawnDesc : FenteFen.CmdDesc
    {
        #region fields 
        private RespawnData m_respawnData = new RespawnData();
        #endregion

        public RespawnData RespawnData
        {
            get
            {
                return m_respawnData;
            }
            set
            {
                m_respawnData = value;
            }
        }

        public CmdWantRespawnDesc() {}

        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            m_respawnData.WriteTo(writer);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            // Uses the field directly so the struct is filled in place; going through the property
            // would fill a copy that is then thrown away.
            m_respawnData.ReadFrom(reader);

            return;
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            RespawnData.ToString(sb);
            return sb;
        }
    }
}
