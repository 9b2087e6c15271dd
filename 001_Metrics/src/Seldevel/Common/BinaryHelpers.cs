using System;
using System.IO;
using Seldevel.Model;

namespace Seldevel.Common
{
    public static class BinaryHelpers
    {
        /// <summary>
        /// A length-prefixed UTF-8 string, as BinaryWriter writes it.
        /// </summary>
        public static string ReadVariableString(BinaryReader reader)
        {
            return reader.ReadString();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC, moved into the file's own zone: an offset of -120 (UTC+2)
        /// gives two hours later.
        /// </summary>
        public static DateTime ToLocalDateTimeFromUtcSeconds(double seconds, int timeOffset)
        {
            return new DateTime(DateTime.UnixEpoch.AddSeconds(seconds).AddMinutes(-timeOffset).Ticks);
        }

        /// <summary>
        /// A stored value of 0 or more is that many milliseconds. Below zero it is a status code:
        /// -1 timed out, -2 offline, -3 invalid, any other unknown.
        /// </summary>
        public static float ToLatency(short value)
        {
            switch (value)
            {
                case -1:
                    return FloatSentinels.MessageTypeTimedOut;
                case -2:
                    return FloatSentinels.MessageTypeOffline;
                case -3:
                    return FloatSentinels.MessageTypeInvalid;
                default:
                    return value >= 0 ? value : FloatSentinels.MessageTypeUnknown;
            }
        }
    }
}
