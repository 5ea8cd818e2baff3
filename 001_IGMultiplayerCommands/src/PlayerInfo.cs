/*
 * Holds one player's identity and status, and raises EventInfoChanged when a tracked field
 * changes. Every property setter except Version compares against the stored value, sets m_changed
 * on a real change and calls CheckChanges. CheckChanges fires the event only while
 * m_needCheckChanges is true and a handler is attached. Clone and CopyDataFrom clear
 * m_needCheckChanges while they copy, so a batch of assignments does not fire once per field.
 * WriteTo and ReadFrom share one fixed binary layout, and because ReadFrom goes through the
 * setters it can raise the event.
 */
using System;
using System.IO;
using System.Text;
using SM_Core;

namespace IG.MultiplayerCommands
{
    public class PlayerInfo : IBinaryData
    {
        #region enums
        /// <summary>
        /// Each of these enums is stored and sent as one byte, and ReadFrom casts the byte back
        /// without checking that it is a defined member.
        /// </summary>
        public enum State : byte
        {
            Underfined,
            Lobby,
            Loading,
            Loaded
        }

        public enum GameState : byte
        {
            Fight,
            Equip,
            Leave,
            Respawn
        }

        public enum PlatformType : byte
        {
            Underfined,
            Android,
            IOS,
            Standalone,
            WP8,
            Metro,
            WebPlayer,
            Steam,
            XBox360
        }

        #endregion

        #region fields
        /// <summary>
        /// Public delegate field that CheckChanges invokes with this instance; while it is null,
        /// nothing is notified and m_changed stays pending.
        /// </summary>
        public Action<PlayerInfo> EventInfoChanged;

        private int m_id;
        private int m_mpuId;
        private string m_token;
        private string m_name;
        private State m_currentState;
        private GameState m_currentGameSate;
        private byte m_aofLevel;
        private byte m_famePoints;
        private PlatformType m_platform;
        private int m_version;

        /// <summary>
        /// Set by any setter that changes a value and cleared only just before the event is raised,
        /// so a change made while no handler is attached stays pending until a later CheckChanges
        /// call finds one.
        /// </summary>
        private bool m_changed = false;
        /// <summary>
        /// Gate for CheckChanges; Clone and CopyDataFrom turn it off while copying and back on
        /// afterwards.
        /// </summary>
        private bool m_needCheckChanges = true;
        #endregion

