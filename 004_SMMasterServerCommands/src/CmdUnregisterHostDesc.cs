/*
 * Unregister request that adds no fields, so only its type distinguishes it from the base
 * description.
 */
using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdUnregisterHostDesc : CmdMasterServerDesc {
       
		//constructor #####################################################
		public CmdUnregisterHostDesc() {}

	} // CmdUnregisterHostDesc
} // SM_MasterServerCommands
