/*
 * Hosts a determinate 0–100 progress bar in a 300×20 view that can be updated from any thread.
 */
using Foundation;
using CoreGraphics;
using AppKit;

namespace Loading
{
    public class ProgressView : NSView
    {
		public ProgressView()
		{
			Frame = new CGRect(0, 0, 300, 20);
            progressIndicator = new NSProgressIndicator();
            progressIndicator.Indeterminate = false;
            progressIndicator.MinValue = 0;
            progressIndicator.MaxValue = 100;
            progressIndicator.Frame = Frame;

			AddSubview(progressIndicator);
		}

		public void SetProgress(float value)
		{
			// The update is queued to the main thread, so worker threads can report progress; for
			// example, 42.5 fills a little under half the bar.
			base.BeginInvokeOnMainThread(() =>
			{
				progressIndicator.DoubleValue = value;
			});
		}

		/// <summary>
		/// Flipped coordinates put the origin at the top-left.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

        NSProgressIndicator progressIndicator;
    }
}
