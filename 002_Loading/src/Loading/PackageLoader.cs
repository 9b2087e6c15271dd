/*
 * Shows a sheet on the given window with a progress bar and a cancel button, then passes the
 * selected file's bytes to a load call on a background task. Whichever finishes first decides the
 * outcome. A sheet response cancels the load and throws OperationCanceledException; otherwise the
 * sheet is closed and the collector for the returned ID is returned.
 */
using AppKit;
using Foundation;
using LocalizationResources;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Seldevel.Controller;
using Seldevel.Model;

namespace Loading
{
	public static class PackageLoader
	{
		public static async Task<ICollector> LoadAsync(NSWindow win, string selectedFile)
		{
			var tcs = new TaskCompletionSource<System.nint>();
			Task<System.nint> result = tcs.Task;
			ProgressView progressView = new ProgressView();
			NSAlert waitModal = NSAlert.WithMessage(
				AppHost.a(), Strings.PP2FileLoadingCancelButton, null, null, Strings.PP2FileLoading);
			waitModal.AccessoryView = progressView;
			waitModal.ShowsSuppressionButton = false;
			waitModal.AlertStyle = NSAlertStyle.Informational;
			waitModal.BeginSheetForResponse(
				win, (rr) => { tcs.TrySetResult(rr); }
				);
			var ctsForCancel = new CancellationTokenSource();

			byte[] fileContent = File.ReadAllBytes(selectedFile);
			string serialiazationKey = AppHost.D().IsFreeMode() ? FreeModeText.J() : string.Empty;
			int trimAt = AppHost.D().IsFreeMode() ? 1000 : -1;
			IProgressInfo p = AppHost.B().CreateProgressInfo();
			// Chaining this token to the progress info's source lets the sheet's button reach the
			// running load.
			ctsForCancel.Token.Register(p.CancelTokenSource.Cancel);
			p.ProgressChanged += (E) => { progressView.SetProgress(E.ProgressPercent);};
			Task<string> getCollectorID =
				Task.Run<string>(() =>
				{
					return AppHost.B().LoadPP2(
							fileContent,
							p.LoaderID,
							trimAt,
							false,
							null,
							serialiazationKey,
							false);
				}
				);

			var winner = await Task.WhenAny(result, getCollectorID);
			if (winner == result)
			{
				ctsForCancel.Cancel();
				throw new OperationCanceledException();
			}

			win.EndSheet(waitModal.Window);
			string ppEntryReturnValue = await getCollectorID;
			var c = AppHost.B().GetCollectorByID(ppEntryReturnValue);

			return c;
		}
	}
}
