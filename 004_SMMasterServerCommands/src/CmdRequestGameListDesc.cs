/*
 * Game-list request that adds no fields of its own to the base description.
 */
using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdRequestGameListDesc : CmdMasterServerDesc {

		//constructor #####################################################
		public CmdRequestGameListDesc() {}

	} // CmdRequestGameListDesc
}
