/*
 * Declares what callers ask of a collector: its status, its hosts and their name-change events,
 * its comments, and one host's latency buckets over a time range.
 */
using System;
using System.Collections.Generic;
using Seldevel.Model;

namespace Seldevel.Controller
{
    public enum CollectorStatus
    {
        Running,
        Closed,
        /// <summary>
        /// Holds a loaded file: neither collecting nor closed.
        /// </summary>
        Loaded
    }

    public interface ICommentChangeArgs
    {
    }

    public interface IHostEvents
    {
        event Action<IHostNameResolutionArgs> HostNameChanged;
    }

    public interface ICollector
    {
        string CollectorID { get; }

        CollectorStatus GetStatus();

        IHostEvents GetHostEvents(int hostID);

        event Action<ICommentChangeArgs> CommentsChanged;

        IHost GetHost(int hostID);

        /// <summary>
        /// stepTicks is each bucket's width; units count back from to, as IDataPointBucket
        /// describes.
        /// </summary>
        IDataPointBuckets GetDataPointBuckets(int hostID, DateTime from, DateTime to, long stepTicks, bool visible);

        IList<IComment> GetComments();
    }
}
