namespace e
{
    public static class Constants
    {
        /// <summary>
        /// Placeholders that a file writes for a host without an address.
        /// </summary>
        public const string dash = "-";
        public const string dashDash = "--";
    }
}
