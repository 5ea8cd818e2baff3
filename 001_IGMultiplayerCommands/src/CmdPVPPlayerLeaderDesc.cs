/*
 * Command payload carrying one player's id and a leader flag. WriteTo and ReadFrom add them after
 * the base CmdDesc data, so both sides must keep the same field order. ToString(StringBuilder)
 * adds one labelled line per field for logging.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdPVPPlayerLeaderDesc : FenteFen.CmdDesc
    {
        #region properties
        public int PlayerId
        {
            get;
            set;
        }
        public bool IsLeader
        {
            get;
            set;
        }
        #endregion


        #region default_ctr_and_ctr
        public CmdPVPPlayerLeaderDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        /// <summary>
        /// After the base part the layout is PlayerId as a 4-byte int, then IsLeader as a single
        /// byte.
        /// </summary>
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(PlayerId);
            writer.Write(IsLeader);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            // Base data comes first, as in WriteTo; reading the fields before it would start at
            // the wrong offset.
            base.ReadFrom(reader);

            PlayerId = reader.ReadInt32();
            IsLeader = reader.ReadBoolean();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Player ID = ").AppendLine(PlayerId.ToString());
            sb.Append("Is Leader = ").AppendLine(IsLeader.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
