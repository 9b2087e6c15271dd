using System;
using System.Collections.Generic;

namespace Seldevel.Utils
{
    public static class TimeSpanParser
    {
        /// <summary>
        /// The non-zero parts of the span, largest first: 90 minutes give "1h 30m".
        /// </summary>
        public static string ToDisplayString(TimeSpan span)
        {
            var parts = new List<string>();
            if (span.Days != 0) parts.Add(span.Days + "d");
            if (span.Hours != 0) parts.Add(span.Hours + "h");
            if (span.Minutes != 0) parts.Add(span.Minutes + "m");
            if (span.Seconds != 0 || parts.Count == 0) parts.Add(span.Seconds + "s");
            return string.Join(" ", parts);
        }
    }
}
