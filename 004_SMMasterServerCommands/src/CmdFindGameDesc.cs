/*
 * Request description for finding a game by client ID, token and game type. WriteTo and ReadFrom
 * handle those three fields after the base fields in the same order, and ToString appends one line
 * per field.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdFindGameDesc : CmdMasterServerDesc {

		//constructor #####################################################
		public CmdFindGameDesc() {
			// -1 leaves ID and game type unset and the token starts empty rather than null, so a
			// fresh instance can be written and printed.
			MpuID = -1;
			GameType = -1;
			MpuToken = String.Empty;
		}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( MpuID      );
			writer.Write( GameType   );
			writer.Write( MpuToken   );
		}

		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			// Order mirrors WriteTo: two ints, then a length-prefixed string.
			MpuID     = reader.ReadInt32();
			GameType  = reader.ReadInt32();
			MpuToken  = reader.ReadString();
		}

		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "MPU ID = "    ).AppendLine( MpuID.ToString() );
			sb.Append( "MPU Token = " ).AppendLine( MpuToken );
			sb.Append( "Game type = "  ).AppendLine( GameType.ToString() );

			return sb;
		}

		//properties ######################################################
		public int MpuID       { get; set; }
		public string MpuToken { get; set; }
		public int GameType    { get; set; }
	
	} // CmdFindGameDesc

} // SM_MasterServerCommands
