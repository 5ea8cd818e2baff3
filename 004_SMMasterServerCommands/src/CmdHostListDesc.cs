/*
 * Reply description carrying a list of HostInfo records. WriteTo sends the base fields, the host
 * count and each host's own serialized form. ReadFrom clears the list, reads the count and fills
 * that many HostInfo instances, each obtained from GetHostInfo. ToString prints the count and then
 * each host under a numbered header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using FenteFen;

namespace SM_MasterServerCommands {

    public class CmdHostListDesc : CmdMasterServerDesc {
       
        //constructor #####################################################
        public CmdHostListDesc() {
            HostList = new List< HostInfo >();
        }

        //methods #########################################################
        public override void WriteTo(BinaryWriter writer) {
            base.WriteTo(writer);

            writer.Write(HostList.Count);
            foreach (HostInfo hostInfo in HostList) {
                hostInfo.WriteTo(writer);
            }
        }

        //---
        public override void ReadFrom(BinaryReader reader) {
            base.ReadFrom(reader);

            HostList.Clear();
            // This local count drives the loop; zero or a negative value reads no hosts and leaves
            // the list empty.
            int HostCount = reader.ReadInt32();
            for (int i = 0; i < HostCount; ++i) { 

                // Each entry is obtained from GetHostInfo and filled in the same order
                // HostInfo.WriteTo used.
                HostInfo hostInfo = HostInfo.GetHostInfo< HostInfo >();
                hostInfo.ReadFrom(reader);
                HostList.Add(hostInfo);
            }
        }

        //---
        public override StringBuilder ToString(StringBuilder sb) {
            base.ToString(sb);

            sb.Append("Host count = ").Append(HostList.Count);
            if (HostList.Count > 0) {
                for (int i = 0; i < HostList.Count; ++i) { 
                    sb.Append("Host ").AppendLine(i.ToString());
                    HostList[i].ToString(sb);
                }
            }

            return sb;
        }

        //properties ######################################################
        public List< HostInfo > HostList { get; set; }
    }
}
