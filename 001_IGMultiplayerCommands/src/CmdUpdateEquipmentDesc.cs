/*
 * Command payload pairing a weapon set id with a player index, both ints written after the base
 * CmdDesc data and read back in the same order. ToString logs them as two labelled lines.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdUpdateEquipmentDesc : FenteFen.CmdDesc
    {
        #region properties
        public int WeaponSetID
        {
            get;
            set;
        }
        public int PlayerIndex
        {
            get;
            set;
        }
        #endregion


        #region default_ctr_and_ctr
        public CmdUpdateEquipmentDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer); 

            // Wire order is WeaponSetID first and PlayerIndex second, and ReadFrom must match it.
            writer.Write(WeaponSetID);
            writer.Write(PlayerIndex);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            WeaponSetID = reader.ReadInt32();
            PlayerIndex = reader.ReadInt32();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            // The log shows the fields in the reverse of the wire order, with PlayerIndex under
            // the label Character index.
            sb.Append("Character index = ").AppendLine(PlayerIndex.ToString());
            sb.Append("New weapon set ID = ").AppendLine(WeaponSetID.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
