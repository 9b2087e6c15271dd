/*
 * Lets a caller follow and cancel one archive load, found by its loader ID.
 */
using System;
using System.Threading;

namespace Seldevel.Controller
{
    public interface IProgressInfo
    {
        event Action<IProgressInfo> ProgressChanged;

        string LoaderID { get; }

        float ProgressPercent { get; }

        CancellationTokenSource CancelTokenSource { get; }
    }
}
