/*
 * Answer to a host registration: a one-byte result code and a URL string follow the base fields.
 * The enum is byte-backed, so the cast writes a single byte and ReadFrom casts it back.
 */
using System.IO;
using System.Linq;
using System.Text;

using FenteFen;

namespace SM_MasterServerCommands {
	public class CmdRegisterHostAnswerDesc : CmdMasterServerDesc {
        /// <summary>
        /// Values are numbered from zero in declaration order, so reordering them changes what
        /// bytes already on the wire mean.
        /// </summary>
        public enum RegisterHostResult : byte { 
                Success,
                AlredyHost,
                AlredyPlayer
        }
		//constructor #####################################################
		public CmdRegisterHostAnswerDesc() {
			// The URL starts empty, and the result defaults to Success, the zero value.
			HTTPServerUrl = string.Empty;
		}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( (byte) RegisterHostAnswer );
			writer.Write( HTTPServerUrl );
		}

		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			// A byte outside the declared values still casts without error; ToString then prints
			// the number instead of a name.
			RegisterHostAnswer = (RegisterHostResult) reader.ReadByte();
			HTTPServerUrl = reader.ReadString();
		}

		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "Result = " ).AppendLine( RegisterHostAnswer.ToString() );
			sb.Append("HTTP server URL = ").AppendLine(HTTPServerUrl);

			return sb;
		}


		//properties ######################################################
		public RegisterHostResult RegisterHostAnswer { get; set; }
		public string HTTPServerUrl { get; set; }

	} // CmdRegisterHostAnswerDesc

} // SM_MasterServerCommands
