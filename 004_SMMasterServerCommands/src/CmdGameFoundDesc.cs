/*
 * Answer description that tells whether a game was found. A boolean flag on the wire decides
 * whether a HostInfo follows it, so ReadFrom reads host data only when the flag is true and
 * otherwise leaves HostInfo null.
 */
using System.IO;
using System.Linq;
using System.Text;
using SM_Core;
using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdGameFoundDesc : CmdMasterServerDesc {

		//constructor #####################################################
		public CmdGameFoundDesc() {
			GameFound = false;
		}

		//methods #########################################################
		public override void WriteTo(BinaryWriter writer) {
			base.WriteTo(writer);

			writer.Write(GameFound);
			if (GameFound) {
				// A found game must have host data, because the reader expects it right after the
				// flag.
				Assert.Test(HostInfo != null, "HostInfo is null!");
				HostInfo.WriteTo(writer);
			}
			else
				HostInfo = null;
		}

		//---
		public override void ReadFrom(BinaryReader reader) {
			base.ReadFrom(reader);

			GameFound = reader.ReadBoolean();
			if (GameFound) {
				// A fresh HostInfo is obtained from GetHostInfo and then filled from the stream.
				HostInfo = HostInfo.GetHostInfo< HostInfo >();
				HostInfo.ReadFrom(reader);
			}
			else
				HostInfo = null;
		}

		//---
		public override StringBuilder ToString(StringBuilder sb) {
			base.ToString(sb);

			sb.Append("Game found = ").AppendLine(GameFound.ToString());
			if (GameFound) {
				// Host details are printed only when the flag says they exist.
				HostInfo.ToString(sb);
			}

			return sb;
		}

		//properties ######################################################
		public bool GameFound { get; set; }
		public HostInfo HostInfo { get; set; }

	} // CmdGameFoundDesc
} // SM_MasterServerCommands
