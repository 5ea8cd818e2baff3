/*
 * Command payload bundling eight lists of struct records plus a last weapon UID. WriteTo writes
 * the lists in a fixed order, each as a one-byte count followed by the items' own WriteTo output,
 * and then the UID. ReadFrom walks the same order and replaces each list's contents. The generic
 * ReadList and WriteList helpers do the per-list work and need struct items that implement
 * IBinaryData, while ToString prints each list through the static ListToString.
 */
using System;
using System.IO;
using SM_Core;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace IG.MultiplayerCommands
{
    public class CmdStartGameDesc : FenteFen.CmdDesc
    {
        #region properties
        public List<RespawnData> PlayersRespawnData
        {
            get;
            set;
        }

        public List<WeaponInfo> WeaponsInfo
        {
            get;
            set;
        }

        public List<PotionInfo> PotionsInfo
        {
            get;
            set;
        }

        public List<TrapInfo> TrapsInfo
        {
            get;
            set;
        }

        public List<ButtonInfo> ButtonsInfo
        {
            get;
            set;
        }

        public List<BindInfo> BindedInfo
        {
            get;
            set;
        }

        public List<TrapVictimInfo> TrapsVictimsInfo
        {
            get;
            set;
        }

        public List<PlayerProgress> PlayerProgresses
        {
            get;
            set;
        }

        public uint LastWeaponUID
        {
            get;
            set;
        }
        #endregion

        #region default_ctr_and_ctr
        public CmdStartGameDesc()
		{
            // All lists are created here so WriteTo, ReadFrom and ToString can use them at once;
            // setting one to null through its setter would make those calls throw.
            this.PlayersRespawnData = new List<RespawnData>();
            this.WeaponsInfo = new List<WeaponInfo>();
            this.PotionsInfo = new List<PotionInfo>();
            this.TrapsInfo = new List<TrapInfo>();
            this.ButtonsInfo = new List<ButtonInfo>();
            this.BindedInfo = new List<BindInfo>();
            this.TrapsVictimsInfo = new List<TrapVictimInfo>();
            this.PlayerProgresses = new List<PlayerProgress>();
            // Starts at uint.MaxValue and changes only through ReadFrom or the setter.
            this.LastWeaponUID = uint.MaxValue;
        }
        #endregion
		
		#region methods
        #region read_write_methods
        public override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);

            // This order is the wire format: ReadFrom must make the same eight calls in the same
            // sequence, with LastWeaponUID after all of them.
            WriteList(writer, this.PlayersRespawnData);
            WriteList(writer, this.WeaponsInfo);
            WriteList(writer, this.PotionsInfo);
            WriteList(writer, this.TrapsInfo);
            WriteList(writer, this.ButtonsInfo);
            WriteList(writer, this.BindedInfo);
            WriteList(writer, this.TrapsVictimsInfo);
            WriteList(writer, this.PlayerProgresses);

            writer.Write(this.LastWeaponUID);

            return;
        }

        public override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);

            ReadList(reader, this.PlayersRespawnData);
            ReadList(reader, this.WeaponsInfo);
            ReadList(reader, this.PotionsInfo);
            ReadList(reader, this.TrapsInfo);
            ReadList(reader, this.ButtonsInfo);
            ReadList(reader, this.BindedInfo);
            ReadList(reader, this.TrapsVictimsInfo);
            ReadList(reader, this.PlayerProgresses);

            this.LastWeaponUID = reader.ReadUInt32();

            return;
        }

        /// <summary>
        /// Clears the target first, so reading replaces the contents rather than appending to them;
        /// a count of 0 on the wire leaves the list empty.
        /// </summary>
        void ReadList<T>(BinaryReader reader, List<T> items)
            where T : struct, IBinaryData
        {
			items.Clear();
            byte itemsCount = reader.ReadByte();
            for (int i = 0; i < itemsCount; ++i)
            {
                // Each item starts zeroed, is filled by ReadFrom and is then added. Because T is a
                // struct, Add stores a copy, so the read must happen before Add or the list would
                // keep the zeroed value.
                T item = new T();
                item.ReadFrom(reader);

                items.Add(item);
            }
        }

        void WriteList<T>(BinaryWriter writer, List<T> items)
            where T : struct, IBinaryData
        {
            // The count is one byte, so each list must hold at most 255 items. The cast keeps only
            // the low eight bits; for example, 256 items would be counted as 0 while all 256 are
            // still written.
            writer.Write((byte)items.Count);

            foreach (var item in items)
            {
                item.WriteTo(writer);
            }
        }
        #endregion

        #region conversion_methods
        public static void ListToString(StringBuilder sb, string name, IList list)
        {
            // For example, two items under the name WeaponsInfo give the header line
            // WeaponsInfo[2]:, then a line holding [, one braced block per item, a closing ]; and
            // a blank line.
            sb.Append(name).Append("[").Append(list.Count).AppendLine("]:").AppendLine("[");

            foreach (var item in list)
            {
                sb.AppendLine("{");

                // CmdDesc is checked before IBinaryData, so an item that is both uses the CmdDesc
                // formatter; items that match neither fall back to object.ToString.
                if (item is FenteFen.CmdDesc)
                {
                    (item as FenteFen.CmdDesc).ToString(sb);
                }
                else if (item is IBinaryData)
                {
                    (item as IBinaryData).ToString(sb);
                }
                else
                {
                    sb.AppendLine(item.ToString());
                }

                sb.AppendLine("}");
            }

            sb.AppendLine("];").AppendLine();
        }

        public override StringBuilder ToString(StringBuilder sb)
        {
            ListToString(sb, "PlayersRespawnData", this.PlayersRespawnData);
            ListToString(sb, "WeaponsInfo", this.WeaponsInfo);
            ListToString(sb, "PotionsInfo", this.PotionsInfo);
            ListToString(sb, "TrapsInfo", this.TrapsInfo);
            ListToString(sb, "ButtonsInfo", this.ButtonsInfo);
            ListToString(sb, "BindedInfo", this.BindedInfo);
            ListToString(sb, "TrapsVictimsInfo", this.TrapsVictimsInfo);
            ListToString(sb, "PlayerProgresses", this.PlayerProgresses);

            return sb;
        }
        #endregion
        #endregion
	}
}
