/*
 * Tests whether an exception is of a given type, directly or, for a BundledException, by the type
 * name recorded in its bundle.
 */
using System;

namespace Metrics
{
    public static class ExceptionExtensions
    {
        public static bool IsException<TException>(this Exception exception)
            where TException : Exception
        {
            if (exception is TException)
            {
                return true;
            }
            else if (exception is BundledException)
            {
                // Only an exact full-name match counts here, so a bundled derived type does not
                // match its base type, unlike the is test above.
                return (exception as BundledException).IsOfType<TException>();
            }
            return false;
        }
    }
}
