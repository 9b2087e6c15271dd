using System;

namespace Seldevel.Model
{
    public static class LocalTimeFormatter
    {
        public static string FormatTime(DateTime time)
        {
            return time.ToLongTimeString();
        }

        /// <summary>
        /// The time floored to the grid of the step: 10:07 on a 5-minute grid gives 10:05.
        /// </summary>
        public static DateTime A(DateTime time, long step)
        {
            return new DateTime(time.Ticks - time.Ticks % step, time.Kind);
        }
    }
}
