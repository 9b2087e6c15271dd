using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Xunit;

// The user queue of the macOS stand-in and the program's collector service are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Writes a format 4.10 archive as ArchiveLoader reads it: the header (format, compressed,
    /// target IP and name); then, through zlib when compressed, the metadata JSON, the CRC, the host
    /// and run counts, the runs, the sample count, a leading time of 0 and one time per sample, the
    /// hosts with their buffers, the markers and, when any host has one, the fraction buffers.
    /// </summary>
    public class ArchiveWriter
    {
        public class Host
        {
            public string Address;
            public string Name;
            public short[] Buffer;
            public short[] Fraction;
        }

        public class Run
        {
            public int Count;
            public int Start;
            public int End;
            public int[] Hosts;
        }

        public bool Compressed;
        public string TargetIP = "10.0.0.2";
        public string TargetName = "target";
        public int TimeOffset;
        public uint Crc;
        public List<Host> Hosts = new List<Host>();
        public List<Run> Runs = new List<Run>();
        public List<DateTime> Times = new List<DateTime>();
        public List<(string Text, int SampleIndex)> Markers = new List<(string Text, int SampleIndex)>();

        public Host AddHost(string address, string name, params short[] buffer)
        {
            var host = new Host { Address = address, Name = name, Buffer = buffer };
            Hosts.Add(host);
            return host;
        }

        public Run AddRun(int start, int end, params int[] hosts)
        {
            var run = new Run { Count = hosts.Length, Start = start, End = end, Hosts = hosts };
            Runs.Add(run);
            return run;
        }

        public byte[] ToArray()
        {
            var file = new MemoryStream();
            var header = new BinaryWriter(file);
            header.Write("4.10");
            header.Write(Compressed);
            header.Write(TargetIP);
            header.Write(TargetName);
            Stream body = Compressed ? new ZLibStream(file, CompressionLevel.Optimal, true) : file;
            bool fractions = Hosts.Any(h => h.Fraction != null);
            using (var writer = new BinaryWriter(body, Encoding.UTF8))
            {
                writer.Write(JsonConvert.SerializeObject(new { TargetIP, TargetName, TimeOffset, LatencyFractions = fractions }));
                writer.Write(Crc);
                writer.Write(Hosts.Count);
                writer.Write(Runs.Count);
                foreach (var run in Runs)
                {
                    writer.Write(run.Count);
                    writer.Write(run.Start);
                    writer.Write(run.End);
                    run.Hosts.ToList().ForEach(writer.Write);
                }
                writer.Write(Times.Count);
                writer.Write(0d);
                Times.ForEach(time => writer.Write((time - DateTime.UnixEpoch).TotalSeconds));
                foreach (var host in Hosts)
                {
                    writer.Write(host.Address);
                    writer.Write(host.Name);
                    writer.Write(string.Empty);
                    writer.Write(host.Buffer.Length);
                    writer.Write(0);
                    host.Buffer.ToList().ForEach(writer.Write);
                }
                writer.Write(Markers.Count);
                foreach (var marker in Markers)
                {
                    writer.Write(marker.Text);
                    writer.Write(marker.SampleIndex);
                    writer.Write(0);
                }
                if (fractions)
                {
                    Hosts.ForEach(h => (h.Fraction ?? new short[h.Buffer.Length]).ToList().ForEach(writer.Write));
                }
            }
            return file.ToArray();
        }
    }
}
