/*
 * Defines the per-host bucket a collector returns for each step of a query, together with a
 * settable class behind the read-only interface and a list that carries the buckets.
 * SessionCollector.GetDataPointBuckets creates the list, and BuildBucket fills each bucket.
 */
using System.Collections.Generic;

namespace Seldevel.Model
{
    public interface IDataPointBuckets
    {
        IList<IDataPointBucket> Points { get; }
    }

    /// <summary>
    /// One host's samples over one step of time, counted backwards from the end of a query:
    /// UnitNumber u covers [end - (u + 1) * Period, end - u * Period).
    /// </summary>
    public interface IDataPointBucket
    {
        int UnitNumber { get; }
        long Period { get; }
        int LatencyCount { get; }
        int LostPacketCount { get; }
        /// <summary>
        /// The only settable member of the interface; a bucket without latencies holds the offline
        /// sentinel.
        /// </summary>
        float AverageLatency { get; set; }
        /// <summary>
        /// NaN when the bucket holds no latency, as is LatencyMaximum.
        /// </summary>
        float LatencyMinimum { get; }
        float LatencyMaximum { get; }
        float Jitter { get; }
        float FirstLatency { get; }
        bool IsStartTrace { get; }
        /// <summary>
        /// Set when the host was absent from the route of the bucket's first slot.
        /// </summary>
        bool FirstIsNotParticipating { get; }
        bool HasNotParticipating { get; }
        byte RouteLength { get; }
        /// <summary>
        /// Indexed by route position minus one; a position that never answered holds the offline
        /// sentinel.
        /// </summary>
        float[] RouteHostLatencies { get; }
        int[] RouteHostSentCount { get; }
        int[] RouteHostLostCount { get; }
        /// <summary>
        /// Bit p is set when route position p + 1 answered at least once; only 64 positions fit.
        /// </summary>
        ulong RouteBitMask { get; }
    }

    public class DataPointBucket : IDataPointBucket
    {
        public int UnitNumber { get; set; }
        public long Period { get; set; }
        public int LatencyCount { get; set; }
        public int LostPacketCount { get; set; }
        public float AverageLatency { get; set; }
        public float LatencyMinimum { get; set; }
        public float LatencyMaximum { get; set; }
        public float Jitter { get; set; }
        public float FirstLatency { get; set; }
        public bool IsStartTrace { get; set; }
        public bool FirstIsNotParticipating { get; set; }
        public bool HasNotParticipating { get; set; }
        public byte RouteLength { get; set; }
        public float[] RouteHostLatencies { get; set; }
        public int[] RouteHostSentCount { get; set; }
        public int[] RouteHostLostCount { get; set; }
        public ulong RouteBitMask { get; set; }
    }

    public class DataPointBuckets : IDataPointBuckets
    {
        public IList<IDataPointBucket> Points { get; private set; } = new List<IDataPointBucket>();
    }
}
