/*
 * Loads ArchiveWriter archives through PackageLoader.LoadAsync from a temporary file and checks
 * the resulting collector, the progress sheet, the free-mode limit, cancelling from the sheet and
 * the error from a cut-off file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AppKit;
using Loading;
using Seldevel.Controller;
using Xunit;

namespace Tests
{
    public class PackageLoaderTests
    {
        private static readonly DateTime T0 = ArchiveLoaderTests.T0;

        /// <summary>
        /// Keeps the sheet passed to BeginSheet, so the progress indicator can still be inspected
        /// after the sheet is gone.
        /// </summary>
        private class SheetWindow : NSWindow
        {
            public NSWindow Sheet;

            public override void BeginSheet(NSWindow sheet, Action<nint> completionHandler)
            {
                Sheet = sheet;
                base.BeginSheet(sheet, completionHandler);
            }
        }

        public PackageLoaderTests()
        {
            User.Clear();
        }

        private static async Task<ICollector> LoadFile(NSWindow window, byte[] content)
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, content);
                return await PackageLoader.LoadAsync(window, path);
            }
            finally
            {
                // The file is deleted in finally, so a failing load still removes it.
                File.Delete(path);
            }
        }

        [Fact]
        public async Task LoadsTheFileIntoACollectorAndReportsProgress()
        {
            var window = new SheetWindow();
            var collector = await LoadFile(window, ArchiveLoaderTests.TwoHosts().ToArray());

            Assert.Equal(IPAddress.Parse("10.0.0.1"), collector.GetHost(2).IPAddress);
            Assert.Equal("My Server", collector.GetHost(3).PreferredName);
            var start = T0.AddHours(2);
            // One 10 s bucket from the shifted start holds the gateway's four samples, 10.25, 12,
            // an offline one and 11: three latencies and one loss, with minimum 10.25 and maximum
            // 12.
            var bucket = Assert.Single(collector.GetDataPointBuckets(2, start, start.AddSeconds(10), TimeSpan.FromSeconds(10).Ticks, true).Points);
            Assert.Equal((4, 1), (bucket.LatencyCount + bucket.LostPacketCount, bucket.LostPacketCount));
            Assert.Equal((10.25f, 12f), (bucket.LatencyMinimum, bucket.LatencyMaximum));

            var progress = (NSProgressIndicator)window.Sheet.ContentView.Subviews.Single().Subviews.Single();
            Assert.Equal(100, progress.DoubleValue);
            // The finished load is expected to leave the indicator at 100 and no sheet attached.
            Assert.Null(window.AttachedSheet);
        }

        [Fact]
        public async Task FreeModeKeepsTheNewest1000Samples()
        {
            // There is no TimeOffset here, so the times stay at T0 onward instead of shifting two
            // hours.
            var writer = new ArchiveWriter { TargetIP = "10.0.0.1" };
            writer.AddHost("10.0.0.1", "gateway.local", Enumerable.Range(0, 1200).Select(i => (short)i).ToArray());
            writer.AddRun(0, 1200, 0);
            writer.Times.AddRange(Enumerable.Range(0, 1200).Select(s => T0.AddSeconds(s)));

            var collector = await LoadFile(new NSWindow(), writer.ToArray());

            var bucket = Assert.Single(collector.GetDataPointBuckets(2, T0, T0.AddSeconds(1200), TimeSpan.FromSeconds(1200).Ticks, true).Points);
            // The licence stub always reports free mode; of 1200 samples valued 0 to 1199 only the
            // newest 1000 stay, so the first one is 200.
            Assert.Equal((1000, 200f), (bucket.LatencyCount, bucket.FirstLatency));
        }

        [Fact]
        public async Task AnsweringTheSheetCancelsTheLoad()
        {
            // A queued answer ends the progress sheet, which is expected to cancel the load.
            User.Answer(0);
            await Assert.ThrowsAsync<OperationCanceledException>(() => LoadFile(new NSWindow(), ArchiveLoaderTests.TwoHosts().ToArray()));
        }

        [Fact]
        public async Task ACorruptFilesErrorReachesTheCaller()
        {
            byte[] content = ArchiveLoaderTests.TwoHosts().ToArray();
            // Half the bytes cut the stream short, and the reader's EndOfStreamException is
            // expected to reach the caller as is.
            await Assert.ThrowsAsync<EndOfStreamException>(() => LoadFile(new NSWindow(), content.Take(content.Length / 2).ToArray()));
        }
    }
}
