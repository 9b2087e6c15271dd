/*
 * Reads a binary capture archive and replays its contents into a session. ProcessFile parses the
 * versioned format into the loader's properties: header, optional deflate stream, metadata,
 * checksum, runs of host indices, sample timestamps, per-host latency buffers, markers and
 * optional fraction buffers, with FileFormat deciding which fields exist. Load then validates the
 * session and target IP, registers each host under ID index + 2, builds one TimeSlot per sample
 * offset per run, stores the slots in the session's data layer under a shared HostSet key, and
 * adds markers as notes. A loader holds one file's state, so LoadNow creates a fresh one per call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.IO.Compression;

using Newtonsoft.Json;
using Seldevel.Common;
using Seldevel.ImportExport;
using Seldevel.Model;
using A;
using b;
using c;
using e;

namespace Metrics
{
    public class ArchiveLoader
    {
        /// <summary>
        /// Replaced by a decompressing reader for compressed files and disposed at the end of
        /// ProcessFile; every read helper uses whichever reader is current.
        /// </summary>
        private BinaryReader m_reader = null;

        public ImportHeader Header { get; private set; }
        public PPMetadata Metadata { get; set; }
        public uint Checksum { get; set; }
        public int Flags { get; set; }
        public int RunCount { get; set; }
        public List<RunRecord> Runs { get; set; }
        public int SampleCount { get; set; }
        public List<DateTime> Times { get; set; }
        public List<HostRecord> Hosts { get; set; }
        public int MarkerCount { get; set; }
        public List<MarkerRecord> Markers { get; set; }

        private int ReadInteger()
        {
            int intValue = 0;
            // Formats below 2.32 store this integer as a single byte, limiting it to 0 through
            // 255; later formats use a four-byte Int32.
            if (Header.FileFormat < 2.32m)
            {
                intValue = Convert.ToInt32(m_reader.ReadByte());
            }
            else
            {
                intValue = m_reader.ReadInt32();
            }
            return intValue;
        }

        /// <summary>
        /// Reads run.Count four-byte host indices that follow the run header; their range against
        /// Hosts is checked later in Load, not here.
        /// </summary>
        private void ReadPackets(RunRecord run)
        {
            if (run.Count < 0)
            {
                throw new InvalidDataException("The file contains an invalid packet count.");
            }
            var packets = new List<int>();
            for (int x = 0; x < run.Count; x++)
            {
                packets.Add(m_reader.ReadInt32());
            }
            run.Packets = packets.ToArray();
        }

        /// <summary>
        /// Reads length two-byte values; a negative length from a corrupt file is rejected before
        /// any read, and zero gives an empty list.
        /// </summary>
        private List<short> ReadShortBuffer(int length)
        {
            if (length < 0)
            {
                throw new InvalidDataException("The file contains an invalid buffer length.");
            }
            var values = new List<short>();
            for (int x = 0; x < length; x++)
            {
                values.Add(m_reader.ReadInt16());
            }
            return values;
        }

        /// <summary>
        /// Each run record is its host count, starting and ending sample offsets, then the host
        /// indices; RunCount records are read back to back.
        /// </summary>
        private void ProcessRuns()
        {
            Runs = new List<RunRecord>();
            for (int x = 0; x < RunCount; x++)
            {
                var run = new RunRecord();
                run.Count = ReadInteger();
                run.StartingPacketOffset = m_reader.ReadInt32();
                run.EndingPacketOffset = m_reader.ReadInt32();
                ReadPackets(run);
                Runs.Add(run);
            }
        }

        /// <summary>
        /// Reads one host record per unit of Flags in file order, so Index is the record's
        /// position, which run packet indices refer to and which later becomes host ID Index + 2.
        /// </summary>
        private void ProcessHosts()
        {
            Hosts = new List<HostRecord>();
            for (int x = 0; x < Flags; x++)
            {
                var host = new HostRecord();
                host.Index = x;
                host.Address = BinaryHelpers.ReadVariableString(m_reader);
                host.Name = BinaryHelpers.ReadVariableString(m_reader);
                // Custom properties exist only from format 4.00 and must be read here to keep the
                // following fields aligned.
                if (Header.FileFormat >= 4.00m)
                {
                    host.CustomProperties = BinaryHelpers.ReadVariableString(m_reader);
                }
                host.BufferLength = m_reader.ReadInt32();
                host.StartOffset = m_reader.ReadInt32();
                host.Buffer = ReadShortBuffer(host.BufferLength);
                Hosts.Add(host);
            }
        }

        /// <summary>
        /// Marker records follow all host records: a count, then text, sample index and kind for
        /// each.
        /// </summary>
        private void ProcessMarkers()
        {
            MarkerCount = m_reader.ReadInt32();
            Markers = new List<MarkerRecord>();
            for (int x = 0; x < MarkerCount; x++)
            {
                var marker = new MarkerRecord();
                marker.Text = BinaryHelpers.ReadVariableString(m_reader);
                marker.SampleIndex = m_reader.ReadInt32();
                marker.Kind = m_reader.ReadInt32();
                Markers.Add(marker);
            }
        }

        /// <summary>
        /// Fraction buffers form a second block after the markers, one per host in the same order
        /// and with the same length as its latency buffer.
        /// </summary>
        private void ProcessBuffers()
        {
            foreach (var host in Hosts)
            {
                // Read the short values. 1 short = 2 bytes
                host.Fraction = ReadShortBuffer(host.BufferLength);
            }
        }

        /// <summary>
        /// The order of reads must match the file layout exactly; each step consumes bytes the next
        /// depends on, so a FileFormat branch that skips or adds a read shifts every later field.
        /// </summary>
        private void ProcessFile(Stream inFile, string crcCheck)
        {
            m_reader = new BinaryReader(inFile, System.Text.Encoding.UTF8);

            string tempIP, tempName;
            Header = ImportHeader.ReadHeader(m_reader, out tempIP, out tempName);

            //throw first two bytes for compressed files away.
            if (Header.Compressed)
            {
                // These bytes come from the uncompressed stream before the swap below, since
                // DeflateStream then reads raw deflate data from the current position.
                m_reader.ReadBytes(2);
            }
            //create a file decompressor for very large files
            if (Header.Compressed)
            {
                // Everything from here on, metadata included, comes from the decompressed stream;
                // the header above is read before the swap.
                m_reader = new BinaryReader(new DeflateStream(m_reader.BaseStream, CompressionMode.Decompress), System.Text.Encoding.UTF8);
            }

            if (Header.FileFormat >= 4.10m)
            {
                //get the metadata
                Metadata = PPMetadata.ReadMetaData(m_reader);
            }
            else
            {
                //create metadata from header information
                Metadata = new PPMetadata();
                // Formats before 4.10 carry the target IP and name in the header, returned through
                // ReadHeader's out parameters.
                Metadata.TargetIP = tempIP;
                Metadata.TargetName = tempName;
            }

            //retrieve the original time zone information for correct log timestamps
            if (Header.FileFormat >= 4.01m)
            {
                // Formats from 4.10 already carry TimeOffset in the metadata, so only 4.01 up to
                // below 4.10 read a separate Int16 here.
                if (Header.FileFormat < 4.10m)
                {
                    //earlier versions of this file wrote out int16
                    Metadata.TimeOffset = m_reader.ReadInt16();
                }
            }
            else
            {
                if (Header.FileFormat < 4.01m)
                {
                    // With no stored offset, the local zone's base offset is used, negated: for
                    // UTC+2, 120 minutes becomes -120.
                    Metadata.TimeOffset = Convert.ToInt32(Math.Round(TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes * -1));
                }
            }

            // Records whether the file has a checksum field; it is reused after the hosts are read
            // to decide the timestamp shift.
            var crc = false;
            if (Header.FileFormat >= 4.01m)
            {
                //retrieve the saved crc for later comparison
                Checksum = m_reader.ReadUInt32();
                crc = true;
            }

            //CRC Value Check.  Is a valid string passed?  If so continue...
            if (!string.IsNullOrEmpty(crcCheck))
            {
                //compute the current crc using file data
                var crcNow = Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(crcCheck));
                //if crc field exists and the values computed don't match, throw a CRC format exception.
                if (!crc || crcNow != Checksum && Checksum != 0)
                {
                    throw new CrcValidationFailedException(crc);
                }
            }

            // Flags is the number of host records ProcessHosts reads later.
            Flags = m_reader.ReadInt32();
            RunCount = m_reader.ReadInt32();

            ProcessRuns();

            SampleCount = m_reader.ReadInt32();
            //we store the 0th value from the streams and in some older versions
            //we miscalculated it so use the count from here
            if (Runs.Count > 0 && Runs[Runs.Count - 1].EndingPacketOffset == 0)
            {
                // Example: SampleCount 500 and a last run ending at 0 gives an ending offset of
                // 499.
                Runs[Runs.Count - 1].EndingPacketOffset = (SampleCount - 1);
            }

            //read times
            Times = new List<DateTime>();
            // Times[0] is an extra leading timestamp ahead of the SampleCount regular ones, so at
            // this point Times.Count is SampleCount + 1 and sample offset n maps to Times[n + 1].
            if (Header.FileFormat >= 2.31m)
            {
                //this is the first value
                double tmpTime = m_reader.ReadDouble();
                // A stored zero means no leading time; DateTime.MinValue marks it for the
                // back-fill below.
                if (tmpTime == 0)
                {
                    Times.Add(DateTime.MinValue);
                }
                else
                {
                    Times.Add(BinaryHelpers.ToLocalDateTimeFromUtcSeconds(tmpTime, Metadata.TimeOffset));
                }
            }
            else
            {
                // Formats before 2.31 store no leading time, so the same MinValue placeholder is
                // used.
                Times.Add(DateTime.MinValue);
            }
            //these are standard times
            for (int x = 0; x < SampleCount; x++)
            {
                Times.Add(BinaryHelpers.ToLocalDateTimeFromUtcSeconds(m_reader.ReadDouble(), Metadata.TimeOffset));
            }

            ProcessHosts();

            ProcessMarkers();

            // The fraction block is read only when metadata says it exists; otherwise those bytes
            // are not in the stream.
            if (Metadata.LatencyFractions)
            {
                ProcessBuffers();
            }

            //fix old date timestamp issue where it wrote over 32 days due to invalid calculations.
            if (crc)
            {
                // Example: a host with StartOffset 0 and BufferLength 501 against 501 times gets a
                // MinValue inserted in front, giving 502 times so buffer index n again lines up
                // with Times[n + 1].
                if (Hosts.Max(h => h.BufferLength + h.StartOffset) == Times.Count)
                {
                    Times.Insert(0, DateTime.MinValue);
                }
            }

            //backup the first timestamp to offset the starting timestamp.  It should be the actual time in the test
            if (Times[0] == DateTime.MinValue && Times.Count > 2)
            {
                // Extrapolates one interval backwards: Times[1] at t and Times[2] at t + 2s give
                // Times[0] at t - 2s; with two or fewer times the placeholder stays.
                Times[0] = Times[1] - (Times[2] - Times[1]);
            }

            // Disposing the reader also closes the caller's stream, directly or through the
            // DeflateStream, so that stream cannot be reused after loading.
            m_reader.Dispose();
        }

        /// <summary>
        /// Null and the dash placeholders map to IPAddress.None; any other text must be a valid
        /// address, since IPAddress.Parse throws FormatException otherwise.
        /// </summary>
        private IPAddress ConvertFromIPString(string ip)
        {
            if(ip == null || ip == Constants.dashDash || ip == Constants.dash) {
                return IPAddress.None;
            } else {
                return IPAddress.Parse(ip);
            }
            
        }

        /// <summary>
        /// Returns the time for sample offset index, Times[index + 1], with the gap since
        /// Times[index]; past the end it steps one second at a time: with 5 times, index 4 gives
        /// the last time plus 1 second and index 6 plus 3 seconds.
        /// </summary>
        private DateTime GetNextTime(int index, out TimeSpan ts)
        {
            DateTime retTime;
            if (index+1 < Times.Count)
            {
                retTime = Times[index+1];
                ts = (retTime - Times[index]);
            }
            else
            {
                ts = TimeSpan.FromSeconds(1);
                retTime = Times.Last().AddSeconds(ts.TotalSeconds * ((index + 1) - Times.Count + 1));
            }
            return retTime;
        }

        //opens the file and parses it on a worker task
        public static Task LoadAsync(Session session, Stream fileStream, ProgressInfo info, string crcCheck, int backfillPackets = -1)
        {
            // Runs the whole load on the thread pool; exceptions, including cancellation from the
            // ProgressInfo token, surface through the returned task.
            return Task.Run(() =>
            {
                LoadNow(session, fileStream, info, crcCheck, backfillPackets);
            });
        }
        /// <summary>
        /// Loads synchronously on the calling thread with a new loader, so no parsed state carries
        /// over between files.
        /// </summary>
        public static void LoadNow(Session session, Stream fileStream, ProgressInfo info, string crcCheck, int backfillPackets = -1)
        {
            var loader = new ArchiveLoader();
            loader.Load(session, fileStream, info, crcCheck, backfillPackets);
        }
        private ArchiveLoader()
        { }
        /// <summary>
        /// backfillPackets of -1 keeps every loaded slot; any other value caps the data layer's
        /// packet count after each appended run.
        /// </summary>
        private void Load(Session session, Stream fileStream, ProgressInfo info, string crcCheck, int backfillPackets = -1)
        {
            ProcessFile(fileStream, crcCheck);

            //parse the host property
            IPAddress targetHostProp;
            // The target IP must parse even when no host is configured; a null or malformed value
            // stops the load before the session is changed.
            if (!IPAddress.TryParse(Metadata.TargetIP, out targetHostProp))
            {
                throw new Exception("The attempt to load the file did not succeed because it specified an invalid host IP address: " + Metadata.TargetIP + ".");
            }

            //compare the host property to the argument host
            if (session.ConfiguredHost?.IPAddress != null && !session.ConfiguredHost.IPAddress.Equals(targetHostProp))
            {
                throw new Exception("The attempt to load the file did not succeed because it specified a different host IP address than the 'HostIP' argument.");
            }

            // Cancellation is checked here, per host, on each one-point progress step and per slot
            // when re-keying.
            var ct = info.CancelTokenSource.Token;
            ct.ThrowIfCancellationRequested();

            //verify the two passed in objects are valid before continuing.
            if (session == null)
            {
                throw new Exception("The attempt to load the file did not succeed because the selected device is invalid.");
            }
            if (session.IsDisconnected)
            {
                throw new Exception("The attempt to load the file did not succeed because the device is not connected.");
            }
            if (session.DataLayer == null)
            {
                throw new Exception("The attempt to load the file did not succeed because the device is not active.");
            }

            var configuredHost = session.ConfiguredHost;

            //go through the hosts in the file and add them
            for (int x = 0; x < Hosts.Count; x++)
            {
                var file = Hosts[x];

                ct.ThrowIfCancellationRequested();
                var parsedIP = ConvertFromIPString(file.Address);
                // Uri.CheckHostName accepts DNS names as well as IPv4 and IPv6 text, so only a
                // name like one containing a space is Unknown: hostName then becomes the parsed
                // IP's text and the raw name is passed on as the known name.
                var knownIP = Uri.CheckHostName(file.Name) != UriHostNameType.Unknown || file.Name == Constants.dash || file.Name == Constants.dashDash;

                //display the known name if it exists
                string hostName = null;
                if (knownIP)
                {
                    hostName = file.Name;
                }
                //if name is null, then show the parsedIP if it exists
                if (hostName == null)
                {
                    hostName = parsedIP.ToString();
                }
                //if the hostname was an IP, default to null
                var knownName = knownIP ? null : file.Name;

                HostEntry ep = null;
                // Custom values are matched to hosts by file position; a missing entry or JSON
                // that does not deserialize to a string dictionary falls back to the constructor
                // taking the known name.
                string jsonProperties = Metadata?.HostsCustomValues?.ElementAtOrDefault(x);
                if (!string.IsNullOrEmpty(jsonProperties))
                {
                    try
                    {
                        var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonProperties);
                        // Host ID is the file index plus 2; lookups by run packet index below use
                        // the same offset.
                        ep = new HostEntry(file.Index + 2, hostName, parsedIP, dict);
                    }
                    catch
                    {
                        ep = new HostEntry(file.Index + 2, hostName, parsedIP, knownName);
                    }
                }
                else
                {
                    ep = new HostEntry(file.Index + 2, hostName, parsedIP, knownName);
                }
                session.Hosts.AddHostWithKnownID(ep);
            }
            //set the target host
            if (configuredHost == null || !configuredHost.HasAddress(targetHostProp))
            {
                // Finds or adds a host with the file's target name and IP when there is no
                // configured host or it lacks that address.
                session.Hosts.SetTargetHost(session.Hosts.GetOrAddHost(session.Adapter, Metadata.TargetName, targetHostProp, string.Empty, null));
            }
            else
            {
                session.Hosts.SetTargetHost(configuredHost);
            }

            //setup the progress
            var currentTimeSpan = TimeSpan.Zero;
            float completed = 0;
            float totalItems = 0;
            float lastCompleted = 0;
            //go through the runs to calculate the number of total packets.
            foreach (var run in Runs)
            {
                // Total is, per run, hosts times (ending - starting offset); the ending offset
                // itself is never visited.
                foreach (int hostIndex in run.Packets)
                {
                    for (int offset = run.StartingPacketOffset; offset < run.EndingPacketOffset; offset++)
                    {
                        totalItems++;
                    }
                }
            }

            // Maps a HostSet hash to the key already stored for it, so runs with the same host
            // combination share one key in ReplayDataDict.
            var hashedHosts = new Dictionary<int, HostSet>();

            //GO THROUGH THE PACKETS
            for (int x = 0; x < Runs.Count; x++)
            {
                RunRecord run = Runs[x];
                // One slot per sample offset, shared by all hosts of this run; each host writes
                // its value into it under its own channel.
                ResultMap<int, TimeSlot> dataResults = new ResultMap<int, TimeSlot>();
                HostEntry[] hostArray = new HostEntry[run.Packets.Length];
                bool keyHasBeenChanged;
                for (int j = 0; j < run.Packets.Length; j++)
                {
                    //use the host to process the run
                    int hostIndex = run.Packets[j];
                    // Indices come straight from the file, so each is checked before Hosts is
                    // indexed.
                    if (hostIndex < 0 || hostIndex >= Hosts.Count)
                    {
                        throw new InvalidDataException(string.Format("Invalid host index in the host array: {0}.  Tickstream: {1}.", hostIndex, x));
                    }
                    HostRecord packet = Hosts[hostIndex];

                    // A record whose address equals the target IP reuses the target host object;
                    // others resolve to the host registered above as index + 2.
                    HostEntry hostObj =
                        Equals(ConvertFromIPString(packet.Address), session.Hosts.TargetHost.IPAddress) ?
                        session.Hosts.TargetHost :
                        session.Hosts.GetHostByHostID(hostIndex + 2);

                    hostArray[j] = hostObj ?? throw new Exception(string.Format("Invalid host in the host array: {0}.  Tickstream: {1}.", packet.Name + " " + packet.Address, x));
                }

                HostSet replayCfg = new HostSet(hostArray);

                for (int j = 0; j < run.Packets.Length; j++)
                {
                    int hostIndex = run.Packets[j];
                    HostRecord packet = Hosts[hostIndex];
                    for (int offset = run.StartingPacketOffset; offset < run.EndingPacketOffset; offset++)
                    {
                        completed += 1f;
                        float percentComplete = completed / totalItems;
                        // Reports only after progress grows by more than one point: with 1000
                        // items, every 11th item.
                        if ((percentComplete - lastCompleted) > .01f)
                        {
                            lastCompleted = percentComplete;
                            info.UpdateProgress(percentComplete * 100, null);
                            ct.ThrowIfCancellationRequested();
                        }
                        TimeSlot ucHist;
                        if (!(dataResults.TryGetValue(offset, out ucHist)))
                        {
                            ucHist = new TimeSlot(replayCfg);
                            ucHist.IsImported = true;
                            // Slot time is Times[offset + 1] and its interval the gap from
                            // Times[offset]; offset 0 has no earlier sample and is marked as a
                            // gap.
                            ucHist.Time = GetNextTime(offset, out currentTimeSpan);
                            ucHist.TimeInterval = currentTimeSpan;
                            if (offset == 0)
                            {
                                ucHist.IsGap = true;
                            }
                            dataResults.Add(offset, ucHist);
                        }

                        // Buffer index is relative to the host's StartOffset: StartOffset 10 at
                        // offset 12 reads Buffer[2]; offsets before the start or past the buffer
                        // stay offline.
                        int packetIndex = offset - packet.StartOffset;
                        var latency_value = FloatSentinels.MessageTypeOffline;

                        if (packetIndex >= 0 && packet.Buffer.Count > packetIndex)
                        {
                            if (Metadata.LatencyFractions)
                            {
                                // The fraction is in ten-thousandths: a stored 2500 adds 0.25 to
                                // the whole latency.
                                latency_value = BinaryHelpers.ToLatency(packet.Buffer[packetIndex]) + (Convert.ToSingle(Convert.ToDecimal(packet.Fraction[packetIndex]) / 10000));
                            }
                            else
                            {
                                latency_value = BinaryHelpers.ToLatency(packet.Buffer[packetIndex]);
                            }
                        }

                        // A timed-out value marks the whole slot as a gap and sets no value for
                        // this host; unknown and invalid are recorded as offline.
                        if (latency_value == FloatSentinels.MessageTypeTimedOut)
                        {
                            ucHist.IsGap = true;
                        }
                        else
                        {
                            if (latency_value == FloatSentinels.MessageTypeUnknown || latency_value == FloatSentinels.MessageTypeInvalid)
                            {
                                latency_value = FloatSentinels.MessageTypeOffline;
                            }
                            // Channel numbers are 1-based positions in run.Packets, not host IDs.
                            ucHist.Messages.Set((ushort)(j + 1), latency_value);
                        }
                    }
                }

                //SAVE THE DATA
                //check if this value exists, if it does don't add it, but just save the key so we
                //can reuse it later
                if (hashedHosts.ContainsKey(replayCfg.GetHashCode()))
                {
                    //the replayconfig key has already been associated with an object
                    //we need to reassign to the correct key.
                    replayCfg = session.DataLayer.ReplayDataDict.Get(replayCfg, out keyHasBeenChanged);
                    if (!keyHasBeenChanged)
                    {
                        hashedHosts.Add(replayCfg.GetHashCode(), replayCfg);
                    }
                }
                else
                {
                    keyHasBeenChanged = false;
                    session.DataLayer.ReplayDataDict.Add(replayCfg);
                    hashedHosts.Add(replayCfg.GetHashCode(), replayCfg);
                }
                // When the key changed, slots are reassigned to the stored key and written by time
                // one at a time; otherwise the whole run is appended at once.
                if (keyHasBeenChanged)
                {
                    foreach (TimeSlot val in dataResults.Values)
                    {
                        ct.ThrowIfCancellationRequested();
                        //assign the original host back.  If we don't do this the original REplayKey
                        //and Dictionary values' Key do not match.
                        val.ReplayDataKey = replayCfg;
                        try
                        {
                            // An ArgumentException here means a slot for that time already exists;
                            // it is rethrown with the time in local form.
                            session.DataLayer.PacketDatas[val.Time] = val;
                        }
                        catch (ArgumentException split_ex)
                        {
                            throw new Exception(string.Format("The attempt to export the captured monitor data did not succeed because the data for: {0} => {1}', has already been loaded.", val.Time.ToLocalTime().Date, LocalTimeFormatter.FormatTime(val.Time.ToLocalTime())), split_ex);
                        }
                    }
                }
                else
                {
                    //We just need to call Append on the database
                    session.DataLayer.PacketDatas.Append(dataResults.Values);
                    //if we are preloading the history, then we want to remove the items loaded to match
                    //the number of items in memory
                    if (backfillPackets != -1 && backfillPackets < session.DataLayer.PacketDatas.Count)
                    {
                        // Trims from the front: 130 packets with backfillPackets 100 removes the
                        // 30 oldest.
                        session.DataLayer.PacketDatas.RemoveAt(0, session.DataLayer.PacketDatas.Count - backfillPackets);
                    }
                }
            }

            //populate the notes
            foreach (var marker in Markers)
            {
                // SampleIndex -1 refers to the leading Times[0], and indices up to Times.Count - 2
                // keep the +1 below in range; markers outside that are dropped.
                if (marker.SampleIndex >= -1 && marker.SampleIndex < Times.Count - 1)
                {
                    var timestamp = Times[marker.SampleIndex + 1];
                    var noteValue = marker.Text;
                    session.DataLayer.Notes.Add(timestamp, noteValue);
                }
            }
        }
    }
}
