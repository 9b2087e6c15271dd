/*
 * Answers collector queries for a session loaded from an archive: its status is always Loaded, and
 * the collector itself is the host-event source for every host. GetDataPointBuckets walks the
 * session's time-ordered slots from from up to to, groups adjacent slots that fall in the same
 * backward-counted step, and has BuildBucket reduce each group to one bucket for the asked host.
 * BuildBucket tallies samples sent and lost and their mean latency for each route position. For
 * the asked host it records the latency statistics, the lost count and whether the host was
 * missing from a slot's route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldevel.Model;

namespace Seldevel.Controller
{
    /// <summary>
    /// The collector of a loaded session: it serves the session's hosts, notes and slots and
    /// collects nothing more, so its host names and notes do not change.
    /// </summary>
    public class SessionCollector : ICollector, IHostEvents
    {
        /// <summary>
        /// A fresh GUID per instance; CollectorService stores the collector under it.
        /// </summary>
        public string CollectorID { get; } = Guid.NewGuid().ToString();

        public Session Session { get; private set; }

        public event Action<ICommentChangeArgs> CommentsChanged;

        public event Action<IHostNameResolutionArgs> HostNameChanged;

        public SessionCollector(Session session)
        {
            Session = session;
        }

        public CollectorStatus GetStatus()
        {
            return CollectorStatus.Loaded;
        }

        public IHostEvents GetHostEvents(int hostID)
        {
            // The same event source serves every host, so hostID is not used.
            return this;
        }

        public IHost GetHost(int hostID)
        {
            // Returns null when the session has no host with that ID, as HostList.GetHostByHostID
            // does.
            return Session.Hosts.GetHostByHostID(hostID);
        }

        public IList<IComment> GetComments()
        {
            // Builds a new list on each call, so callers cannot change the session's notes through
            // it.
            return Session.DataLayer.Notes.ToList<IComment>();
        }

        /// <summary>
        /// Buckets are counted backwards from the end: bucket u holds the slots in
        /// [to - (u + 1) * step, to - u * step). Only buckets holding slots are returned.
        /// </summary>
        public IDataPointBuckets GetDataPointBuckets(int hostID, DateTime from, DateTime to, long stepTicks, bool visible)
        {
            var result = new DataPointBuckets();
            var slots = Session.DataLayer.PacketDatas;
            // end is the first slot at or after to, so a slot at exactly to falls outside the
            // range.
            int end = slots.FindIndex(to, false);
            var group = new List<TimeSlot>();
            // Starts at the first slot at or after from; slots are in time order, so slots of
            // equal unit sit next to each other.
            for (int i = slots.FindIndex(from, false); i < end; i++)
            {
                int unit = UnitOf(slots[i], to, stepTicks);
                group.Add(slots[i]);
                // Closes the group at the last slot or when the next slot is in another unit. With
                // to at 10:00 and a 1-minute step, slots at 9:58:30 and 9:58:45 both give unit 1,
                // and a slot at 9:59:10 gives unit 0.
                if (i + 1 == end || UnitOf(slots[i + 1], to, stepTicks) != unit)
                {
                    // IsStartTrace is set when the group begins at the session's very first slot.
                    result.Points.Add(BuildBucket(hostID, group, unit, stepTicks, group[0] == slots[0]));
                    group.Clear();
                }
            }
            return result;
        }

        private static int UnitOf(TimeSlot slot, DateTime to, long stepTicks)
        {
            // Subtracting one tick keeps a slot exactly one step before to in unit 0: (60 s - 1
            // tick) / 60 s = 0, while a slot 61 s before gives 1.
            return (int)((to.Ticks - slot.Time.Ticks - 1) / stepTicks);
        }

        /// <summary>
        /// A sample with no stored value, or with the offline sentinel, is lost. Jitter is the mean
        /// absolute change between consecutive latencies.
        /// </summary>
        private static DataPointBucket BuildBucket(int hostID, List<TimeSlot> group, int unit, long stepTicks, bool isStartTrace)
        {
            var bucket = new DataPointBucket { UnitNumber = unit, Period = stepTicks, IsStartTrace = isStartTrace };
            var latencies = new List<float>();
            // The route's positions count from 1 in each slot's host set; the mask holds 64 of them.
            int routeLength = Math.Min(64, group.Max(s => s.ReplayDataKey.Hosts.Length));
            // sums collects received latencies per position so they can be averaged after the
            // loop.
            var sums = new float[routeLength];
            bucket.RouteLength = (byte)routeLength;
            bucket.RouteHostLatencies = new float[routeLength];
            bucket.RouteHostSentCount = new int[routeLength];
            bucket.RouteHostLostCount = new int[routeLength];
            for (int s = 0; s < group.Count; s++)
            {
                var slot = group[s];
                // Positions beyond this slot's own route length are counted neither as sent nor as
                // lost.
                for (int p = 0; p < Math.Min(routeLength, slot.ReplayDataKey.Hosts.Length); p++)
                {
                    float value;
                    bucket.RouteHostSentCount[p]++;
                    // Position p + 1 keys Messages; a missing entry or the offline sentinel counts
                    // as lost, and a received value sets bit p of the route mask.
                    if (slot.Messages.TryGetValue((ushort)(p + 1), out value) && value != FloatSentinels.MessageTypeOffline)
                    {
                        sums[p] += value;
                        bucket.RouteBitMask |= 1UL << p;
                    }
                    else
                    {
                        bucket.RouteHostLostCount[p]++;
                    }
                }
                // 0 means the asked host is not in this slot's route.
                int position = slot.ReplayDataKey.PositionOf(hostID);
                float latency;
                if (position == 0)
                {
                    // The no-data sentinel stands in for the latency, and the sample is not
                    // counted as lost.
                    latency = FloatSentinels.jm;
                    bucket.HasNotParticipating = true;
                    bucket.FirstIsNotParticipating |= s == 0;
                }
                else if (!slot.Messages.TryGetValue((ushort)position, out latency))
                {
                    // A route member with no stored value is a lost sample, reported as timed out.
                    latency = FloatSentinels.MessageTypeTimedOut;
                    bucket.LostPacketCount++;
                }
                else if (latency == FloatSentinels.MessageTypeOffline)
                {
                    bucket.LostPacketCount++;
                }
                else
                {
                    latencies.Add(latency);
                }
                if (s == 0)
                {
                    // Keeps the first slot's value for the bucket, even when it is a sentinel.
                    bucket.FirstLatency = latency;
                }
            }
            for (int p = 0; p < routeLength; p++)
            {
                int received = bucket.RouteHostSentCount[p] - bucket.RouteHostLostCount[p];
                // A position that never answered gets the offline sentinel instead of a mean.
                bucket.RouteHostLatencies[p] = received > 0 ? sums[p] / received : FloatSentinels.MessageTypeOffline;
            }
            bucket.LatencyCount = latencies.Count;
            // With no latencies the average is the offline sentinel, while the minimum and maximum
            // below are NaN.
            bucket.AverageLatency = latencies.Count > 0 ? latencies.Average() : FloatSentinels.MessageTypeOffline;
            bucket.LatencyMinimum = latencies.Count > 0 ? latencies.Min() : float.NaN;
            bucket.LatencyMaximum = latencies.Count > 0 ? latencies.Max() : float.NaN;
            // Latencies 10, 14, 11 give changes of 4 and 3, so a jitter of 3.5; fewer than two
            // latencies give 0.
            bucket.Jitter = latencies.Count > 1 ? latencies.Zip(latencies.Skip(1), (a, b) => Math.Abs(b - a)).Average() : 0f;
            return bucket;
        }
    }
}
