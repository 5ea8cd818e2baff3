/*
 * Holds an IPv4 address both as four bytes and as its dotted string, and keeps the two in step
 * through Format. A default struct has null fields, so the readers call Init lazily and such a
 * value acts as 0.0.0.0. Equality and hashing use only the dotted string. Binary serialization
 * reads and writes exactly four raw bytes in order.
 */
using System;
using System.IO;
using System.Text;
using SM_Core;

namespace FenteFen
{
    public struct IpAddres : IBinaryData
    {
        public static readonly IpAddres Zero = Parse("0.0.0.0");
        public static readonly IpAddres Localhost = Parse("127.0.0.1");

        private string m_sip;
        private byte[] m_bip;

        public static bool TryParse(string ipAddres, out IpAddres result)
        {
            result = new IpAddres();
            result.Init();

            if (ipAddres == null)
            {
                return false;
            }

            string[] split = ipAddres.Split('.');

            if (split.Length != 4)
            {
                return false;
            }

            for (int i = 0; i < 4; i++)
            {
                if (!byte.TryParse(split[i], out result.m_bip[i]))
                {
                    return false;
                }
            }

            // The string form is rebuilt only after all four bytes have parsed.
            result.Format();

            return true;
        }
        /// <summary>
        /// Unlike TryParse, this throws on bad input, from Split on null or from byte.Parse and
        /// array indexing.
        /// </summary>
        public static IpAddres Parse(string ipAddres)
        {
            var result = new IpAddres();
            result.Init();

            var split = ipAddres.Split('.');

            for (int i = 0; i < 4; i++)
            {
                result.m_bip[i] = byte.Parse(split[i]);
            }

            result.Format();

            return result;
        }

        public static explicit operator string(IpAddres ipAddres)
        {
            return ipAddres.ToString();
        }
        public static explicit operator IpAddres(string ipAddres)
        {
            return Parse(ipAddres);
        }
        private void Init()
        {
            m_sip = "0.0.0.0";
            m_bip = new byte[4];
        }

        public override string ToString()
        {
            if (m_bip == null)
            {
                Init();
            }

            return m_sip;
        }
        public override bool Equals(object obj)
        {
            if (m_sip == null)
            {
                Init();
            }

            return m_sip.Equals(obj is IpAddres ? obj.ToString() : obj);
        }
        public override int GetHashCode()
        {
            if (m_sip == null)
            {
                Init();
            }

            return m_sip.GetHashCode();
        }

        void Format()
        {
            m_sip = string.Format("{0}.{1}.{2}.{3}", m_bip[0], m_bip[1], m_bip[2], m_bip[3]);
        }

        /// <summary>
        /// Returns the internal array itself, not a copy.
        /// </summary>
        internal byte[] GetBytes()
        {
            if (m_bip == null) Init();
            return m_bip;
        }

        /// <summary>
        /// A null argument resets the address to 0.0.0.0. Any length other than 4 throws. The given
        /// array is stored by reference, and the text is formatted again from it.
        /// </summary>
        internal void SetBytes(byte[] bytes)
        {
            if (bytes == null)
            {
                Init();
                return;
            }

            if (m_bip == null)
            {
                Init();
            }

            if (bytes.Length != 4)
            {
                throw new ArgumentException("Length for ip addres must be quil to 4.");
            }

            m_bip = bytes;
            Format();
        }

        /// <summary>
        /// Consumes exactly four bytes from the reader.
        /// </summary>
        public void ReadFrom(BinaryReader reader)
        {
            var bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                bytes[i] = reader.ReadByte();
            }
            SetBytes(bytes);
        }

        public void WriteTo(BinaryWriter writer)
        {
            for (int i = 0; i < 4; i++)
            {
                writer.Write(GetBytes()[i]);
            }
        }

        public StringBuilder ToString(StringBuilder sb)
        {
            sb.Append("ip = ").AppendLine(m_sip);
            return sb;
        }
    }
}
