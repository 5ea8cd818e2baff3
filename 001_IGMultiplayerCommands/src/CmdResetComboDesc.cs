/*
 * Command payload naming one character by a byte index, sent as a single byte after the base
 * CmdDesc data and logged under the label Character index.
 */
using System.IO;
using SM_Core;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class CmdResetComboDesc : FenteFen.CmdDesc
	{
        #region fields
        /// <summary>
        /// This is a public field rather than a property, and only 0 to 255 fit because it is
        /// written and read as one byte.
        /// </summary>
        public byte HumanIndex = 0;
        #endregion

        #region default_ctr_and_ctr
        public CmdResetComboDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(HumanIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            HumanIndex = reader.ReadByte();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Character index = ").AppendLine(HumanIndex.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
