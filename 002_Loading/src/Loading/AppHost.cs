using System.Diagnostics;
using AppKit;
using Seldevel.Controller;
using Seldevel.Licensing;

namespace Loading
{
	/// <summary>
	/// The program's shared parts: the application, its name, its collector service and its
	/// licence.
	/// </summary>
	public static class AppHost
	{
		private static readonly CollectorService collectorService = new CollectorService();
		private static readonly LicenseManager licenseManager = new LicenseManager();

		public static NSApplication A()
		{
			return NSApplication.SharedApplication;
		}

		/// <summary>
		/// The application's name, the title of its alerts.
		/// </summary>
		public static string a()
		{
			return Process.GetCurrentProcess().ProcessName;
		}

		public static CollectorService B()
		{
			return collectorService;
		}

		public static LicenseManager D()
		{
			return licenseManager;
		}
	}
}
