using System;
using System.Linq;
using a;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Settings;
using Xunit;

namespace Tests
{
    public class HostLatencyTrackerTests
    {
        private static readonly DateTime T0 = ArchiveLoaderTests.T0;
        private readonly HostLatencyTracker tracker = new HostLatencyTracker();

        /// <summary>
        /// One host with samples from 50 s before T0 to 120 s after it (-1 timed out, -2 offline), a
        /// marker at 60 s and one at the first sample; the tracker shows T0 to T0 + 120 s in 4
        /// divisions of 30 s. Its 6 columns each hold the 30 s from their start at T0 + 30 s * index.
        /// </summary>
        public HostLatencyTrackerTests()
        {
            int[] seconds = { -50, 0, 10, 20, 30, 40, 50, 60, 70, 80, 100, 120 };
            var writer = new ArchiveWriter { TargetIP = "10.0.0.1" };
            writer.AddHost("10.0.0.1", "gateway.local", 5, 40, -2, 50, -2, -2, -1, 12, 14, 16, 13, 20);
            writer.AddRun(0, seconds.Length, 0);
            writer.Times.AddRange(seconds.Select(s => T0.AddSeconds(s)));
            writer.Markers.Add(("inside", 7));
            writer.Markers.Add(("outside", 0));
            var collector = new SessionCollector(ArchiveLoaderTests.Load(writer));
            var record = new TrackerRecord(T0, T0.AddSeconds(120), TimeSpan.FromSeconds(120), T0.AddSeconds(-50), T0.AddSeconds(120), TrackerRecord.aol.lP);
            tracker.Initialize(collector, collector.GetHost(2), new ViewOptions(), record, LicenseStatusMode.Free);
            tracker.EnabledTest(() => true);
            tracker.VisibilityTest(() => true);
            tracker.Divisions(4);
            tracker.RefreshSeries(false);
        }

        [Fact]
        public void BuildsColumnsFromTheCollectorsBuckets()
        {
            var columns = tracker.BuildColumns();
            // The sample before T0 is not loaded; the last column has none.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, -1 }, columns.Select(c => c.A()));
            Assert.Equal(new[] { 2, 0, 3, 1, 1, 0 }, columns.Select(c => c.c()));
            Assert.Equal(new[] { 1, 3, 0, 0, 0, 0 }, columns.Select(c => c.H()));
            Assert.Equal(new[] { 40f, float.NaN, 12f, 13f, 20f, float.NaN }, columns.Select(c => c.B()));
            Assert.Equal(new[] { 50f, float.NaN, 16f, 13f, 20f, float.NaN }, columns.Select(c => c.b()));
            // Each column keeps its own latency; the fifth column's 20 is not its lower neighbour's 13.
            Assert.Equal(new[] { 45f, FloatSentinels.MessageTypeOffline, 14f, 13f, 20f, FloatSentinels.jm }, columns.Select(c => c.a()));
            Assert.Equal(60f, tracker.Resolution());
            Assert.Equal("gateway.local", tracker.DisplayName());
            // A window begun before the data leaves the stored buckets as loaded for the next build.
            tracker.EndTime(T0.AddSeconds(105));
            tracker.RefreshSeries(true);
            tracker.BuildColumns();
            Assert.Equal(45f, tracker.BuildColumns()[1].a());
        }

        [Fact]
        public void BuildsTheAxisForTheResolution()
        {
            tracker.BuildColumns();
            var axis = tracker.BuildAxis(new DisplaySettings(), 300);
            Assert.Equal(7.5f, axis.Scale());
            Assert.Equal(new[] { 262.5f, 225f, 187.5f, 150f, 112.5f, 75f, 37.5f }, axis.Values());
        }

        [Fact]
        public void DescribesColumnsWithSamples()
        {
            string nl = Environment.NewLine;
            Func<int, string> head = index => "BH" + tracker.TimeAtIndex(index).ToLocalTime() + "p";
            Assert.Equal(head(3) + nl + "Bh13BI", tracker.DescribeColumn(tracker.TimeAtIndex(3), 3));
            // The lower neighbour's 13 does not change the 20 that the fifth column reports.
            Assert.Equal(head(4) + nl + "Bh20BI", tracker.DescribeColumn(tracker.TimeAtIndex(4), 4));
            Assert.Equal(head(2) + nl + "Bi3" + nl + "BJ14BIacBj16BIacBK2BI", tracker.DescribeColumn(tracker.TimeAtIndex(2), 2));
            Assert.Equal(head(1) + nl + "Bk" + nl + "BL100Bl", tracker.DescribeColumn(tracker.TimeAtIndex(1), 1));
            Assert.Null(tracker.DescribeColumn(T0, -1));
            Assert.Null(tracker.DescribeColumn(T0, 5));
        }

        [Fact]
        public void FindsTheFilesMarkersAsComments()
        {
            Assert.Equal(T0.AddSeconds(60), tracker.FindCommentNear(T0.AddSeconds(65), TimeSpan.FromSeconds(10)).Date);
            Assert.Null(tracker.FindCommentNear(T0.AddSeconds(90), TimeSpan.FromSeconds(10)));
            Assert.Equal(T0.AddSeconds(60), Assert.Single(tracker.GetComments2()).Date);
        }

        [Fact]
        public void ClampsTimesToTheLoadableRange()
        {
            // The window may begin a fifth of its duration (24 s) before the origin at -50 s.
            Assert.Equal(T0.AddSeconds(46), tracker.ClampTime(T0.AddHours(-1)));
            Assert.Equal(T0.AddSeconds(120), tracker.ClampTime(T0.AddHours(1)));
        }
    }
}
