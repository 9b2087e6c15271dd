namespace Seldevel.Model
{
    /// <summary>
    /// One monitoring session: its hosts and the data they produced. A new session is connected,
    /// with an empty data layer and host list; a session filled from a file has no adapter.
    /// </summary>
    public class Session
    {
        public HostEntry ConfiguredHost { get; set; }

        public bool IsDisconnected { get; set; }

        public DataLayer DataLayer { get; private set; } = new DataLayer();

        public HostList Hosts { get; private set; } = new HostList();

        public object Adapter { get; set; }
    }
}
