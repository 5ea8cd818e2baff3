/*
 * Request description for finding a game, carrying client identifiers, a game type and per-host
 * ping results. WriteTo emits MpuID, GameType, HostCount and MpuToken, then a count-prefixed list
 * of addresses and a count-prefixed list of ping times. ReadFrom reads them back in that exact
 * order and replaces both lists. HostCount travels as its own field, independent of the two list
 * lengths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FenteFen;

namespace SM_MasterServerCommands {

	public class CmdFindGameByPingDesc : CmdMasterServerDesc {

		//constructor #####################################################
		public CmdFindGameByPingDesc() {
			// -1 marks ID and game type as unset, and the lists start empty, so a fresh instance
			// writes two zero counts.
			MpuID     = -1;
			GameType  = -1;
			HostCount = 0;
			Hosts     = new List< IpAddres >();
			PingTime  = new List< int >();
			MpuToken  = String.Empty;
		}

		//methods #########################################################
		public override void WriteTo( BinaryWriter writer ) {
			base.WriteTo( writer );

			writer.Write( MpuID     );
			writer.Write( GameType  );
			writer.Write( HostCount );
			writer.Write( MpuToken  );

			// Each list is prefixed with its own length, so Hosts and PingTime may differ in size
			// on the wire.
			writer.Write( Hosts.Count );
			foreach ( IpAddres address in Hosts ) {
				address.WriteTo( writer );
			}

			writer.Write( PingTime.Count );
			foreach ( int time in PingTime ) {
				writer.Write( time );
			}
		}

		public override void ReadFrom( BinaryReader reader ) {
			base.ReadFrom( reader );

			MpuID     = reader.ReadInt32();
			GameType  = reader.ReadInt32();
			HostCount = reader.ReadInt32();
			MpuToken  = reader.ReadString();

			// Clearing first makes ReadFrom replace any entries left from construction or an
			// earlier read instead of appending to them.
			Hosts.Clear();
			int addressCount = reader.ReadInt32();
			for ( int i = 0 ; i < addressCount ; i++ ) {
				IpAddres address = new IpAddres();
				address.ReadFrom( reader );
				Hosts.Add( address );
			}

			PingTime.Clear();
			int pingTimeSize = reader.ReadInt32();
			for ( int i = 0 ; i < pingTimeSize ; i++ ) {
				PingTime.Add( reader.ReadInt32() );
			}
		}

		public override StringBuilder ToString( StringBuilder sb ) {
			base.ToString( sb );

			sb.Append( "MPU ID = "    ).AppendLine( MpuID.ToString() );
			sb.Append( "MPU Token = " ).AppendLine( MpuToken );
			sb.Append( "Game type = " ).AppendLine( GameType.ToString() );
			sb.Append( "Host count = " ).AppendLine( HostCount.ToString() );

			if ( HostCount > 0 ) {
				// Lists only as many lines as every source can supply. With HostCount 5, three
				// Hosts and four PingTime entries, three lines are printed, so lists of different
				// sizes are never indexed past their end.
				int listedCount = Math.Min( HostCount, Math.Min( Hosts.Count, PingTime.Count ) );
				for ( int i = 0 ; i < listedCount ; i++ ) {
					sb.Append( "Host " ).Append( i.ToString() ).Append( ": " ).Append( Hosts[i].ToString() );
					sb.Append( " - " ).AppendLine( PingTime[i].ToString() );
				}
			}

			return sb;
		}

		//properties ######################################################
		public int MpuID              { get; set; }
		public string MpuToken        { get; set; }
		public int GameType           { get; set; }
		public int HostCount          { get; set; }
		public List< IpAddres > Hosts { get; set; }
		public List< int > PingTime   { get; set; }
	}
}
