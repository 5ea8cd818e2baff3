/*
 * Button state record written as six bytes: one byte for the index, one byte for the pressed flag
 * and four bytes for the remaining-time float.
 */
using System.IO;
using System.Text;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public struct ButtonInfo : IBinaryData
    {
        public byte ButtonIndex { get; set; }
        public bool IsPressed { get; set; }
        public float RemainingTime { get; set; }

        /// <summary>
        /// The field order must match ReadFrom exactly; swapping IsPressed and RemainingTime on one
        /// side would misread every value that follows.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(ButtonIndex);
            writer.Write(IsPressed);
            writer.Write(RemainingTime);
        }

        public void ReadFrom(BinaryReader reader)
        {
            ButtonIndex = reader.ReadByte();
            IsPressed = reader.ReadBoolean();
            RemainingTime = reader.ReadSingle();
        }

        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Button index = ").AppendLine(ButtonIndex.ToString());
            sb.Append("Is pressed = ").AppendLine(IsPressed.ToString());
            sb.Append("Remaining time = ").AppendLine(RemainingTime.ToString());

            return sb;
        }
    }
}
