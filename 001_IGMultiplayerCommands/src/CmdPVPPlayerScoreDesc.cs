/*
 * Command payload pairing a player id with a score. Both ints follow the base CmdDesc data in the
 * stream, and ReadFrom must read them in the order WriteTo wrote them. ToString appends one
 * labelled line for each.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdPVPPlayerScoreDesc : FenteFen.CmdDesc
    {
        #region properties
        public int PlayerId
        {
            get;
            set;
        }

        public int Score
        {
            get;
            set;
        }
        #endregion


        #region default_ctr_and_ctr
        public CmdPVPPlayerScoreDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        /// <summary>
        /// Adds eight bytes after the base part: PlayerId, then Score, each a 4-byte int.
        /// </summary>
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(PlayerId);
            writer.Write(Score);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            // Base data is read first so the reader sits at PlayerId when the field reads begin.
            base.ReadFrom(reader);

            PlayerId = reader.ReadInt32();
            Score = reader.ReadInt32();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Player ID = ").AppendLine(PlayerId.ToString());
            sb.Append("Score = ").AppendLine(Score.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
