using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Seldevel.Common;

namespace Seldevel.ImportExport
{
    /// <summary>
    /// Describes an archive from format 4.10 on, stored as one variable string of JSON.
    /// </summary>
    public class PPMetadata
    {
        public string TargetIP { get; set; }

        public string TargetName { get; set; }

        /// <summary>
        /// Minutes to add to local time to reach UTC, so UTC+2 gives -120.
        /// </summary>
        public int TimeOffset { get; set; }

        /// <summary>
        /// When set, a buffer of ten-thousandths of a millisecond per host follows the markers.
        /// </summary>
        public bool LatencyFractions { get; set; }

        /// <summary>
        /// One JSON object of custom values per host, in the order of the hosts.
        /// </summary>
        public List<string> HostsCustomValues { get; set; }

        public static PPMetadata ReadMetaData(BinaryReader reader)
        {
            return JsonConvert.DeserializeObject<PPMetadata>(BinaryHelpers.ReadVariableString(reader));
        }
    }
}
