using System;

namespace Seldevel.ExceptionManagement
{
    /// <summary>
    /// What is kept of an exception so that it can cross a boundary as JSON.
    /// </summary>
    public class ExceptionBundle
    {
        /// <summary>
        /// The full type name of the exception.
        /// </summary>
        public string ExceptionType { get; set; }

        public string ShortDisplayMessage { get; set; }

        public string DisplayMessage { get; set; }

        public bool WasServiceBoundaryException { get; set; }

        public ExceptionBundle()
        {
        }

        public ExceptionBundle(Exception exception)
        {
            ExceptionType = exception.GetType().FullName;
            DisplayMessage = exception.Message;
        }
    }

    public delegate void ExceptionHandler(ExceptionBundle exceptionBundle);
}
