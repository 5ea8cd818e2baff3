/*
 * Host description that extends HostInfo with two ints, ArenaType and GameType. Each override
 * calls the base version first and then handles its own fields. The stream therefore holds the
 * base data followed by ArenaType and GameType, and the log text keeps the same order.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class IGHostInfo : FenteFen.HostInfo
    {
        #region properties
        public int ArenaType
        {
            get;
            set;
        }

        public int GameType
        {
            get;
            set;
        }
        #endregion

        #region ctr
        /// <summary>
        /// Both values start at 0 until they are set or read.
        /// </summary>
        public IGHostInfo()
        {
            this.ArenaType = 0;
            this.GameType = 0;
        }
        #endregion

        #region methods
        #region methods
        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            this.ArenaType = reader.ReadInt32();
            this.GameType = reader.ReadInt32();
            return;
        }

        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(this.ArenaType);
            writer.Write(this.GameType);
            return;
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            base.ToString(sb);

            sb.Append("ArenaType = ").AppendLine(this.ArenaType.ToString());
            sb.Append("GameType = ").AppendLine(this.GameType.ToString());
            return sb;
        }

        public override string GetAdditionalProperties()
        {
            // Adds no extra properties and returns the empty string.
            return string.Empty;
        }
        #endregion
        #endregion
    }
}
