/*
 * Callers know a comment only by its date.
 */
using System;

namespace Seldevel.Model
{
    public interface IComment
    {
        DateTime Date { get; }
    }
}
