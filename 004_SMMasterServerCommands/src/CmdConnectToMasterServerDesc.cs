/*
 * Master-server command description that carries one integer, SomeData, after whatever the base
 * description writes. WriteTo and ReadFrom must keep the same field order so a reader consumes
 * exactly the bytes a writer produced.
 */
using System.IO;
using System.Linq;
using System.Text;
using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdConnectToMasterServerDesc : CmdMasterServerDesc {

		//constructor #####################################################
		public CmdConnectToMasterServerDesc() {
			// Defaults to zero, so an instance that was never set serializes as 0.
			SomeData = 0;
		}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( SomeData );
		}

		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			SomeData = reader.ReadInt32();
		}

		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "SomeData = " ).AppendLine( SomeData.ToString() );

			return sb;
		}

		//properties ######################################################
		public int SomeData { get; set; }

	} // CmdConnectToMasterServerDesc

} // SM_MasterServerCommands
