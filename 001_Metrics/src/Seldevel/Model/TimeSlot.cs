using System;

namespace Seldevel.Model
{
    /// <summary>
    /// One sample time of a run: each host's latency by its 1-based position in the host set.
    /// </summary>
    public class TimeSlot
    {
        public bool IsImported { get; set; }

        public DateTime Time { get; set; }

        public TimeSpan TimeInterval { get; set; }

        public bool IsGap { get; set; }

        public HostSet ReplayDataKey { get; set; }

        public ResultMap<ushort, float> Messages { get; private set; } = new ResultMap<ushort, float>();

        public TimeSlot(HostSet hosts)
        {
            ReplayDataKey = hosts;
        }
    }
}
