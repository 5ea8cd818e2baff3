/*
 * Reply description listing host addresses. HostsCount is serialized as its own field, and
 * ReadFrom reads exactly that many IpAddres entries, while WriteTo writes every entry in
 * HostsInfo. The stream therefore round-trips only when HostsCount equals HostsInfo.Count.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FenteFen;

namespace SM_MasterServerCommands {
    public class CmdHostsFoundDesc : CmdMasterServerDesc {
       
        //constructor #####################################################
        public CmdHostsFoundDesc() {
            // HostsCount starts at zero, so a fresh instance writes just the count and no
            // addresses.
            HostsInfo = new List< IpAddres >();
        }

        //methods #########################################################
        public override void WriteTo(BinaryWriter writer) {
            base.WriteTo(writer);

            writer.Write(HostsCount);
            
            // A zero or negative count writes no addresses, which matches the reader: it skips its
            // loop for the same values.
            if (HostsCount > 0) { 
                foreach (IpAddres ipAddress in HostsInfo) {
                    ipAddress.WriteTo(writer);
                }
            }
        }

        public override void ReadFrom(BinaryReader reader) {
            base.ReadFrom(reader);

            // Clearing before reading keeps addresses from an earlier read out of the new list.
            HostsInfo.Clear();
            HostsCount = reader.ReadInt32();
            if (HostsCount > 0) { 
                for (int i = 0; i < HostsCount; ++i) {
                    IpAddres ipAddress = new IpAddres();
                    ipAddress.ReadFrom(reader);
                    HostsInfo.Add(ipAddress);
                }
            }
        }

        public override StringBuilder ToString(StringBuilder sb) {
            base.ToString(sb);

            sb.Append("Host count = ").AppendLine(HostsCount.ToString());
            if (HostsCount > 0) {
                // The list is indexed up to HostsCount, so printing requires HostsInfo to hold at
                // least that many entries.
                for (int i = 0; i < HostsCount; ++i) {
                    sb.Append("Host address ").Append(i).Append(": ").AppendLine(HostsInfo[i].ToString());
                }
            }

            return sb;
        }

        //properties ######################################################
        public int HostsCount { get; set; }
        public List< IpAddres > HostsInfo { get; set; }
    }
}
