/*
 * Common base for master-server command descriptions: it adds the ClientInfo property and a typed
 * unpack helper on top of CmdDesc.
 */
using System.Text;

using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdMasterServerDesc : CmdDesc {

	    //constructor #####################################################
	    public CmdMasterServerDesc() {}

		//methods #########################################################
		public static CmdMasterServerDesc Unpack(byte[] data) {
			CmdDesc desc = CmdDesc.Unpack(data);
			// The as-cast yields null when the unpacked description is not a master-server
			// command.
			return desc as CmdMasterServerDesc;
		}

		//---
		public override StringBuilder ToString(StringBuilder sb) {
			// Without ClientInfo this level prints nothing.
			if ( ClientInfo != null ) {
				sb.Append( "FromID = " ).AppendLine( ClientInfo.ID.ToString() );
			}

			return sb;
		}

		//properties ######################################################
		public ClientInfo ClientInfo { get; set; }
		
	} // CmdMasterServerDesc

} // SM_MasterServerCommands
