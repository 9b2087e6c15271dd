using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Seldevel.Model
{
    /// <summary>
    /// The hosts of a session by their IDs, and which of them is the target.
    /// </summary>
    public class HostList
    {
        private readonly Dictionary<int, HostEntry> hosts = new Dictionary<int, HostEntry>();

        public HostEntry TargetHost { get; private set; }

        public void AddHostWithKnownID(HostEntry host)
        {
            hosts[host.HostID] = host;
        }

        public HostEntry GetHostByHostID(int hostID)
        {
            HostEntry host;
            hosts.TryGetValue(hostID, out host);
            return host;
        }

        /// <summary>
        /// Returns the host with that address, or adds one under an ID above every ID in use.
        /// </summary>
        public HostEntry GetOrAddHost(object adapter, string hostName, IPAddress address, string knownName, Dictionary<string, string> customValues)
        {
            var host = hosts.Values.FirstOrDefault(h => h.HasAddress(address));
            if (host == null)
            {
                int id = hosts.Count == 0 ? 2 : hosts.Keys.Max() + 1;
                host = customValues != null
                    ? new HostEntry(id, hostName, address, customValues)
                    : new HostEntry(id, hostName, address, knownName);
                hosts.Add(id, host);
            }
            return host;
        }

        public void SetTargetHost(HostEntry host)
        {
            TargetHost = host;
        }
    }
}
