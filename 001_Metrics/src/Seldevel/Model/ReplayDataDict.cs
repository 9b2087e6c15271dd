using System;
using System.Collections.Generic;

namespace Seldevel.Model
{
    /// <summary>
    /// Holds one instance of each distinct host set, so equal sets share a key.
    /// </summary>
    public class ReplayDataDict
    {
        private readonly Dictionary<HostSet, HostSet> sets = new Dictionary<HostSet, HostSet>();

        public void Add(HostSet hosts)
        {
            sets.TryAdd(hosts, hosts);
        }

        /// <summary>
        /// Returns the stored set equal to the given one; keyHasBeenChanged tells that it is another
        /// instance. A set not stored yet is added and returned as it is.
        /// </summary>
        public HostSet Get(HostSet hosts, out bool keyHasBeenChanged)
        {
            HostSet stored;
            if (!sets.TryGetValue(hosts, out stored))
            {
                sets.Add(hosts, hosts);
                stored = hosts;
            }
            keyHasBeenChanged = !ReferenceEquals(stored, hosts);
            return stored;
        }
    }
}
