/*
 * Reply description carrying a list of games, each a nested GameInfo with a host ID, host data and
 * player IDs. The outer WriteTo writes the game count and then each GameInfo in turn. ReadFrom
 * reads the count, builds one GameInfo per entry and lets each consume its own bytes, so field
 * order must match between GameInfo.WriteTo and GameInfo.ReadFrom. ToString prints a numbered
 * header for each game, followed by its details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using SM_Core;
using FenteFen;

namespace SM_MasterServerCommands {

	public class CmdGameListDesc : CmdMasterServerDesc {

		/// <summary>
		/// One game entry on the wire: HostId, then the HostInfo's own serialized form, then a
		/// count-prefixed list of player ints.
		/// </summary>
		public class GameInfo : IBinaryData {
			//constructor #####################################################
 			public GameInfo() {
				Players = new List< int >();
			}

			//methods #########################################################
			public void WriteTo( BinaryWriter writer ) {
				writer.Write( HostId );
				// HostInfo is written without a presence flag, so it must be set before writing
				// and before calling ToString.
				HostInfo.WriteTo( writer );

				writer.Write( Players.Count );
				foreach ( int player in Players ) {
					writer.Write( player );
				}
			}

			public void ReadFrom( BinaryReader reader ) {
				HostId = reader.ReadInt32();

				// A new HostInfo is filled in a local variable and assigned to the property only
				// after its read completes.
				HostInfo hostInfo = HostInfo.GetHostInfo< HostInfo >();
				hostInfo.ReadFrom( reader );
				HostInfo = hostInfo;

				// Clearing makes a reused GameInfo hold only the players from this read.
				Players.Clear();

				int playerCount = reader.ReadInt32();

				for ( int i = 0 ; i < playerCount ; ++i ) {
					Players.Add( reader.ReadInt32() );
				}
			}

			public StringBuilder ToString( StringBuilder sb ) {
				sb.AppendLine( "Game info:" );
				sb.Append( "Host ID = " ).AppendLine( HostId.ToString() );
				sb.Append( "Players count = " ).AppendLine( Players.Count.ToString() );

				HostInfo.ToString( sb );

				return sb;
			}

			//properties ######################################################
			public int HostId { get; set; }
			public HostInfo HostInfo { get; set; }
			public List< int > Players { get; set; }
		}

		//constructor #####################################################
		public CmdGameListDesc() {
			GameInfos = new List< GameInfo >();
		}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( GameInfos.Count );
			foreach ( GameInfo gameInfo in GameInfos ) {
				gameInfo.WriteTo( writer );
			}
		}

		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			int gameInfoCount = reader.ReadInt32();


			// Old entries are dropped before the count is applied, so reading a count of two
			// yields exactly two games.
			GameInfos.Clear();
			for ( int i = 0 ; i < gameInfoCount ; ++i ) {
				GameInfo gameInfo = new GameInfo();
				gameInfo.ReadFrom( reader );

				GameInfos.Add( gameInfo );
			}
		}

		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "Game infos count = " ).AppendLine( GameInfos.Count.ToString() );
			if ( GameInfos.Count > 0 ) {
				for ( int i = 0 ; i < GameInfos.Count ; ++i ) {
					sb.Append( "Game " ).Append( i ).AppendLine( ":" );
					GameInfos[i].ToString( sb );
				}
			}

			return sb;
		}

		//properties ######################################################
		public List< GameInfo > GameInfos { get; set; }
	}
}
