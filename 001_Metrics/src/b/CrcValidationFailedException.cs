using System;

namespace b
{
    public class CrcValidationFailedException : Exception
    {
        /// <summary>
        /// False when the file carries no checksum at all.
        /// </summary>
        public bool CrcPresent { get; private set; }

        public CrcValidationFailedException(bool crcPresent)
            : base(crcPresent ? "The file's checksum does not match." : "The file carries no checksum.")
        {
            CrcPresent = crcPresent;
        }
    }
}