        #region properties
        public int Id
        {
            get
            {
                return this.m_id;
            }
            set
            {
                // Assigning the same value does nothing: no flag is set and no event is raised.
                if (this.m_id != value)
                {
                    this.m_id = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public int MpuId
        {
            get
            {
                return this.m_mpuId;
            }
            set
            {
                if (this.m_mpuId != value)
                {
                    this.m_mpuId = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public string Token
        {
            get
            {
                return this.m_token;
            }
            set
            {
                // The != operator on strings compares contents, so assigning an equal string
                // raises no event.
                if (this.m_token != value)
                {
                    this.m_token = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public string Name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                if (this.m_name != value)
                {
                    this.m_name = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public State CurrentState
        {
            get
            {
                return this.m_currentState;
            }
            set
            {
                if (this.m_currentState != value)
                {
                    this.m_currentState = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public GameState CurrentGameSate
        {
            get
            {
                return this.m_currentGameSate;
            }
            set
            {
                if (this.m_currentGameSate != value)
                {
                    this.m_currentGameSate = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public byte AOFLevel
        {
            get
            {
                return this.m_aofLevel;
            }
            set
            {
                if (this.m_aofLevel != value)
                {
                    this.m_aofLevel = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public byte FamePoints
        {
            get
            {
                return this.m_famePoints;
            }
            set
            {
                if (this.m_famePoints != value)
                {
                    this.m_famePoints = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public PlatformType Platform
        {
            get
            {
                return this.m_platform;
            }
            set
            {
                if (this.m_platform != value)
                {
                    this.m_platform = value;
                    this.m_changed = true;
                    this.CheckChanges();
                }
            }
        }

        public int Version
        {
            get
            {
                return this.m_version;
            }
            // Unlike the other properties, Version neither marks a change nor calls CheckChanges,
            // and WriteTo and ReadFrom do not include it.
            set
            {
                this.m_version = value;
            }
        }
        #endregion

        #region ctrs
        /// <summary>
        /// Token and Name start empty rather than null, so WriteTo can write them straight away;
        /// CurrentState starts at Underfined and CurrentGameSate at Equip. These fields are set
        /// directly rather than through the setters, so construction raises no event.
        /// </summary>
        public PlayerInfo()
            : base()
        {
            this.m_token = string.Empty;
            this.m_name = string.Empty;
            this.m_currentState = State.Underfined;
            this.m_currentGameSate = GameState.Equip;
        }
        #endregion

        #region methods
        #region write_read_methods

        /// <summary>
        /// Layout: Id and MpuId as 4-byte ints, Token and Name as length-prefixed strings, then
        /// AOFLevel, FamePoints, Platform, CurrentState and CurrentGameSate as one byte each.
        /// ReadFrom must read them in exactly this order.
        /// </summary>
        public void WriteTo(BinaryWriter writer)
        {
            writer.Write(this.Id);
            writer.Write(this.MpuId);
            writer.Write(this.Token);
            writer.Write(this.Name);
            writer.Write(this.AOFLevel);
            writer.Write(this.FamePoints);
            writer.Write((byte)this.Platform);
            writer.Write((byte)this.CurrentState);
            writer.Write((byte)this.CurrentGameSate);
            return;
        }

        public void ReadFrom(BinaryReader reader)
        {
            // Values go through the setters, so each field that differs from the current value
            // raises its own EventInfoChanged call when a handler is attached. For example, a
            // record that differs only in Id and Name raises two events.
            this.Id = reader.ReadInt32();
            this.MpuId = reader.ReadInt32();
            this.Token = reader.ReadString();
            this.Name = reader.ReadString();
            this.AOFLevel = reader.ReadByte();
            this.FamePoints = reader.ReadByte();
            this.Platform = (PlayerInfo.PlatformType)(reader.ReadByte());
            this.CurrentState = (PlayerInfo.State)(reader.ReadByte());
            this.CurrentGameSate = (PlayerInfo.GameState)(reader.ReadByte());
            return;
        }
        #endregion

        public PlayerInfo Clone()
        {
            // The new instance starts with no EventInfoChanged handler, and none is copied over,
            // so no event can fire during cloning.
            PlayerInfo info = new PlayerInfo();
            info.m_needCheckChanges = false;
            info.Id = this.Id;
            info.MpuId = this.MpuId;
            info.Token = this.Token;
            info.Name = this.Name;
            info.AOFLevel = this.AOFLevel;
            info.FamePoints = this.FamePoints;
            info.Platform = this.Platform;
            info.CurrentState = this.CurrentState;
            info.CurrentGameSate = this.CurrentGameSate;
            info.m_needCheckChanges = true;
            info.Version = this.Version;
            return info;
        }

        /// <summary>
        /// With fromServer true, the private fields are written directly, so this call marks
        /// nothing as changed and the final CheckChanges fires only for a change that was already
        /// pending. Otherwise the setters mark changes and the final CheckChanges raises at most
        /// one event for the whole copy. For example, copying a record that differs in Name and
        /// Platform raises one event, not two.
        /// </summary>
        public void CopyDataFrom(PlayerInfo other, bool fromServer = false)
        {
            // The gate is turned off so the setters in the else branch record changes without
            // firing for each field.
            m_needCheckChanges = false;
            if (fromServer)
            {
                this.m_id = other.Id;
                this.m_mpuId = other.MpuId;
                this.m_token = other.m_token;
                this.m_name = other.Name;
                this.m_aofLevel = other.AOFLevel;
                this.m_famePoints = other.FamePoints;
                this.m_platform = other.Platform;
                this.m_currentState = other.CurrentState;
                this.m_currentGameSate = other.CurrentGameSate;
                this.m_version = other.Version;
            }           
            else
            {
                this.Id = other.Id;
                this.MpuId = other.MpuId;
                this.Token = other.Token;
                this.Name = other.Name;
                this.AOFLevel = other.AOFLevel;
                this.FamePoints = other.FamePoints;
                this.Platform = other.Platform;
                this.CurrentState = other.CurrentState;
                this.CurrentGameSate = other.CurrentGameSate;
                this.Version = other.Version;
            }
            m_needCheckChanges = true;
            CheckChanges();
        }

        public StringBuilder ToString(StringBuilder sb)
        {
            sb.AppendLine("Player info:");
            sb.Append("ID = ").AppendLine(this.Id.ToString());
            sb.Append("MPU ID = ").AppendLine(this.MpuId.ToString());
            // A non-empty Token is masked as ***; only a null or empty one is printed as it is.
            sb.Append("Token = ").AppendLine(string.IsNullOrEmpty(this.Token) ? this.Token : "***");
            sb.Append("Name = ").AppendLine(this.Name);
            sb.Append("AOFLevel = ").AppendLine(this.AOFLevel.ToString());
            sb.Append("Fame points = ").AppendLine(this.FamePoints.ToString());
            sb.Append("Platform = ").AppendLine(this.Platform.ToString());
            sb.Append("State = ").AppendLine(this.CurrentState.ToString());
            sb.Append("Current game state = ").AppendLine(this.CurrentGameSate.ToString());

            return sb;
        }

        private void CheckChanges()
        {
            if (m_needCheckChanges && m_changed && EventInfoChanged != null)
            {
                // The flag is cleared before the handler runs, so a property change made inside
                // the handler sets it again and raises a fresh, nested event.
                this.m_changed = false;
                EventInfoChanged(this);
            }
        }
        #endregion
    }
}
