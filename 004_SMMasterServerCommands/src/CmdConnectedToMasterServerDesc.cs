/*
 * Reply description that carries a single integer Version behind the base command fields. It is
 * written and read as a four-byte little-endian int, so both ends must agree on the order: base
 * fields first, then Version.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using FenteFen;

namespace SM_MasterServerCommands {
    [AssemblyIndexOrder(0)]
    public class CmdConnectedToMasterServerDesc : CmdMasterServerDesc {
       
        //constructor #####################################################
        public CmdConnectedToMasterServerDesc() { }

        //methods #########################################################
        public override void WriteTo(BinaryWriter writer) {
            base.WriteTo(writer);

            writer.Write(Version);
        }

        public override void ReadFrom(BinaryReader reader) {
            base.ReadFrom(reader);

            // Read right after base.ReadFrom so the offset matches WriteTo; a stream that ends
            // before these four bytes throws EndOfStreamException.
            Version = reader.ReadInt32();
        }

        public override StringBuilder ToString(StringBuilder sb) {
            base.ToString(sb);

            sb.Append("Version = ").AppendLine(Version.ToString());

            return sb;
        }

        //properties ######################################################
        public int Version { get; set; }
    }
}
