using System;
using System.Threading;
using Seldevel.Controller;

namespace c
{
    /// <summary>
    /// Progress and cancellation of one load.
    /// </summary>
    public class ProgressInfo : IProgressInfo
    {
        public event Action<IProgressInfo> ProgressChanged;

        public string LoaderID { get; } = Guid.NewGuid().ToString();

        public float ProgressPercent { get; private set; }

        public CancellationTokenSource CancelTokenSource { get; } = new CancellationTokenSource();

        /// <summary>
        /// Percent counts from 0 to 100; text is a line to show beside it, or null.
        /// </summary>
        public void UpdateProgress(float percent, string text)
        {
            ProgressPercent = percent;
            ProgressChanged?.Invoke(this);
        }
    }
}
