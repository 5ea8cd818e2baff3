/*
 * Command payload carrying one weapon UID as an unsigned 4-byte int after the base CmdDesc data,
 * logged as a single labelled line.
 */
using System.Text;
using System.IO;

namespace IG.MultiplayerCommands
{
    public class CmdWeaponMoveToBrokenListDesc : FenteFen.CmdDesc
	{
        #region properties
        public uint WeaponUID
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdWeaponMoveToBrokenListDesc()
		{
		}
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            writer.Write(WeaponUID);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            // ReadUInt32 matches the uint written by WriteTo, so values above int.MaxValue come
            // back unchanged.
            WeaponUID = reader.ReadUInt32();

            return;
        }
        #endregion

        #region conversion_methods
        public override StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("Weapon UID = ").AppendLine(WeaponUID.ToString());
            return sb;
        }
        #endregion
		#endregion
	}
}
