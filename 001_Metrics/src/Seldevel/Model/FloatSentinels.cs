namespace Seldevel.Model
{
    /// <summary>
    /// Latency values below zero that stand for a status instead of a time.
    /// </summary>
    public static class FloatSentinels
    {
        public const float MessageTypeOffline = -1f;
        public const float MessageTypeTimedOut = -2f;
        public const float MessageTypeUnknown = -3f;
        public const float MessageTypeInvalid = -4f;

        /// <summary>
        /// No data for the time at all, as opposed to a lost sample.
        /// </summary>
        public const float jm = -10f;

        /// <summary>
        /// True for a sentinel of a lost sample.
        /// </summary>
        public static bool A(float value)
        {
            return value == MessageTypeOffline || value == MessageTypeTimedOut || value == MessageTypeUnknown || value == MessageTypeInvalid;
        }
    }
}
