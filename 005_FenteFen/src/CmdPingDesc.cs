/*
 * Ping message carrying one int, packed after the 4-byte type id; sending one to another player
 * resets that player's outgoing delay in DelayController.
 */
namespace FenteFen
{
    using System.IO;

    using System.Text;


    public class CmdPingDesc : CmdDesc
    {
        int someData;
        public int SomeData
        {
            get => someData;
            set => someData = value;
        }

        public CmdPingDesc()
        {
            SomeData = 0;
        }

        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);
            writer.Write(SomeData);
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);
            SomeData = reader.ReadInt32();
        }

        /// <summary>
        /// Appends nothing, so ToString() yields an empty string.
        /// </summary>
        public override StringBuilder ToString(StringBuilder sb)
        {
            return sb;
        }
    }
}
