/*
 * Command payload of a character index, an action code and a float value. WriteTo appends them
 * after the base CmdDesc data as byte, byte and 4-byte float, ReadFrom reads them in the same
 * order, and ToString logs each on its own line.
 */
using System; 
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdSetStateDesc : FenteFen.CmdDesc
    {
        #region properties
        public byte HumanIndex
        {
            get;
            set;
        }

        public byte Action
        {
            get;
            set;
        }

        public float Value
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdSetStateDesc()
		{
		}
        #endregion

        #region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(HumanIndex);
            writer.Write(Action);
            // Value goes last as a single-precision float, so only float precision survives the
            // trip.
            writer.Write(Value);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            HumanIndex = reader.ReadByte();
            Action = reader.ReadByte();
            Value = reader.ReadSingle();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Character index = ").AppendLine(HumanIndex.ToString());
            sb.Append("Action = ").AppendLine(Action.ToString());
            // float.ToString uses the current culture, so the decimal separator in this log line
            // can differ between machines.
            sb.Append("Value = ").AppendLine(Value.ToString());
            return sb;
        }
        #endregion
        #endregion
    }
}
