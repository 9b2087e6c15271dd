/*
 * Exception type created with an empty message and no inner exception.
 */
using System;

namespace Seldevel.ExceptionManagement
{
    public class EmptySupportException : Exception
    {
        public EmptySupportException() : base(string.Empty)
        {
        }
    }
}
