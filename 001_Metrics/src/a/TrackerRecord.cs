using System;

namespace a {

/// <summary>
/// The stored view of one graph: the window it shows (begin, end and duration), the first and
/// latest times of its data, and whether a rewind to another end is pending.
/// </summary>
public class TrackerRecord {
	/// <summary>
	/// lp: a rewind asked for another end and the view is stale; lP: the view is current.
	/// </summary>
	public enum aol {
		lp,
		lP
	}

	private	DateTime	begin;
	private	DateTime	end;
	private	TimeSpan	duration;
	private	DateTime	origin;
	private	DateTime	latest;
	private	aol	state;
	private	bool	followsLatest;

	public TrackerRecord( DateTime begin, DateTime end, TimeSpan duration, DateTime origin, DateTime latest, aol state ) {
		this.begin	= begin;
		this.end	= end;
		this.duration	= duration;
		this.origin	= origin;
		this.latest	= latest;
		this.state	= state;
	}

	public	DateTime e() {
		return	this.begin;
	}

	public	DateTime d() {
		return	this.end;
	}

	public	TimeSpan E() {
		return	this.duration;
	}

	public	DateTime c() {
		return	this.origin;
	}

	public	DateTime C() {
		return	this.latest;
	}

	public	aol a() {
		return	this.state;
	}

	public void a( aol value ) {
		this.state	= value;
	}

	/// <summary>
	/// Whether the view follows the latest data again after a rewind.
	/// </summary>
	public void A( bool value ) {
		this.followsLatest	= value;
	}

	/// <summary>
	/// The end that a rewind asks for.
	/// </summary>
	public void b( DateTime value ) {
		this.end	= value;
	}
}

}
