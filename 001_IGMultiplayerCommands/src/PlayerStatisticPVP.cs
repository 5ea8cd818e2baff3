/*
 * Holds one player's PvP statistics and moves them through a binary stream. WriteTo and ReadFrom
 * use the same field order, so either side can read what the other wrote. Identity and content are
 * kept apart: Equals and GetHashCode look only at Id, while EqualsData and CopyDataFrom cover
 * every other field and leave Id alone. Clone makes a new instance with all fields copied, Id
 * included. ToString appends a readable dump to a caller's StringBuilder and returns that same
 * builder so calls can be chained.
 */
using System.IO;
using System.Text;

namespace IG.MultiplayerCommands
{
    public class PlayerStatisticPVP
    {
        /// <summary>
        /// Both ids default to -1, and Token and Name default to empty strings.
        /// BinaryWriter.Write(string) throws on null, so the empty strings let WriteTo work on a
        /// fresh instance.
        /// </summary>
        public PlayerStatisticPVP()
        {
            Id = -1;
            MpuId = -1;
            Token = "";
            Name = "";
            Score = 0;
            Wins = 0;
            AOFLevel = 0;
            FamePoints = 0;
            Platform = PlayerInfo.PlatformType.Underfined;
            Stars = 0;
        }

        public int Id { get; set; }
        public int MpuId { get; set; }
        public string Token { get; set; }
        public string Name { get; set; }
        public int Score { get; set; }
        public int Wins { get; set; }
        public int AOFLevel { get; set; }
        public int FamePoints { get; set; }
        public PlayerInfo.PlatformType Platform { get; set; }
        public byte Stars { get; set; }

        /// <summary>
        /// Wire layout is Id, MpuId, two length-prefixed strings, four ints, Platform as one byte,
        /// then Stars. With empty strings this is 4+4+1+1+16+1+1 = 28 bytes. PlatformType values
        /// must fit in a byte because each is narrowed to one here.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.Write(MpuId);
            writer.Write(Token);
            writer.Write(Name);
            writer.Write(Score);
            writer.Write(Wins);
            writer.Write(AOFLevel);
            writer.Write(FamePoints);
            writer.Write((byte)Platform);
            writer.Write(Stars);
        }

        /// <summary>
        /// Must mirror WriteTo step for step, since reading a field out of order shifts every later
        /// field. The Platform byte is cast back to the enum without checking that it names a
        /// defined value.
        /// </summary>
        public void ReadFrom(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            MpuId = reader.ReadInt32();
            Token = reader.ReadString();
            Name = reader.ReadString();
            Score = reader.ReadInt32();
            Wins = reader.ReadInt32();
            AOFLevel = reader.ReadInt32();
            FamePoints = reader.ReadInt32();
            Platform = (PlayerInfo.PlatformType) reader.ReadByte();
            Stars = reader.ReadByte();
        }

        /// <summary>
        /// Every field is a value type or an immutable string, so later changes to the copy never
        /// show up in the original.
        /// </summary>
        public PlayerStatisticPVP Clone()
        {
            var p = new PlayerStatisticPVP();

            p.Id = Id;
            p.MpuId = MpuId;
            p.Token = Token;
            p.Name = Name;
            p.Score = Score;
            p.Wins = Wins;
            p.AOFLevel = AOFLevel;
            p.FamePoints = FamePoints;
            p.Platform = Platform;
            p.Stars = Stars;

            return p;
        }

        #region Overridden methods

        /// <summary>
        /// other must not be null; the public Equals override checks that before calling here.
        /// </summary>
        protected bool Equals(PlayerStatisticPVP other)
        {
            // In most cases it's not nessesary compare all data. It lead to program running performance become poorer.
            // So use following only as id compare.
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Types are compared exactly, so an instance of a derived class never equals a base
            // instance, even with the same Id.
            if (obj.GetType() != GetType()) return false;
            return Equals((PlayerStatisticPVP)obj);
        }

        /// <summary>
        /// Compares every field except Id, the complement of Equals. Two records with different Ids
        /// can therefore be data-equal, while two with the same Id can differ here.
        /// </summary>
        public bool EqualsData(PlayerStatisticPVP other)
        {
            return other.Name == Name
                && other.Score == Score
                && other.Wins == Wins
                && other.AOFLevel == AOFLevel
                && other.FamePoints == FamePoints
                && other.Platform == Platform
                && other.Stars == Stars
                && other.Token == Token
                && other.MpuId == MpuId;
        }

        /// <summary>
        /// Copies the same nine fields that EqualsData compares and keeps this instance's Id.
        /// Afterwards EqualsData(other) returns true, while Equals still depends only on the two
        /// Ids.
        /// </summary>
        public void CopyDataFrom(PlayerStatisticPVP other)
        {
            Name = other.Name;
            Score = other.Score;
            Wins = other.Wins;
            AOFLevel = other.AOFLevel;
            FamePoints = other.FamePoints;
            Platform = other.Platform;
            Stars = other.Stars;
            Token = other.Token;
            MpuId = other.MpuId;
        }

        /// <summary>
        /// Matches Equals: equal Ids give equal hashes, so hash sets and dictionaries group
        /// instances by Id even when their other data differ.
        /// </summary>
        public override int GetHashCode()
        {
            // In most cases it's not nessesary compare all data. It lead to program running performance become poorer.
            // So use following only as id compare.
            return Id;
        }

        /// <summary>
        /// An overload, not an override of object.ToString: it appends lines to the given builder
        /// and returns it.
        /// </summary>
        public StringBuilder ToString(StringBuilder sb)
        {
            sb.AppendLine("Player statistics PvP:");
            sb.Append("ID = ").AppendLine(Id.ToString());
            sb.Append("MPU ID = ").AppendLine(MpuId.ToString());
            sb.Append("Token = ").AppendLine(Token);
            sb.Append("Name = ").AppendLine(Name);
            sb.Append("Score = ").AppendLine(Score.ToString());
            sb.Append("Wins = ").AppendLine(Wins.ToString());
            sb.Append("AOFLevel = ").AppendLine(AOFLevel.ToString());
            sb.Append("AOFLevel = ").AppendLine(AOFLevel.ToString());
            sb.Append("Fame points = ").AppendLine(FamePoints.ToString());
            sb.Append("Platform = ").AppendLine(Platform.ToString());
            sb.Append("Stars = ").AppendLine(Stars.ToString());

            return sb;
        }

        #endregion
    }
}
