using System;
using Seldevel.Settings;

namespace a {

/// <summary>
/// The view options that one tracker's graph is drawn with, and the time texts of its window.
/// </summary>
public class LatencyFilter {
	private	HostLatencyTracker	tracker;
	private	ViewOptions	options;

	public LatencyFilter( HostLatencyTracker tracker, ViewOptions options ) {
		this.tracker	= tracker;
		this.options	= options;
	}

	/// <summary>
	/// The time in the current culture, with its date before it and its seconds when asked.
	/// </summary>
	public static string A( DateTime time, bool withDate, bool withSeconds ) {
		string	text	= time.ToString( withSeconds ? "T" : "t" );
		return	withDate ? time.ToString( "d" ) + " " + text : text;
	}
}

}
