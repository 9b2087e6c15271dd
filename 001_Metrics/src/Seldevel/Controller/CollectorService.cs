using System.Collections.Concurrent;
using System.IO;
using c;
using Metrics;
using Seldevel.Model;

namespace Seldevel.Controller
{
    /// <summary>
    /// The program's one collector service: it loads archives into collectors and keeps each
    /// collector, and each load's progress, by its ID.
    /// </summary>
    public class CollectorService
    {
        private readonly ConcurrentDictionary<string, ProgressInfo> progressInfos = new ConcurrentDictionary<string, ProgressInfo>();
        private readonly ConcurrentDictionary<string, ICollector> collectors = new ConcurrentDictionary<string, ICollector>();

        public IProgressInfo CreateProgressInfo()
        {
            var info = new ProgressInfo();
            progressInfos[info.LoaderID] = info;
            return info;
        }

        /// <summary>
        /// Loads an archive into a new session and returns the ID of its collector. trimAt keeps
        /// at most that many slots, -1 all; crcCheck, when not empty, is the string whose CRC the
        /// file must carry. The two flags are not needed to load a file.
        /// </summary>
        public string LoadPP2(byte[] content, string loaderID, int trimAt, bool firstFlag, HostEntry configuredHost, string crcCheck, bool lastFlag)
        {
            var session = new Session { ConfiguredHost = configuredHost };
            ProgressInfo info;
            progressInfos.TryRemove(loaderID, out info);
            ArchiveLoader.LoadNow(session, new MemoryStream(content), info, crcCheck, trimAt);
            var collector = new SessionCollector(session);
            collectors[collector.CollectorID] = collector;
            return collector.CollectorID;
        }

        public ICollector GetCollectorByID(string collectorID)
        {
            ICollector collector;
            collectors.TryGetValue(collectorID, out collector);
            return collector;
        }
    }
}
