/*
 * Container type for master-server commands; it passes 50000 to DescContainer's constructor and
 * defines log layer names.
 */
using FenteFen;

namespace SM_MasterServerCommands {
	public class MasterServerCommands : DescContainer {
        public const string LogLayer = "MS";
        /// <summary>
        /// Connection logging uses a name that extends the "MS" layer name.
        /// </summary>
        public const string LogLayerConnection = "MS.Connection";

		//constructor #####################################################
		public MasterServerCommands() : base(50000) { }
	} // MasterServerCommands
} // SM_MasterServerCommands
