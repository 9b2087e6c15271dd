/*
 * Gives the CRC-32 checksum of a byte array as a uint.
 */
namespace Seldevel.Common
{
    public static class Crc32
    {
        public static uint Compute(byte[] data)
        {
            return System.IO.Hashing.Crc32.HashToUInt32(data);
        }
    }
}
