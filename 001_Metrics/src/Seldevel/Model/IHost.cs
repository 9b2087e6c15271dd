/*
 * Read-only view of a host that collectors hand out, plus the host ID of a name-change event.
 */
using System.Net;

namespace Seldevel.Model
{
    public interface IHost
    {
        int HostID { get; }

        string HostName { get; }

        string PreferredName { get; }

        IPAddress IPAddress { get; }
    }

    public interface IHostNameResolutionArgs
    {
        int HostID { get; }
    }
}
