/*
 * Host-list request carrying one integer game type after the base fields. ReadFrom must read it at
 * the same point where WriteTo wrote it.
 */
using System.IO;
using System.Linq;
using System.Text;

using FenteFen;

namespace SM_MasterServerCommands {
    public class CmdRequestHostListDesc : CmdMasterServerDesc {
       
		//constructor #####################################################
		public CmdRequestHostListDesc() {}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( GameType );
		}

		//---
		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			// Until set or read, GameType holds the int default of zero.
			GameType = reader.ReadInt32();
		}

		//---
		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "Game type = " ).AppendLine( GameType.ToString() );

			return sb;
		}

		//properties ######################################################
		public int GameType { get; set; }
    }
}
