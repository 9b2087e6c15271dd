using System;
using System.Linq;

namespace Seldevel.Model
{
    /// <summary>
    /// The hosts that answered in one run, in route order; position 1 is the first host.
    /// </summary>
    public class HostSet : IEquatable<HostSet>
    {
        public HostEntry[] Hosts { get; private set; }

        public HostSet(HostEntry[] hosts)
        {
            Hosts = hosts;
        }

        /// <summary>
        /// The 1-based position of the host in the set, or 0 when the set lacks it.
        /// </summary>
        public int PositionOf(int hostID)
        {
            return Array.FindIndex(Hosts, h => h.HostID == hostID) + 1;
        }

        public bool Equals(HostSet other)
        {
            return other != null && Hosts.SequenceEqual(other.Hosts);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HostSet);
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            foreach (var host in Hosts)
            {
                hash.Add(host);
            }
            return hash.ToHashCode();
        }
    }
}
