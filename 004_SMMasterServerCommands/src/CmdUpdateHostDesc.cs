/*
 * Host status update carrying the current player count and the player limit. They are written as
 * two ints in that order after the base fields and read back in the same order.
 */
using System.IO;
using System.Linq;
using System.Text;
using FenteFen;

namespace SM_MasterServerCommands {
    public class CmdUpdateHostDesc : CmdMasterServerDesc {       
		//constructor #####################################################
		public CmdUpdateHostDesc() {
            // Both start at zero, so a fresh update writes two zero ints.
            PlayersCount = 0;
            PlayersLimit = 0;
        }

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( PlayersCount );
			writer.Write( PlayersLimit );
		}

		//---
		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			// Swapping these two reads would silently exchange count and limit, since both are
			// plain ints.
			PlayersCount = reader.ReadInt32();
			PlayersLimit = reader.ReadInt32();
		}

		//---
		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "Players count = " ).AppendLine( PlayersCount.ToString() );
			sb.Append( "Players limit = " ).AppendLine( PlayersLimit.ToString() );

			return sb;
		}

		//properties ######################################################
		public int PlayersCount { get; set; }
		public int PlayersLimit { get; set; }
    } // CmdUpdateHostDesc
}
