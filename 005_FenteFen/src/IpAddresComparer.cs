/*
 * Equality comparer for IpAddres that matches addresses by their dotted string. Its hash comes
 * from that same string, so the two stay consistent.
 */
using System.Collections.Generic;

namespace FenteFen
{
    public class IpAddresComparer : EqualityComparer<IpAddres>
    {
        public override bool Equals(IpAddres ip1, IpAddres ip2)
        {
            if (ip1.Equals(ip2.ToString()))
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode(IpAddres ip)
        {
            return ip.GetHashCode();
        }
    }
}
