using System;
using Newtonsoft.Json;
using Seldevel.ExceptionManagement;

namespace Metrics
{
    public class BundledException : Exception
    {
        public ExceptionBundle Bundle { get; private set; }

        /// <summary>
        /// Compares full type names only, so derived types of TException do not match.
        /// </summary>
        public bool IsOfType<TException>() where TException : Exception
        {
            return Bundle?.ExceptionType == typeof(TException).FullName;
        }

        /// <summary>
        /// Prefers the bundle's short message, then its display message, then the constructor
        /// message.
        /// </summary>
        public override string Message =>
            //we strip the exception message to make our messages shorter.
            Bundle?.ShortDisplayMessage ??
            //if there is no exception we can look to see if there is a caption
            //then we attempt to make the message display properly.
            Bundle?.DisplayMessage ??
            //if these things aren't available use the default message
            base.Message;

        /// <summary>
        /// Walks the InnerException chain; returns null when no bundled exception is found. A null
        /// argument throws.
        /// </summary>
        public static BundledException FindBundled(Exception exception)
        {
            if (exception is BundledException)
            {
                return (BundledException)exception;
            }
            else if (exception.InnerException != null)
            {
                return BundledException.FindBundled(exception.InnerException);
            }
            else return null;
        }

        public BundledException(string message, string exceptionBundle) :
            base(message)
        {
            // Bad bundle JSON does not throw; a substitute bundle is built that keeps the raw text
            // in Data.
            try
            {
                Bundle = JsonConvert.DeserializeObject<ExceptionBundle>(exceptionBundle);
            }
            catch (Exception ex)
            {
                const string msgCouldNotRebuildEx = "The exception could not be rebuilt";
                var newEx = new Exception(msgCouldNotRebuildEx, ex);
                newEx.Data[msgCouldNotRebuildEx] = exceptionBundle;
                Bundle = new ExceptionBundle(newEx);
            }
        }
    }
}
