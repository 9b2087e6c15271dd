using System;
using System.Collections.Generic;
using Seldevel.Model;

namespace a {

/// <summary>
/// The buckets loaded for one tracker by their key ticks, and the window they were loaded for.
/// </summary>
public class BucketStore {
	public	readonly	SortedList<long, IDataPointBucket>	cY	= new SortedList<long, IDataPointBucket>();
	private	int	divisions;
	private	TimeSpan	span;
	private	bool	visible;
	private	bool	enabled;

	public	long C() {
		return	( this.cY.Count == 0 ) ? long.MinValue : this.cY.Keys[ 0 ];
	}

	public	long c() {
		return	( this.cY.Count == 0 ) ? long.MinValue : this.cY.Keys[ this.cY.Count - 1 ];
	}

	/// <summary>
	/// The range to load for the Divisions + 2 columns that BuildColumns lays out from the start
	/// floored to the step grid. Buckets are keyed by the end of their range; the range ends one
	/// tick before a step boundary, so that each key falls inside the column whose step its bucket
	/// covers. A tracker that is not enabled loads nothing.
	/// </summary>
	public	SampleSet A( TimeSpan span, int divisions, bool visible, bool enabled, DateTime start, DateTime end, DateTime origin, DateTime latest, long step ) {
		if ( step <= 0 ) {
			return	new SampleSet( start.Ticks, end.Ticks, !enabled );
		}
		long	first	= LocalTimeFormatter.A( start, step ).Ticks - 1;
		return	new SampleSet( first, first + ( divisions + 2 ) * step, !enabled );
	}

	public void D() {
		this.cY.Clear();
	}

	public	int a() {
		return	this.divisions;
	}

	public void A( int value ) {
		this.divisions	= value;
	}

	public	TimeSpan A() {
		return	this.span;
	}

	public void A( TimeSpan value ) {
		this.span	= value;
	}

	public	bool B() {
		return	this.visible;
	}

	public void A( bool value ) {
		this.visible	= value;
	}

	public void a( bool value ) {
		this.enabled	= value;
	}
}

/// <summary>
/// One query of buckets: its start and end ticks, and whether it must not load.
/// </summary>
public class SampleSet {
	private	long	start;
	private	long	end;
	private	bool	skip;

	public SampleSet( long start, long end, bool skip ) {
		this.start	= start;
		this.end	= end;
		this.skip	= skip;
	}

	public	long A() {
		return	this.start;
	}

	public	long a() {
		return	this.end;
	}

	public	bool b() {
		return	this.skip;
	}
}

}
