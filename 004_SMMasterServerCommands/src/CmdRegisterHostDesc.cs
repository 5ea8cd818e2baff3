/*
 * Registration request that carries one HostInfo after the base fields, written and read through
 * HostInfo's own methods.
 */
using System.IO;
using System.Text;

using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdRegisterHostDesc : CmdMasterServerDesc {
       
		//constructor #####################################################
		public CmdRegisterHostDesc() {}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			// No presence flag is written, so HostInfo must be set before WriteTo; ToString needs
			// it set as well.
			HostInfo.WriteTo( writer );
		}

		//---
		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			// The property is replaced only once the new HostInfo has been fully read.
			HostInfo hostInfo = HostInfo.GetHostInfo< HostInfo >();
			hostInfo.ReadFrom( reader );
			HostInfo = hostInfo;
		}

		//---
		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			HostInfo.ToString( sb );

			return sb;
		}

		//properties ######################################################
		public HostInfo HostInfo { get; set; }

	} // CmdRegisterHostDesc
} // SM_MasterServerCommands
