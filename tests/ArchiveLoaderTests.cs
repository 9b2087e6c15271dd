/*
 * Builds small format 4.10 archives with ArchiveWriter, loads them through ArchiveLoader.LoadNow
 * into a Session and checks what the session then holds, along with the refusals of bad input,
 * cancellation and backfill. TwoHosts is the shared fixture and Load the one way in; the other
 * test files reuse both, and T0.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using b;
using c;
using Metrics;
using Seldevel.Common;
using Seldevel.Model;
using Xunit;

namespace Tests
{
    public class ArchiveLoaderTests
    {
        public static readonly DateTime T0 = new DateTime(2026, 3, 1, 10, 0, 0);

        /// <summary>
        /// Two hosts over four samples a second apart, in UTC+2: the first with fractions and one
        /// offline sample, the second (the target) with one timeout; a marker at the second sample.
        /// </summary>
        public static ArchiveWriter TwoHosts()
        {
            // TimeOffset -120 shifts every loaded time: each slot is expected two hours after its
            // written time, so T0 + 1 s loads as T0 + 2 h + 1 s.
            var writer = new ArchiveWriter { TimeOffset = -120 };
            // The first sample's fraction of 2500 is expected to lift the gateway's 10 to 10.25,
            // and its -2 to load as the offline sentinel.
            writer.AddHost("10.0.0.1", "gateway.local", 10, 12, -2, 11).Fraction = new short[] { 2500, 0, 0, 0 };
            // The server's -1 at the second sample leaves that slot with no Messages entry under
            // key 2.
            writer.AddHost("10.0.0.2", "My Server", 20, -1, 25, 30);
            writer.AddRun(0, 4, 0, 1);
            writer.Times.AddRange(Enumerable.Range(1, 4).Select(s => T0.AddSeconds(s)));
            writer.Markers.Add(("route change", 1));
            return writer;
        }

        /// <summary>
        /// By default no CRC string is passed and the backfill is -1, under which all four slots
        /// load; a fresh Session and ProgressInfo are made unless the test brings its own.
        /// </summary>
        public static Session Load(ArchiveWriter writer, string crcCheck = null, int backfillPackets = -1, Session session = null, ProgressInfo info = null)
        {
            session = session ?? new Session();
            ArchiveLoader.LoadNow(session, new MemoryStream(writer.ToArray()), info ?? new ProgressInfo(), crcCheck, backfillPackets);
            return session;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoadsHostsTargetSlotsAndNotes(bool compressed)
        {
            var writer = TwoHosts();
            writer.Compressed = compressed;
            var session = Load(writer);

            var gateway = session.Hosts.GetHostByHostID(2);
            var server = session.Hosts.GetHostByHostID(3);
            Assert.Equal(IPAddress.Parse("10.0.0.1"), gateway.IPAddress);
            Assert.Equal("gateway.local", gateway.PreferredName);
            Assert.Equal(("10.0.0.2", "My Server"), (server.HostName, server.PreferredName));
            Assert.Same(server, session.Hosts.TargetHost);

            var slots = session.DataLayer.PacketDatas.ToList();
            Assert.Equal(Enumerable.Range(1, 4).Select(s => T0.AddHours(2).AddSeconds(s)), slots.Select(s => s.Time));
            Assert.Equal(new[] { true, true, false, false }, slots.Select(s => s.IsGap));
            Assert.Equal(new[] { 10.25f, 12f, FloatSentinels.MessageTypeOffline, 11f }, slots.Select(s => s.Messages[1]));
            Assert.False(slots[1].Messages.ContainsKey(2));
            Assert.Equal(30f, slots[3].Messages[2]);

            // The marker at sample index 1 becomes the only note, dated at the second slot's time.
            var note = Assert.Single(session.DataLayer.Notes);
            Assert.Equal(("route change", slots[1].Time), (note.Text, note.Date));
        }

        [Fact]
        public void ChecksTheCrcAgainstTheGivenString()
        {
            var writer = TwoHosts();
            // The stored CRC is that of the UTF-8 bytes of "key", so only that string passes the
            // check.
            writer.Crc = Crc32.Compute(System.Text.Encoding.UTF8.GetBytes("key"));
            Assert.Equal(4, Load(writer, "key").DataLayer.PacketDatas.Count);
            Assert.Throws<CrcValidationFailedException>(() => Load(writer, "other key"));
        }

        [Fact]
        public void RefusesAnInvalidTargetIP()
        {
            var writer = TwoHosts();
            writer.TargetIP = "no address";
            Assert.Contains("invalid host IP address", Assert.Throws<Exception>(() => Load(writer)).Message);
        }

        [Fact]
        public void RefusesATargetOtherThanTheConfiguredHost()
        {
            var session = new Session { ConfiguredHost = new HostEntry(9, "other", IPAddress.Parse("10.9.9.9"), (string)null) };
            Assert.Contains("different host IP address", Assert.Throws<Exception>(() => Load(TwoHosts(), session: session)).Message);
        }

        [Fact]
        public void RefusesANegativePacketCount()
        {
            var writer = TwoHosts();
            writer.Runs[0].Count = -1;
            Assert.Throws<InvalidDataException>(() => Load(writer));
        }

        [Fact]
        public void RefusesAHostIndexOutOfRange()
        {
            var writer = TwoHosts();
            // Only two hosts exist, so index 2 is past the end.
            writer.Runs[0].Hosts = new[] { 0, 2 };
            Assert.Throws<InvalidDataException>(() => Load(writer));
        }

        [Fact]
        public void StopsWhenCancelled()
        {
            var info = new ProgressInfo();
            info.CancelTokenSource.Cancel();
            Assert.Throws<OperationCanceledException>(() => Load(TwoHosts(), info: info));
        }

        [Fact]
        public void BackfillKeepsTheNewestSlots()
        {
            // With a backfill of 2, only the last two of the four slots remain: 3 s and 4 s after
            // T0, plus the two-hour shift.
            var slots = Load(TwoHosts(), backfillPackets: 2).DataLayer.PacketDatas.ToList();
            Assert.Equal(new[] { T0.AddHours(2).AddSeconds(3), T0.AddHours(2).AddSeconds(4) }, slots.Select(s => s.Time));
        }
    }
}
