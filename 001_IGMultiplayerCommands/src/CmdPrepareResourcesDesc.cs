/*
 * Command payload wrapping one RespawnData value. Serialization is delegated to RespawnData's own
 * WriteTo and ReadFrom after the base CmdDesc data, and ToString lets the value log itself.
 */
using System.IO;
using SM_Core;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdPrepareResourcesDesc : FenteFen.CmdDesc
    {
        #region fields 
        /// <summary>
        /// RespawnData is a struct, since CmdStartGameDesc reads lists of it under a struct
        /// constraint. This field therefore holds the value itself, and the initializer zeroes it.
        /// </summary>
        private RespawnData m_respawnData = new RespawnData();
        #endregion

        #region properties
        public RespawnData RespawnData
        {
            get
            {
                return this.m_respawnData;
            }
            set
            {
                this.m_respawnData = value;
            }
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdPrepareResourcesDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            this.m_respawnData.WriteTo(writer);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            // Called on the field, not the property, so the struct is filled in place; the
            // property getter returns a copy that would be thrown away.
            this.m_respawnData.ReadFrom(reader);

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            this.RespawnData.ToString(sb);
            return sb;
        }
        #endregion
        #endregion
    }
}
