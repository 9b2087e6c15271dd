/*
 * Adds a window-to-PNG capture extension and a reusable open-panel wrapper. The wrapper's async
 * methods run the panel modally on the main thread and return the chosen paths, throwing
 * OperationCanceledException when the user cancels.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Threading.Tasks;

namespace Loading
{
	public static class WindowExtensions
	{
		public static byte[] CaptureToPng(this NSWindow window)
		{
			// The null rectangle asks for the window's own bounds, captured as it is shown on
			// screen.
			CGImage image = CGImage.ScreenImage((int)window.WindowNumber, CGRect.Null);
			// The captured CGImage is wrapped in a bitmap rep so it can be encoded as PNG bytes.
			NSBitmapImageRep bitmap = new NSBitmapImageRep(image);
			NSData data = bitmap.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, null);
			return data.ToArray();
		}
	}

	public class FilePicker
	{
		public FilePicker(string[] fileTypes, string title, bool canChooseDirectories = false, bool canChooseFiles = true, string directory = null)
		{
			this.fileTypes = fileTypes;
			// One panel is created per picker and reused by every pick call, so its settings
			// persist between calls.
			this.panel = new NSOpenPanel();
            this.panel.CanChooseDirectories = canChooseDirectories;
            this.panel.CanChooseFiles = canChooseFiles;
			this.panel.FloatingPanel = true;
			this.panel.Title = title;
			if (directory != null)
			{
				this.panel.Directory = directory;
			}
		}

        public Task<string[]> PickFilesAsync()
        {
			this.panel.AllowsMultipleSelection = true;
			return RunPanelAsync();
        }

		public async Task<string> PickFileAsync()
		{
			this.panel.AllowsMultipleSelection = false;
			string[] paths = await RunPanelAsync();
			// Multiple selection is off, so a confirmed panel yields a single path at index 0.
			return paths[0];
		}

        private async Task<string[]> RunPanelAsync()
        {
			TaskCompletionSource<nint> source = new TaskCompletionSource<nint>();
			// RunModal is posted to the main thread so the picker can be awaited from other
			// threads; the source carries the modal result back.
			AppHost.A().InvokeOnMainThread(() =>
			{
				source.TrySetResult(
					this.panel.RunModal(this.fileTypes)
				);
			});
			var result = await source.Task;

			// Zero is the Cancel response.
			if (result == 0)
			{
				throw new OperationCanceledException();
			}
			this.panel.PerformClose(AppHost.A());

			return this.panel.Urls.Select(url => url.Path).ToArray();
        }


		private NSOpenPanel panel;
		private string[] fileTypes;
	}
}
