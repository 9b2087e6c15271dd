using System.Globalization;
using System.IO;
using Seldevel.Common;

namespace Seldevel.ImportExport
{
    /// <summary>
    /// The start of an archive: the format number as a variable string with a dot ("4.10"), a
    /// Boolean that tells whether the rest is compressed, then the target IP and the target name.
    /// </summary>
    public class ImportHeader
    {
        public decimal FileFormat { get; private set; }

        public bool Compressed { get; private set; }

        public static ImportHeader ReadHeader(BinaryReader reader, out string ip, out string name)
        {
            var header = new ImportHeader();
            header.FileFormat = decimal.Parse(BinaryHelpers.ReadVariableString(reader), CultureInfo.InvariantCulture);
            header.Compressed = reader.ReadBoolean();
            ip = BinaryHelpers.ReadVariableString(reader);
            name = BinaryHelpers.ReadVariableString(reader);
            return header;
        }
    }
}
