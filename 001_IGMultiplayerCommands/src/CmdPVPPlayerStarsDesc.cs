/*
 * Command payload holding a player id and a stars count, both written as ints after the base
 * CmdDesc data. The read order in ReadFrom mirrors WriteTo, and ToString appends one labelled line
 * per value.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdPVPPlayerStarsDesc : FenteFen.CmdDesc
    {
        #region properties
        public int PlayerId
        {
            get;
            set;
        }
        public int Stars
        {
            get;
            set;
        }
        #endregion


        #region default_ctr_and_ctr
        public CmdPVPPlayerStarsDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        /// <summary>
        /// Eight bytes follow the base part: PlayerId, then Stars, each a 4-byte int, unlike the
        /// single byte that PlayerProgress uses for its stars.
        /// </summary>
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(PlayerId);
            writer.Write(Stars);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            PlayerId = reader.ReadInt32();
            Stars = reader.ReadInt32();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Player ID = ").AppendLine(PlayerId.ToString());
            sb.Append("Stars count = ").AppendLine(Stars.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
