/*
 * Command description that carries one booster ID on top of the base CmdDesc fields.
 */
using System.IO;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdBoosterDesc : FenteFen.CmdDesc
    {
        #region properties
        public int BoosterID
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdBoosterDesc()
        {
        }
        #endregion

        #region methods
        #region read_write_methods
        /// <summary>
        /// The base fields go first, then BoosterID as a four-byte int, so ReadFrom must call the
        /// base before it reads the ID.
        /// </summary>
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(BoosterID);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            BoosterID = reader.ReadInt32();

            return;
        }
        #endregion

        #region conversion_methods
        /// <summary>
        /// Appends only the booster ID line to sb and returns the same builder so calls can be
        /// chained.
        /// </summary>
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Booster ID = ").AppendLine(BoosterID.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
