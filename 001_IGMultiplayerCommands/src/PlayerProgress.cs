/*
 * Value type holding one player's progress record: id, leader flag, scores, wins and stars. It
 * implements IBinaryData, so CmdStartGameDesc can read and write lists of it. WriteTo and ReadFrom
 * share one fixed layout, and ToString logs each field on its own line.
 */
using System.Text;
using System.IO;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public struct PlayerProgress : IBinaryData
    {
        #region properties
        public int Id
        {
            get;
            set;
        }
        public bool IsLeader
        {
            get;
            set;
        }
        public int Scores
        {
            get;
            set;
        }
        public int Wins
        {
            get;
            set;
        }
        /// <summary>
        /// This is a byte, so only 0 to 255 stars fit, unlike the int stars count in
        /// CmdPVPPlayerStarsDesc.
        /// </summary>
        public byte Stars
        {
            get;
            set;
        }
        #endregion

        #region methods
        #region read_write_methods
        /// <summary>
        /// Each record takes fourteen bytes: Id (4), IsLeader (1), Scores (4), Wins (4), Stars (1).
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.Write(IsLeader);
            writer.Write(Scores);
            writer.Write(Wins);
            writer.Write(Stars);
            return;
        }

        public void ReadFrom(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            IsLeader = reader.ReadBoolean();
            Scores = reader.ReadInt32();
            Wins = reader.ReadInt32();
            Stars = reader.ReadByte();
            return;
        }
        #endregion

        #region conversion_methods
        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("ID = ").AppendLine(Id.ToString());
            sb.Append("Is leader = ").AppendLine(IsLeader.ToString());
            sb.Append("Scores = ").AppendLine(Scores.ToString());
            sb.Append("Wins = ").AppendLine(Wins.ToString());
            sb.Append("Stars = ").AppendLine(Stars.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
