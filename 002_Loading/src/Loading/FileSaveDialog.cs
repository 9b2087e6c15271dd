/*
 * Shows a save panel configured by the constructor to accept only the given extensions. It runs
 * the panel modally on the main thread and returns the chosen file path, or throws
 * OperationCanceledException on cancel.
 */
using System;
using CoreGraphics;
using AppKit;
using System.Threading.Tasks;
using Foundation;

namespace Loading
{
	public class FileSaveDialog
	{
		private NSSavePanel panel;

		protected NSSavePanel GetPanel()
		{
			return panel;
		}

		protected void SetPanel(NSSavePanel c)
		{
			panel = c;
		}

		public FileSaveDialog(string title, string nameFieldStringValue,  params string[] fileTypeExtensions)
		{
			this.SetPanel(new NSSavePanel());
			this.GetPanel().AllowedFileTypes = fileTypeExtensions;
			this.GetPanel().AllowsOtherFileTypes = false;
			this.GetPanel().Title = title;
			this.GetPanel().NameFieldStringValue = nameFieldStringValue;
		}

		// We need to allow for creating a task on the main thread
		public async Task<string> SaveFileAsync()
		{
			var tcs = new TaskCompletionSource<System.nint>();
			((NSObject)AppHost.A()).InvokeOnMainThread(() =>
			{
				// RunModal returns only when the user dismisses the panel; its button code
				// completes the awaited task.
				tcs.TrySetResult(GetPanel().RunModal());
			});
			string result;
			System.nint button = await tcs.Task;
			// Any button other than Cancel counts as a save, so the panel's Url then supplies the
			// path.
			if ((long)button == (long)NSPanelButtonType.Cancel)
				throw new OperationCanceledException();
			result = GetPanel().Url.Path;
			return result;
		}
	}
}
