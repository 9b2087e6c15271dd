using System.Collections.Generic;
using System.Net;

namespace Seldevel.Model
{
    public class HostEntry : IHost
    {
        public int HostID { get; private set; }

        public string HostName { get; private set; }

        public IPAddress IPAddress { get; private set; }

        /// <summary>
        /// A friendly name from the file; null when the file named the host by its address.
        /// </summary>
        public string KnownName { get; private set; }

        public Dictionary<string, string> CustomValues { get; private set; }

        /// <summary>
        /// The known name when there is one, otherwise the host name.
        /// </summary>
        public string PreferredName => string.IsNullOrEmpty(KnownName) ? HostName : KnownName;

        public HostEntry(int id, string hostName, IPAddress address, Dictionary<string, string> customValues)
        {
            HostID = id;
            HostName = hostName;
            IPAddress = address;
            CustomValues = customValues;
        }

        public HostEntry(int id, string hostName, IPAddress address, string knownName)
        {
            HostID = id;
            HostName = hostName;
            IPAddress = address;
            KnownName = knownName;
        }

        public bool HasAddress(IPAddress address)
        {
            return Equals(IPAddress, address);
        }
    }
}
