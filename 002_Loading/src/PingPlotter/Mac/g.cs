using System;
using System.Threading.Tasks;
using AppKit;

namespace PingPlotter.Mac
{
	public static class g
	{
		public static class gC
		{
			/// <summary>
			/// Completes after the delay.
			/// </summary>
			public static Task A(TimeSpan delay)
			{
				return Task.Delay(delay);
			}
		}

		public static class gV
		{
			/// <summary>
			/// Places a window that is about to be shown: in the middle of the screen.
			/// </summary>
			public static void a(NSWindow window)
			{
				window.Center();
			}
		}
	}
}
