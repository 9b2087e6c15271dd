/*
 * Loads the archive named by the first argument, or an empty path when there is none, and casts
 * the result to a SessionCollector. It then walks host IDs upward until GetHost gives null. For
 * each host it sets the tracker's window to the whole span of recorded time slots and prints that
 * window and a 300-pixel axis. It also prints one line for each column that holds received or lost
 * samples. Last, it prints the session's notes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using a;
using AppKit;
using Loading;
using Seldevel.Controller;
using Seldevel.Licensing;
using Seldevel.Model;
using Seldevel.Settings;

namespace Example
{
	/// <summary>
	/// Loads an archive as the program does and prints each host's latency graph data.
	/// </summary>
	public static class Program
	{
		public static async Task<int> Main(string[] args)
		{
			SessionCollector collector;
			try
			{
				collector = (SessionCollector)await PackageLoader.LoadAsync(new NSWindow(), args.FirstOrDefault() ?? string.Empty);
			}
			catch (Exception ex)
			{
				AlertHelper.ShowMessage(ex.Message);
				// A failed load or a failed cast shows the exception's message and ends with exit
				// code 1.
				return 1;
			}
			TimeSlotList slots = collector.Session.DataLayer.PacketDatas;
			DateTime first = slots[0].Time;
			DateTime last = slots[slots.Count - 1].Time;
			// The window runs from the first slot's time to the last one's, and the view is marked
			// current.
			var record = new TrackerRecord(first, last, last - first, first, last, TrackerRecord.aol.lP);
			var licenseMode = AppHost.D().IsFreeMode() ? LicenseStatusMode.Free : LicenseStatusMode.Licensed;
			// Host IDs start at 2, as ArchiveLoader gives them.
			for (int hostID = 2; collector.GetHost(hostID) != null; hostID++)
			{
				var tracker = new HostLatencyTracker();
				tracker.Initialize(collector, collector.GetHost(hostID), new ViewOptions(), record, licenseMode);
				tracker.EnabledTest(() => true);
				tracker.VisibilityTest(() => true);
				tracker.Divisions(6);
				tracker.RefreshSeries(false);
				Console.WriteLine(tracker.DisplayName() + ": " + tracker.DescribeWindow());
				var indexes = tracker.BuildColumns().Where(column => column.I()).Select(column => column.A()).ToList();
				HostLatencyTracker.GraphAxis axis = tracker.BuildAxis(new DisplaySettings(), 300);
				Console.WriteLine("axis of 300 px: step " + axis.Scale() + ", ticks at " + string.Join(", ", axis.Values()));
				foreach (int index in indexes)
				{
					Console.WriteLine(tracker.DescribeColumn(tracker.TimeAtIndex(index), index));
				}
				tracker.Dispose();
			}
			foreach (Note note in collector.GetComments())
			{
				Console.WriteLine("note at " + note.Date + ": " + note.Text);
			}
			return 0;
		}
	}
}
