/*
 * Tracks one host's latency data from a collector over a movable time window, defined by end time,
 * duration and a number of divisions, and turns it into chart columns and a y-axis. Initialize
 * must run before most members, because they read the record, collector and host it stores. Any
 * change to the window raises valuesChanged, which wakes a long-running worker started by Start;
 * the worker refreshes the bucket store from the collector. The store's cY collection is the lock
 * shared by that worker and by BuildColumns, TrimAfter and RefreshSeries. Dispose unsubscribes
 * from the collector and cancels the worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Seldevel.Settings;
using Seldevel.Model;
using System.Threading;
using System.Threading.Tasks;
using App.Errors;
using App.Exceptions;

namespace a {

/// <summary>
/// Container for host performance data.
/// </summary>
public class HostLatencyTracker: IDisposable {
	#region Delegates
	/// <summary>
	/// Signatures for the change notifications; each is held in a private field below and
	/// subscribed through a matching Add/Remove method pair.
	/// </summary>
	public delegate void BoolHandler( bool value );
	public delegate void IntHandler( int value );
	public delegate void FloatHandler( float value );
	public delegate void TimeHandler( DateTime value );
	public delegate float ResolutionProvider( HostLatencyTracker tracker );
	public delegate void ChangeHandler( HostLatencyTracker tracker, DateTime endTime, TimeSpan duration );
	public delegate void LimitHandler( DateTime value );
	public delegate void SampleHandler( int level, IHost host );
	#endregion

	private	TrackerRecord	record;
	private	int	level;
	private	IHost	host;

	private	LatencyFilter	source;
	private	TaskQueue	scheduler;
	/// <summary>
	/// Stays -1 until Divisions(int) gets a positive value; RefreshSeries does nothing while it is
	/// not positive, and StepTicks divides by it.
	/// </summary>
	private int divisions = -1;
	private	string	cacheKey;
	/// <summary>
	/// Last PreferredName seen by ApplyHostName, kept so sampleChanged fires only when the name
	/// really changes.
	/// </summary>
	private	string preferredName = string.Empty;
	private ExceptionHandler	errorRaised;
	/// <summary>
	/// Holds the loaded buckets; its cY collection, keyed by ticks, is also the lock object for
	/// every read and write of the buckets.
	/// </summary>
	private BucketStore store = new BucketStore();
	private	TimeSpan	duration;
	private	DateTime	endTime;
	private	DateTime	originTime;
	private	DateTime	latestTime;
	/// <summary>
	/// Initialize sets this to -1, so the first non-zero maximum found by BuildColumns replaces it.
	/// </summary>
	private	float	resolution;
	/// <summary>
	/// NaN never compares equal, so the first BuildAxis call always computes an axis instead of
	/// returning the cached one.
	/// </summary>
	private float axisResolution = float.NaN;
	private double axisHeight = double.NaN;
	/// <summary>
	/// Reused across BuildColumns calls and reallocated only when the column count changes.
	/// </summary>
	private	ChartColumn[ ]	columns;
	private	IList<IComment> comments = new List<IComment>();
	/// <summary>
	/// Starts true so the first comment lookup fetches from the collector; a new collector or a
	/// CommentsChanged event sets it again.
	/// </summary>
	private bool commentsStale = true;
	private	BoolHandler	busyChanged;
	private	Action	refreshed;
	private	IntHandler	hostChanged;
	/// <summary>
	/// Snapshot of the last window that was loaded; RefreshSeries skips reloading while a new
	/// snapshot does not differ from it.
	/// </summary>
	private	TrackerSnapshot	lastSnapshot = new TrackerSnapshot();
	/// <summary>
	/// Created signaled, so the worker's first WaitOne returns at once and performs an initial
	/// refresh.
	/// </summary>
	private AutoResetEvent wakeEvent = new AutoResetEvent( true );
	private	ChangeHandler	valuesChanged;
	private	FloatHandler	scaleChanged;
	private	LimitHandler	limitChanged;
	private	TimeHandler	cursorMoved;
	private	EventHandler<ushort>	levelChanged;
	/// <summary>
	/// Cancelled only by Dispose; the worker checks it after each wakeup.
	/// </summary>
	private CancellationTokenSource cancellation = new CancellationTokenSource();
	private bool	started;
	private	Action	updated;
	private Seldevel.Controller.ICollector collector;
	private	SampleHandler	sampleChanged;
	private Action<	HostLatencyTracker>	ready;
	private Seldevel.Licensing.LicenseStatusMode	licenseMode;
	private Func<	bool>	enabledTest;
	private Func<	bool>	visibilityTest;
	private	bool	isActive;
	private	Action<	HostLatencyTracker>	activeChanged;
	private Seldevel.Controller.IHostEvents hostEvents;
	private	GraphAxis	axis;
	/// <summary>
	/// When set, ComputeResolution uses this instead of the stored resolution.
	/// </summary>
	public ResolutionProvider resolutionFunc;

	public	LatencyFilter Source() {
		return	this.source;
	}

	private void Source(	LatencyFilter	result ) {
		this.source	= result;
	}

	public	TaskQueue Scheduler() {
		return	this.scheduler;
	}

	public void Scheduler(	TaskQueue	result ) {
		this.scheduler	= result;
	}

	/// <summary>
	/// Lock-free subscription: builds the combined delegate from the value read, then swaps it in
	/// only if the field still holds that value, and retries on a concurrent change. Every
	/// Add/Remove pair here follows this pattern.
	/// </summary>
	public void AddErrorRaised(	ExceptionHandler	value ) {
		ExceptionHandler	v	= errorRaised;
		ExceptionHandler	tmp;
		do {
			tmp = v;
			ExceptionHandler	newValue	= (ExceptionHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref errorRaised, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveErrorRaised(	ExceptionHandler	value ) {
		ExceptionHandler	v	= errorRaised;
		ExceptionHandler	tmp;
		do {
			tmp = v;
			ExceptionHandler	newValue	= (ExceptionHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref errorRaised, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddBusyChanged( BoolHandler value ) {
		BoolHandler	v	= busyChanged;
		BoolHandler	tmp;
		do {
			tmp = v;
			BoolHandler	newValue	= (BoolHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref busyChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveBusyChanged( BoolHandler value ) {
		BoolHandler	v	= busyChanged;
		BoolHandler	tmp;
		do {
			tmp = v;
			BoolHandler	newValue	= (BoolHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref busyChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	/// <summary>
	/// Subscribes to the refreshed field, which RaiseRefreshed invokes; the overload taking
	/// Action&lt;HostLatencyTracker&gt; uses the ready field instead.
	/// </summary>
	public void AddReady( Action value ) {
		Action v	= refreshed;
		Action tmp;
		do {
			tmp = v;
			Action newValue	= (Action)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref refreshed, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveReady( Action value ) {
		Action v	= refreshed;
		Action tmp;
		do {
			tmp = v;
			Action newValue	= (Action)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref refreshed, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddHostChanged( IntHandler value ) {
		IntHandler	v	= hostChanged;
		IntHandler	tmp;
		do {
			tmp = v;
			IntHandler	newValue	= (IntHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref hostChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveHostChanged( IntHandler value ) {
		IntHandler	v	= hostChanged;
		IntHandler	tmp;
		do {
			tmp = v;
			IntHandler	newValue	= (IntHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref hostChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddValuesChanged( ChangeHandler value ) {
		ChangeHandler	v	= valuesChanged;
		ChangeHandler	tmp;
		do {
			tmp = v;
			ChangeHandler	newValue	= (ChangeHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref valuesChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveValuesChanged( ChangeHandler value ) {
		ChangeHandler	v	= valuesChanged;
		ChangeHandler	tmp;
		do {
			tmp = v;
			ChangeHandler	newValue	= (ChangeHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref valuesChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddScaleChanged( FloatHandler value ) {
		FloatHandler	v	= scaleChanged;
		FloatHandler	tmp;
		do {
			tmp = v;
			FloatHandler	newValue	= (FloatHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref scaleChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveScaleChanged( FloatHandler value ) {
		FloatHandler	v	= scaleChanged;
		FloatHandler	tmp;
		do {
			tmp = v;
			FloatHandler	newValue	= (FloatHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref scaleChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddLimitChanged( LimitHandler value ) {
		LimitHandler	v	= limitChanged;
		LimitHandler	tmp;
		do {
			tmp = v;
			LimitHandler	newValue	= (LimitHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref limitChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveLimitChanged( LimitHandler value ) {
		LimitHandler	v	= limitChanged;
		LimitHandler	tmp;
		do {
			tmp = v;
			LimitHandler	newValue	= (LimitHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref limitChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddCursorMoved( TimeHandler value ) {
		TimeHandler	v	= cursorMoved;
		TimeHandler	tmp;
		do {
			tmp = v;
			TimeHandler	newValue	= (TimeHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref cursorMoved, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveCursorMoved( TimeHandler value ) {
		TimeHandler	v	= cursorMoved;
		TimeHandler	tmp;
		do {
			tmp = v;
			TimeHandler	newValue	= (TimeHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref cursorMoved, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddLevelChanged( EventHandler<ushort> value ) {
		EventHandler<ushort>	v	= levelChanged;
		EventHandler<ushort>	tmp;
		do {
			tmp = v;
			EventHandler<ushort>	newValue	= (EventHandler<ushort>)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref levelChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveLevelChanged( EventHandler<ushort> value ) {
		EventHandler<ushort>	v	= levelChanged;
		EventHandler<ushort>	tmp;
		do {
			tmp = v;
			EventHandler<ushort>	newValue	= (EventHandler<ushort>)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref levelChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void AddUpdated( Action value ) {
		Action v	= updated;
		Action tmp;
		do {
			tmp = v;
			Action newValue	= (Action)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref updated, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveUpdated( Action value ) {
		Action v	= updated;
		Action tmp;
		do {
			tmp = v;
			Action newValue	= (Action)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref updated, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public Seldevel.Controller.ICollector Collector() {
		return	this.collector;
	}

	/// <summary>
	/// Marks comments stale so the next lookup reads them from the new collector.
	/// </summary>
	public void Collector( Seldevel.Controller.ICollector	value ) {
		this.collector	= value;
		this.commentsStale = true;
	}

	public void AddSampleChanged( SampleHandler value ) {
		SampleHandler	v	= sampleChanged;
		SampleHandler	tmp;
		do {
			tmp = v;
			SampleHandler	newValue	= (SampleHandler)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref sampleChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveSampleChanged( SampleHandler value ) {
		SampleHandler	v	= sampleChanged;
		SampleHandler	tmp;
		do {
			tmp = v;
			SampleHandler	newValue	= (SampleHandler)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref sampleChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	/// <summary>
	/// Subscribes to the ready field, invoked by RaiseReady with this tracker.
	/// </summary>
	public void AddReady( Action<	HostLatencyTracker> value ) {
		Action<	HostLatencyTracker> v	= ready;
		Action<	HostLatencyTracker> tmp;
		do {
			tmp = v;
			Action<	HostLatencyTracker> newValue	= (Action<	HostLatencyTracker>)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref ready, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveReady( Action<	HostLatencyTracker> value ) {
		Action<	HostLatencyTracker> v	= ready;
		Action<	HostLatencyTracker> tmp;
		do {
			tmp = v;
			Action<	HostLatencyTracker> newValue	= (Action<	HostLatencyTracker>)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref ready, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public	TrackerRecord Record() {
		return	this.record;
	}

	private void Record( TrackerRecord result ) {
		this.record	= result;
	}

	public	IHost Host() {
		return	this.host;
	}

	private void Host( IHost result ) {
		this.host	= result;
	}

	public	string CacheKey() {
		return	this.cacheKey;
	}

	private void CacheKey( string result ) {
		this.cacheKey	= result;
	}

	public Seldevel.Licensing.LicenseStatusMode LicenseMode() {
		return	this.licenseMode;
	}

	private void LicenseMode( Seldevel.Licensing.LicenseStatusMode result ) {
		this.licenseMode	= result;
	}

	/// <summary>
	/// Requires a collector; a null collector throws here.
	/// </summary>
	public bool IsCollecting() {
		return	this.Collector().GetStatus() == Seldevel.Controller.CollectorStatus.Running;
	}

	/// <summary>
	/// Uses the host's PreferredName when it has one and its HostName differs from the string table
	/// value; otherwise, with no host or when NetworkAddress.A accepts the address, a fixed string
	/// table text; otherwise the address as NetworkAddress.C formats it.
	/// </summary>
	public	string DisplayName() {
		if ( this.Host() != null && this.Host().PreferredName != null && this.Host().HostName != aoa.StringTable.BD() ) {
			return	this.Host().PreferredName;
		}
		else if ( this.Host() == null || NetworkAddress.A( this.Host().IPAddress ) ) {
			return aoa.StringTable.Bd();
		}
		return	NetworkAddress.C( this.Host().IPAddress );
	}

	public	int Level() {
		return	this.level;
	}

	/// <summary>
	/// Raises levelChanged with the level cast to ushort, so values outside 0..65535 wrap, then
	/// sampleChanged with the host.
	/// </summary>
	public void Level( int	value ) {
		if ( value != level ) {
			this.level = value;
			this.levelChanged?.Invoke( this, (ushort)( this.Level() ) );
			this.sampleChanged?.Invoke( this.Level(), this.Host() );
		}
	}

	public Func< bool> VisibilityTest() {
		return	this.visibilityTest;
	}

	public void VisibilityTest( Func< bool>	result ) {
		this.visibilityTest	= result;
	}

	public Func< bool> EnabledTest() {
		return	this.enabledTest;
	}

	public void EnabledTest( Func< bool>	result ) {
		this.enabledTest	= result;
	}

	/// <summary>
	/// Returns false when no visibility test has been assigned; IsEnabled behaves the same way.
	/// </summary>
	public bool IsVisible() {
		return	this.VisibilityTest()?.Invoke() ?? false;
	}

	public bool IsEnabled() {
		return	this.EnabledTest()?.Invoke() ?? false;
	}

	/// <summary>
	/// Requires Host() to be set; raises sampleChanged only when PreferredName differs from the
	/// last name applied.
	/// </summary>
	public void ApplyHostName() {
		if ( this.Host().PreferredName != preferredName ) {
			this.preferredName	= this.Host().PreferredName;
			this.sampleChanged?.Invoke( this.Level(), this.Host() );
		}
	}

	public	TimeSpan Duration2() {
		return	this.duration;
	}

	/// <summary>
	/// Raising valuesChanged here also wakes the worker through the handler Initialize registers.
	/// </summary>
	public void Duration3( TimeSpan	value ) {
		if ( value != duration ) {
			this.duration	= value;
			this.valuesChanged?.Invoke( this, this.EndTime(), this.Duration2() );
		}
	}

	/// <summary>
	/// A zero-tick end time, the default, is replaced by the current UTC clock, so the window then
	/// ends at the present moment.
	/// </summary>
	public	DateTime EndTime() {
		if ( this.endTime.Ticks > 0 ) {
			return	this.endTime;
		}
		else {
			return	Utils.Clock.UtcNow;
		}
	}

	/// <summary>
	/// Passes the raw field to handlers, not EndTime(), so a zero end time reaches them unchanged.
	/// </summary>
	public void EndTime( DateTime	value ) {
		if ( this.endTime != value ) {
			this.endTime = value;
			this.valuesChanged?.Invoke( this, this.endTime, this.duration );
		}
	}

	/// <summary>
	/// Falls back to the duration text alone when any record bound is DateTime.MinValue or
	/// MaxValue; otherwise it adds both bounds in local time, telling the formatter whether each is
	/// over a day old and whether the range is under one hour.
	/// </summary>
	public	string DescribeWindow() {
		if ( this.Record().e() == DateTime.MinValue || this.Record().e() == DateTime.MaxValue || this.Record().d() == DateTime.MinValue || this.Record().d() == DateTime.MaxValue ) {
			return	Seldevel.Utils.TimeSpanParser.ToDisplayString( this.Duration2() );
		}
		DateTime	t	= this.Record().e().ToLocalTime();
		DateTime	to	= this.Record().d().ToLocalTime();
		bool	size	= to - t < TimeSpan.FromHours( 1d );
		string	text	= (string)LatencyFilter.A( t, ( Utils.Clock.Now - t > TimeSpan.FromDays( 1d ) ), size );
		string	text2	= (string)LatencyFilter.A( to, ( Utils.Clock.Now - to > TimeSpan.FromDays( 1d ) ), size );
		string	text3	= Seldevel.Utils.TimeSpanParser.ToDisplayString( this.Duration2() ) + aoa.StringTable.BE() + text + aoa.StringTable.aE() + text2 + aoa.StringTable.Be();
		return	text3;
	}

	/// <summary>
	/// Keeps the window from starting more than 20% of its duration before the origin, and its end
	/// after the latest time. Example: duration 10 min, so the margin is 2 min; with origin 12:00
	/// and date 12:05, the start 11:55 is before 11:58, so the date becomes 12:08.
	/// </summary>
	public	DateTime ClampTime( DateTime	date ) {
		DateTime	beginTime	= date - this.Duration2();
		// The multiplication is done in float, so very long durations lose precision in the
		// margin.
		long	margin	= (long)( (float)this.Duration2().Ticks * 0.2f );
		DateTime	loadingMinTime	= this.OriginTime().AddTicks( -margin );
		if ( beginTime < loadingMinTime ) {
			date = loadingMinTime + this.Duration2();
		}
		// A LatestTime of DateTime.MinValue is treated as no upper limit.
		if ( date > this.LatestTime() && this.LatestTime() != DateTime.MinValue ) {
			date = this.LatestTime();
		}
		return	date;
	}

	/// <summary>
	/// If Rewind has put the record into state lp, it moves the record to lP and calls A(true),
	/// then jumps the window to the latest time.
	/// </summary>
	public void RefreshIfStale() {
		if ( this.Record().a() == TrackerRecord.aol.lp ) {
			this.Record().a( TrackerRecord.aol.lP );
			this.Record().A( true );
		}
		this.SeekToLatest();
	}

	/// <summary>
	/// When the end time changes, setting it raises valuesChanged; cursorMoved then gets EndTime(),
	/// which is the current clock if LatestTime is zero ticks.
	/// </summary>
	public void SeekToLatest() {
		this.EndTime( this.LatestTime() );
		this.cursorMoved?.Invoke( this.EndTime() );
	}

	public void RaiseValuesChanged() {
		this.valuesChanged?.Invoke( this, this.endTime, this.duration );
	}

	/// <summary>
	/// Start equals end minus duration.
	/// </summary>
	public	DateTime StartTime() {
		if ( this.EndTime() != DateTime.MinValue ) {
			return	this.EndTime() - this.Duration2();
		}
		return	DateTime.MinValue;
	}

	public	DateTime OriginTime() {
		return	this.originTime;
	}

	public void OriginTime( DateTime	result ) {
		this.originTime	= result;
	}

	public	DateTime LatestTime() {
		return	this.latestTime;
	}

	/// <summary>
	/// Raises limitChanged only on an actual change.
	/// </summary>
	public void LatestTime( DateTime	value ) {
		if ( this.latestTime != value ) {
			this.latestTime = value;
			this.limitChanged?.Invoke( value );
		}
	}

	public	int Divisions() {
		return	this.divisions;
	}

	/// <summary>
	/// Ignores zero, negative and unchanged values.
	/// </summary>
	public void Divisions( int	value ) {
		if ( value > 0 && this.divisions != value ) {
			this.divisions = value;
			this.valuesChanged?.Invoke( this, this.EndTime(), this.Duration2() );
		}
	}

	/// <summary>
	/// Converts a time into a fractional column position. Example: a window from 12:00 to 12:10
	/// with 60 divisions puts 12:05 at 300 / 600 × 60 = 30. An empty window returns 0 instead of
	/// dividing by zero.
	/// </summary>
	public double PositionOf( DateTime	value ) {
		if ( this.EndTime() == this.StartTime() ) {
			return 0.0;
		}
		return	( value - this.StartTime() ).TotalSeconds / ( this.EndTime() - this.StartTime() ).TotalSeconds * (double)( this.Divisions() );
	}

	/// <summary>
	/// Integer division: 10 minutes (6,000,000,000 ticks) over 60 divisions gives 100,000,000
	/// ticks, which is 10 s.
	/// </summary>
	public	long StepTicks() {
		return	this.Duration2().Ticks / (long)( this.Divisions() );
	}

	public float ComputeResolution() {
		return	this.resolutionFunc?.Invoke( this ) ?? this.Resolution();
	}

	public void RaiseScaleChanged() {
		this.scaleChanged?.Invoke( this.resolution );
	}

	public	float Resolution() {
		return	this.resolution;
	}

	/// <summary>
	/// Ignores 0 and unchanged values; any other change raises scaleChanged.
	/// </summary>
	public void Resolution( float value ) {
		if ( this.resolution != value && value != 0f ) {
			this.resolution = value;
			this.RaiseScaleChanged();
		}
	}

	public bool IsActive() {
		return	this.isActive;
	}

	public void IsActive( bool	value ) {
		if ( this.isActive != value ) {
			this.isActive	= value;
			this.activeChanged?.Invoke( this );
		}
	}

	/// <summary>
	/// Subscribes to activeChanged, which the IsActive setter invokes, not to the updated field
	/// used by the Action overload.
	/// </summary>
	public void AddUpdated( Action<	HostLatencyTracker> value ) {
		Action<	HostLatencyTracker> v	= activeChanged;
		Action<	HostLatencyTracker> tmp;
		do {
			tmp = v;
			Action<	HostLatencyTracker> newValue	= (Action<	HostLatencyTracker>)Delegate.Combine( tmp, value );
			v = Interlocked.CompareExchange( ref activeChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public void RemoveUpdated( Action<	HostLatencyTracker> value ) {
		Action<	HostLatencyTracker> v	= activeChanged;
		Action<	HostLatencyTracker> tmp;
		do {
			tmp = v;
			Action<	HostLatencyTracker> newValue	= (Action<	HostLatencyTracker>)Delegate.Remove( tmp, value );
			v = Interlocked.CompareExchange( ref activeChanged, newValue, tmp );
		} 
		while ( (object)v != (object)tmp);
	}

	public HostLatencyTracker() {
	}

	/// <summary>
	/// The key joins the collector id, a string table separator and the host id.
	/// </summary>
	public static string BuildKey( string collectorId, int hostId ) {
		return	collectorId + aoa.StringTable.BF() + hostId.ToString();
	}

	/// <summary>
	/// Re-reads this tracker's host name only when the collector still knows the host the event
	/// names.
	/// </summary>
	private void OnHostNameChanged( Seldevel.Model.IHostNameResolutionArgs hostNameResolutionArgs ) {
		if ( this.collector.GetHost( hostNameResolutionArgs.HostID ) != null ) {
			this.ApplyHostName();
		}
	}

	/// <summary>
	/// The order matters: the collector is set first because host events come from it, and endTime
	/// is assigned before the origin and latest times, which fall back to EndTime(). Fields are
	/// written directly so no change events fire during setup. Registering OnValuesChanged last
	/// makes every later window change wake the worker.
	/// </summary>
	public void Initialize( Seldevel.Controller.ICollector collector, Seldevel.Model.IHost host, ViewOptions options, TrackerRecord record, Seldevel.Licensing.LicenseStatusMode licenseStatus ) {
		this.Collector( collector );
		this.hostEvents	= this.Collector().GetHostEvents( host.HostID );
		this.hostEvents.HostNameChanged += this.OnHostNameChanged;
		this.Collector().CommentsChanged += this.OnCommentsChanged;
		this.LicenseMode( licenseStatus );
		this.Source( new LatencyFilter( this, options ) );
		this.Record( record );
		this.endTime	= this.Record().d();
		this.duration	= this.Record().E();
		this.CacheKey( BuildKey( collector.CollectorID, host.HostID) );
		this.Host( host );
		// -1 lets the first positive maximum in BuildColumns become the resolution.
		this.resolution	= -1f;
		this.originTime	= ( ( this.Record().c() != DateTime.MinValue ) ? this.Record().c() : this.EndTime() );
		this.latestTime	= ( ( this.Record().C() != DateTime.MinValue ) ? this.Record().C() : this.EndTime() );
		this.AddValuesChanged( new ChangeHandler( this.OnValuesChanged ) );
	}
	private void OnValuesChanged( HostLatencyTracker sender, DateTime time, TimeSpan timeSpan ) {
		this.SignalWake();
	}

	/// <summary>
	/// A second call does nothing; LongRunning asks the scheduler for a dedicated thread, since the
	/// loop blocks on the wake event.
	/// </summary>
	public	void Start() {
		if ( !this.started ) {
			this.started	= true;
			Task.Factory.StartNew( new Action( this.WorkerLoop ), TaskCreationOptions.LongRunning );
		}
	}

	/// <summary>
	/// Raising valuesChanged also wakes the worker, through OnValuesChanged.
	/// </summary>
	private void OnCommentsChanged( Seldevel.Controller.ICommentChangeArgs e ) {
		this.commentsStale = true;
		this.RaiseValuesChanged();
	}
	public void RaiseReady() {
		this.ready?.Invoke( this );
	}

	public void RaiseUpdated() {
		this.updated?.Invoke();
	}

	/// <summary>
	/// The event is auto-reset, so several signals before the worker waits again produce only one
	/// refresh.
	/// </summary>
	public void SignalWake() {
		this.wakeEvent.Set();
	}

	/// <summary>
	/// With no scheduler, the function runs at once on the calling thread and the timeout is
	/// ignored. The result comes back through the closure, so it stays default(T) if the queue
	/// returns without running the action.
	/// </summary>
	private T RunWithTimeout<T>( Func<T> function, TimeSpan timeout ) {
		TaskQueue	queue	= this.Scheduler();
		if (queue == null)
		{
			queue = ( action, time ) => action();
		}
		T	result	= default( T );
		queue.Invoke( () => result = function(), timeout );
		return	result;
	}

	/// <summary>
	/// Takes the snapshot and the store's SampleSet under one lock, so both describe the same store
	/// state and window.
	/// </summary>
	private Tuple<SampleSet, TrackerSnapshot> CaptureQuery() {
		lock (this.store.cY) {
			TrackerSnapshot	snapshot	= new TrackerSnapshot();
			snapshot.ItemCount( this.store.C() );
			snapshot.LastIndex( this.store.c() );
			snapshot.StartTicks( this.StartTime().Ticks );
			snapshot.EndTicks( this.EndTime().Ticks );
			snapshot.StepTicks( this.StepTicks() );
			snapshot.OriginTicks( this.OriginTime().Ticks );
			snapshot.LimitTicks( this.LatestTime().Ticks );
			snapshot.Divisions( this.Divisions() );
			snapshot.Span( this.Duration2() );
			snapshot.IsVisible( this.IsVisible() );
			snapshot.IsEnabled( this.IsEnabled() );
			return	Tuple.Create( this.store.A( this.Duration2(), this.Divisions(), this.IsVisible(), this.IsEnabled(), this.StartTime(), this.EndTime(), this.OriginTime(), this.LatestTime(), this.StepTicks() ), snapshot );
		}
	}

	/// <summary>
	/// RefreshSeries expects a scheduler that misses this 6-second limit to throw TimeoutException.
	/// </summary>
	private Tuple<SampleSet, TrackerSnapshot> QueryWithTimeout() {
		return	this.RunWithTimeout<Tuple<SampleSet, TrackerSnapshot>>( this.CaptureQuery, TimeSpan.FromSeconds( 6.0 ) );
	}

	/// <summary>
	/// The worker calls this with false and gives up on a timeout. With true, a timeout leads to
	/// the forced path below, which clears the store and captures again.
	/// </summary>
	public void RefreshSeries( bool waitForMutex ) {
		if ( this.Divisions() <= 0 ) {
			return;
		}
		Tuple<SampleSet, TrackerSnapshot> tuple	= null;
		try {
			tuple = this.QueryWithTimeout();
		} catch ( TimeoutException ) {
			if (!waitForMutex) {
				return;
			}
		}
		if ( tuple != null ) {
			SampleSet	item	= tuple.Item1;
			TrackerSnapshot	item2	= tuple.Item2;
			// Skips loading when the SampleSet's b() is true, when its from tick (A) is not before
			// its to tick (a), both read as such in LoadBuckets, or when nothing in the snapshot
			// changed.
			if ( item.b() || item.A() >= item.a() || !this.lastSnapshot.DiffersFrom( item2 ) ) {
				return;
			}
			this.LoadBuckets( item, item2 );
			this.lastSnapshot	= item2;
		}
		else if ( tuple == null && waitForMutex ) {
			lock (this.store.cY) {
				this.store.D();
				tuple = this.CaptureQuery();
			}
			this.LoadBuckets( tuple.Item1, tuple.Item2 );
			this.lastSnapshot = tuple.Item2;
		}
	}

	/// <summary>
	/// Names its task context, then sleeps until woken. It stops on cancellation or when the
	/// collector is closed. AppException and OperationCanceledException end the loop silently; any
	/// other exception goes to errorRaised and also ends the loop.
	/// </summary>
	private void WorkerLoop()
	{
		TaskContext.A( aoa.StringTable.Bf() );
		
		try {
			while (true) {
				this.wakeEvent.WaitOne();
				if (this.cancellation.IsCancellationRequested || this.Collector().GetStatus() == Seldevel.Controller.CollectorStatus.Closed) {
					return;
				}
				this.RefreshSeries( false );
			}
		} catch (AppException ) {
		} catch (OperationCanceledException ) {
		} catch (Exception e) {
			if ( this.errorRaised != null) {
				this.errorRaised( e );
			}
		}
	}

	/// <summary>
	/// Data already held is kept while the requested range stays within five spans of the window.
	/// Example: a 10-minute window from 12:00 to 12:10 gives bounds 11:10 to 13:00. Outside those
	/// bounds the store is reloaded for the window plus padding.
	/// </summary>
	private void LoadBuckets( SampleSet queryParameters, TrackerSnapshot newQueryValues ) {
		this.busyChanged?.Invoke( true );
		DateTime	from	= new DateTime( queryParameters.A(), DateTimeKind.Utc );
		DateTime	to	= new DateTime( queryParameters.a(), DateTimeKind.Utc );
		long	margin	= newQueryValues.Span().Ticks * 5;
		long	lowerBound	= newQueryValues.StartTicks() - margin;
		long	upperBound	= newQueryValues.EndTicks() + margin;
		if ( this.Collector().GetStatus() == Seldevel.Controller.CollectorStatus.Closed ) {
			return;
		}
		bool	reset	= false;
		IDataPointBuckets	buckets;
		if ( from.Ticks < lowerBound || to.Ticks > upperBound )
		{
			reset = true;
			// Padding is a fifth of the window, rounded down to whole steps. Example: a 600 s
			// window with 10 s steps pads by 120 s on each side.
			long padding = (newQueryValues.EndTicks() - newQueryValues.StartTicks()) / 5;
			padding -= ( padding % newQueryValues.StepTicks() );
			from = new DateTime( newQueryValues.StartTicks() - padding );
			to = new DateTime( newQueryValues.EndTicks() + padding );
			// Resetting these marks the snapshot as not matching any earlier load.
			newQueryValues.LastIndex( long.MinValue );
			newQueryValues.ItemCount( long.MinValue );
		}
		// Fetched outside the lock, so readers of the store are not blocked during the collector
		// call.
		buckets = this.Collector().GetDataPointBuckets(this.Host().HostID, from, to, newQueryValues.StepTicks(), newQueryValues.IsVisible());
		lock (this.store.cY) {
			// Compared against the divisions, span and visibility saved at the end of the previous
			// load; a mismatch means the old buckets use another step, so they are all discarded.
			if ( reset || this.store.a() != newQueryValues.Divisions() || this.store.A() != newQueryValues.Span() || this.store.B() != newQueryValues.IsVisible() ) {
				this.store.D();
			}
			else {
				// Keeps one entry at or below lowerBound, the one SeriesHelper.a picks by key, and
				// drops older keys; then it drops keys past upperBound.
				KeyValuePair<long, IDataPointBucket> boundary	= SeriesHelper.a( this.store.cY.Where( entry => entry.Key <= lowerBound ), entry => entry.Key );
				while ( this.store.cY.Count > 0 && this.store.cY.Keys[ 0 ] < lowerBound && this.store.cY.Keys[ 0 ] != boundary.Key) {
					this.store.cY.RemoveAt( 0 );
				}
				while ( this.store.cY.Count > 0 && this.store.cY.Keys[ this.store.cY.Count - 1 ] > upperBound ) {
					this.store.cY.RemoveAt( this.store.cY.Count - 1 );
				}
			}
			if (buckets != null) {
				foreach (IDataPointBucket bucket in buckets.Points)
				{
					// Each bucket is keyed back from the range end by its unit number. Example:
					// with to at 12:12:00, a 10 s step and unit 3, the key is 12:11:30. An
					// existing key is overwritten.
					long offset = newQueryValues.StepTicks() * bucket.UnitNumber;
					DateTime	key	= to - TimeSpan.FromTicks( offset );
					this.store.cY[key.Ticks] = bucket;
				}
			}
			// Records the first and last stored keys, or long.MinValue when the store is empty, so
			// the next snapshot comparison reflects what was actually loaded.
			newQueryValues.ItemCount( ( this.store.cY.Count == 0 ) ? long.MinValue : this.store.cY.Keys[ 0 ] );
			newQueryValues.LastIndex( ( this.store.cY.Count == 0 ) ? long.MinValue : this.store.cY.Keys[ this.store.cY.Count - 1 ] );
			this.store.a( newQueryValues.IsEnabled() );
			this.store.A( newQueryValues.IsVisible() );
			this.store.A( newQueryValues.Divisions() );
			this.store.A( newQueryValues.Span() );
		}
		// Completion events fire only while the collector is still open.
		if (this.Collector().GetStatus() != Seldevel.Controller.CollectorStatus.Closed)
		{
			this.busyChanged?.Invoke( false );
			this.hostChanged?.Invoke( this.Host().HostID );
		}
	}

	/// <summary>
	/// Builds Divisions + 2 columns, walking right to left: stored buckets that fall within one
	/// column are merged, gaps get special values, and a smoothing pass follows. Returns an empty
	/// array when the store is empty or the end time is MinValue. It may also update Resolution,
	/// which raises scaleChanged.
	/// </summary>
	public	ChartColumn[] BuildColumns() {
		float	maxLatency	= 0f;
		lock (this.store.cY) {
			if ( this.EndTime() == DateTime.MinValue || this.store.cY.Count == 0 ) {
				return new ChartColumn[ 0 ];
			}
			int count = this.Divisions() + 2;
			if ( this.columns == null || this.columns.Length != count ) {
				this.columns = new ChartColumn[ count ];
			}
			for (int i = 0; i < this.columns.Length; i++) {
				ChartColumn	column	= this.columns[ i ];
				if ( column == null ) {
					column	= new ChartColumn();
					this.columns[ i ] = column;
				}
				else {
					column.J();
				}
			}
			long step = this.StepTicks();
			if ( this.store.cY.Keys.Count == 0 ) {
				return	this.columns;
			}
			int lastIndex = count - 1;
			long keyTicks = this.TicksAtIndexFrom( lastIndex, step );
			// A negative result is the complement of the insertion point, binary-search style; it
			// is clamped to the last key when it points past the end.
			int keyIndex = SortedIndex.A( this.store.cY.Keys, keyTicks );
			if ( keyIndex < 0 ) {
				keyIndex = ~keyIndex;
				if ( keyIndex == this.store.cY.Keys.Count ) {
					keyIndex--;
				}
			}
			keyTicks = this.store.cY.Keys[ keyIndex ];
			IDataPointBucket	bucket	= this.store.cY.Values[ keyIndex ];
			int startTraceIndex = -1;
			for ( int index = count - 1; index >= 0; index-- ) {
				ChartColumn	column	= this.columns[ index ];
				long columnStart = this.TicksAtIndexFrom( index, step );
				long columnEnd = columnStart + step;
				List<IDataPointBucket> list	= new List<IDataPointBucket>();
				// Moves left through keys that still start inside this column, collecting those
				// that begin before the column's end; bucket is left at the earliest such key.
				while ( keyIndex > 0 && this.store.cY.Keys[ keyIndex - 1 ] >= columnStart ) {
					if ( keyTicks < columnEnd ) {
						list.Add( bucket );
					}
					keyIndex--;
					bucket	= this.store.cY.Values[ keyIndex ];
					keyTicks = this.store.cY.Keys[ keyIndex ];
				}
				if ( list.Count > 0 ) {
					// Counts are summed, and average and jitter are weighted by LatencyCount.
					// Example: 2 samples averaging 10 plus 6 averaging 20 give 8 samples with an
					// average of 2/8 × 10 + 6/8 × 20 = 17.5.
					DataPointBucket	merged	= new DataPointBucket();
					merged.LatencyCount	= bucket.LatencyCount + ( from item in list
select item.LatencyCount ).Sum();
					merged.LostPacketCount	= bucket.LostPacketCount + ( from item in list
select item.LostPacketCount ).Sum();
					merged.AverageLatency	= (float)bucket.LatencyCount / (float)merged.LatencyCount * bucket.AverageLatency;
					merged.AverageLatency += list.Sum( item => (float)item.LatencyCount / (float)merged.LatencyCount * item.AverageLatency );
					merged.Jitter = (float)bucket.LatencyCount / (float)merged.LatencyCount * bucket.Jitter;
					merged.Jitter += list.Sum( item => (float)item.LatencyCount / (float)merged.LatencyCount * item.Jitter );
					merged.IsStartTrace	= list.Any( item => item.IsStartTrace );
					merged.FirstLatency = bucket.FirstLatency;
					merged.LatencyMinimum	= Math.Min( bucket.LatencyMinimum, ( from item in list
select item.LatencyMinimum ).Min() );
					merged.LatencyMaximum	= Math.Max( bucket.LatencyMaximum, ( from item in list
select item.LatencyMaximum ).Max() );
					bucket = merged;
				}
				// The nearest key is before this column, so the column stays unfilled.
				if ( keyTicks < columnStart ) {
					continue;
				}
				// A start-trace bucket remembered from the column to the right calls A(true) on
				// that column once a different key is reached.
				if ( startTraceIndex > -1 && startTraceIndex != keyIndex && index < count - 1 ) {
					this.columns[ index + 1 ].A( true );
					startTraceIndex = -1;
				}
				// The bucket's period does not cover the column start, so the column is left of
				// the data. At the first key the column gets fixed values. Otherwise it gets
				// either only A(true), for a start-trace bucket, or the route fields with
				// FirstLatency and a count of 1.
				if ( columnStart < keyTicks - bucket.Period ) {
					if ( keyIndex == 0 ) {
						column.A( true );
						column.A( FloatSentinels.jm );
						column.A( index );
						column.bX = true;
						continue;
					}
					if ( bucket.IsStartTrace ) {
						column.A( true );
					}
					else {
						column.A( bucket.RouteBitMask );
						column.A( bucket.RouteHostLatencies );
						column.a( bucket.RouteHostSentCount );
						column.A( bucket.RouteHostLostCount );
						column.A( bucket.RouteLength );
						column.A( bucket.FirstLatency );
						column.C( bucket.Jitter );
						column.a( 1 );
						column.B( FloatSentinels.A( bucket.FirstLatency ) ? 1 : 0 );
						column.A( bucket.FirstIsNotParticipating );
					}
					startTraceIndex = -1;
				}
				else {
					column.A( bucket.RouteBitMask );
					column.A( bucket.RouteLength );
					column.A( bucket.RouteHostLatencies );
					column.a( bucket.RouteHostSentCount );
					column.A( bucket.RouteHostLostCount );
					column.A( bucket.AverageLatency );
					column.C( bucket.Jitter );
					column.a( bucket.LatencyCount );
					column.B( bucket.LostPacketCount );
					column.A( bucket.HasNotParticipating );
					startTraceIndex = (bucket.IsStartTrace ? keyIndex : (-1));
				}
				column.B( bucket.LatencyMinimum );
				column.b( bucket.LatencyMaximum );
				column.A( index );
				column.bX = true;
				// maxLatency follows the largest a() of the filled columns and sets the scale
				// below.
				if ( column.a() > maxLatency ) {
					maxLatency = column.a();
				}
			}
			// For each filled column, a() and D() are lowered toward non-negative neighbour
			// values. The right-hand neighbour also has to pass the NaN-or-smaller checks against
			// B() and d(), and for D() its I() must be true.
			for (int j = 0; j < this.columns.Length; j++) {
				ChartColumn	column	= this.columns[ j ];
				if ( !column.bX) {
					continue;
				}
				ChartColumn	next	= ( ( j + 1 < this.columns.Length ) ? this.columns[ j + 1 ] : null );
				ChartColumn	previous	= ( ( j > 0 ) ? this.columns[ j - 1 ] : null );
				if ( previous != null ) {
					if ( column.a() > previous.a() && previous.a() >= 0f ) {
						column.a( previous.a() );
					}
					if ( column.D() > previous.D() && previous.D() >= 0f ) {
						column.c( previous.D() );
					}
				}
				if ( next != null ) {
					if ( column.a() > next.a() && next.a() >= 0f && ( float.IsNaN( column.B() ) || next.a() < column.B() ) ) {
						column.a( next.a() );
					}
					if ( column.D() > next.D() && next.D() >= 0f && ( float.IsNaN( column.d() ) || next.D() < column.d() ) && next.I() ) {
						column.c( next.D() );
					}
				}
			}
			// Rounds the maximum up to a readable scale: 0.123 to 0.13, 2.34 to 2.4, 7.2 to 8, and
			// 37 to 40 + 10 = 50.
			if ( maxLatency < 0.2 ) {
				maxLatency = (float)Math.Ceiling( maxLatency * 100f ) / 100f;
			}
			else if ( maxLatency < 4f ) {
				maxLatency = (float)Math.Ceiling( maxLatency * 10f ) / 10f;
			}
			else if ( maxLatency < 10f ) {
				maxLatency = (float)Math.Ceiling( (double)maxLatency );
			}
			else {
				maxLatency = (float)Math.Ceiling( maxLatency / 10f ) * 10f + 10f;
			}
			// The scale grows at once but shrinks only when more than 15% too large. Example: at
			// 50, a new maximum of 40 (20% lower) is applied, while 45 (10% lower) is not.
			if ( maxLatency > this.Resolution() ) {
				this.Resolution( maxLatency );
			}
			else if ( (this.Resolution() - maxLatency) / this.Resolution() > 0.15 ) {
				this.Resolution( maxLatency );
			}
			return	this.columns;
		}
	}

	/// <summary>
	/// Cached by height and scale. It picks a tick step of 1, 2, 2.5, 5 or 7.5 (times a power of
	/// ten) aiming for one tick per 30 px, at most 10. Example: scale 50 at height 300 gives a step
	/// of 5, spacing 30 px and positions 270 down to 30; position 0 is dropped by the 10 px limit.
	/// </summary>
	public GraphAxis BuildAxis( DisplaySettings settings, double height ) {
		float	maxValue	= this.ComputeResolution();
		if ( this.axisHeight == height && this.axisResolution == maxValue ) {
			return	this.axis;
		}
		this.axisResolution = maxValue;
		this.axisHeight	= height;
		List<float>	list	= new List<float>();
		double tickCount = height / 30.0;
		if ( tickCount > 10.0 ) {
			tickCount = 10.0;
		}
		double step = (double)maxValue / tickCount;
		// The step is rounded to two significant digits: the exponent is the nearest power of ten,
		// and the mantissa is brought into the range 10 to 100 before it is snapped upward.
		int exponent = (int)Math.Round( Math.Log10( step ) );
		int mantissa = (int)Math.Round( step / Math.Pow( 10.0, exponent - 1 ) );
		if ( mantissa < 10 ) {
			mantissa *= 10;
			exponent--;
		}
		mantissa = ( ( mantissa <= 10 ) ? 10 : ( ( mantissa <= 20 ) ? 20 : ( ( mantissa <= 25 ) ? 25 : ( ( mantissa <= 50 ) ? 50 : ( ( mantissa <= 75 ) ? 75 : 100 ) ) ) ) );
		step = Math.Round( (double)mantissa / 10.0, 2 ) * Math.Pow( 10.0, exponent );
		tickCount = Math.Round( (double)maxValue / step );
		double spacing = height / ( (double)maxValue / step );
		for (int i = 1; i <= tickCount; i++) {
			float position = (float)( height - i * spacing );
			if ( position > 10f ) {
				list.Add( position );
			}
		}
		this.axis = new GraphAxis();
		this.axis.Values( list );
		this.axis.Scale( (float)step );
		// For steps below 1, decimals starts at -exponent and grows until the step times
		// 10^decimals is whole, up to 10; the label is built from that count.
		if (exponent < 0) {
			int decimals	= -exponent;
			for ( ; Math.Round( step * Math.Pow( 10.0, decimals ) ) != step * Math.Pow( 10.0, decimals ) && decimals < 10; decimals++ ) {
			}
			this.axis.Label( aoa.StringTable.BG() + decimals.ToString() + aoa.StringTable.Bg() );
		}
		return	this.axis;
	}

	/// <summary>
	/// Example: value 25, begin 0, unit 10 gives 3 here and 2 from CountStepsFloor. Offsets before
	/// begin truncate toward zero, so -5 gives 0.
	/// </summary>
	public int CountStepsCeil( long value, long beginTime, long timeUnit ) {
		return	(int)( (value - beginTime + timeUnit - 1) / timeUnit );
	}

	public int CountStepsFloor( long value, long beginTime, long timeUnit ) {
		return (int)((value - beginTime) / timeUnit);
	}
	public int IndexOfTicks( long value ) {
		return this.CountStepsFloor(value, this.StartTime().Ticks, this.StepTicks());
	}

	public int IndexOfTime( DateTime value ) {
		return this.IndexOfTicks( value.Ticks );
	}

	public DateTime TimeAtIndex( int value ) {
		return this.StartTime() + TimeSpan.FromTicks( (long)( value ) * this.StepTicks() );
	}

	public long TicksAtIndex( int value ) {
		return this.StartTime().Ticks + (long)( value ) * this.StepTicks();
	}

	/// <summary>
	/// sampleTime is used only by LocalTimeFormatter.A to derive the base; the step added per index
	/// is still StepTicks().
	/// </summary>
	public long TicksAtIndexFrom( int value, long sampleTime ) { 
		return LocalTimeFormatter.A(this.StartTime(), sampleTime).Ticks + (long)( value ) * this.StepTicks();
	}

	/// <summary>
	/// Puts the record into state lp, which RefreshIfStale later checks, and passes the time to the
	/// record's b().
	/// </summary>
	public void Rewind( DateTime	value ) {
		this.Record().a( TrackerRecord.aol.lp );
		this.Record().b( value );
	}

	/// <summary>
	/// Removes stored keys at or after the given time, starting from the last; returns whether
	/// anything was removed.
	/// </summary>
	public bool TrimAfter( DateTime value ) {
		bool result = false;
		lock (this.store.cY) {
			while (this.store.cY.Count > 0 && (this.store.cY.Keys[this.store.cY.Count - 1] >= value.Ticks)) {
				this.store.cY.RemoveAt(this.store.cY.Count - 1);
				result = true;
			}
		}
		return result;
	}

	public IComment FindCommentNearMinutes( DateTime Date, double AcceptableMatchTimeMin, bool UpdateComments = true ) {
		return this.FindCommentNear(Date, TimeSpan.FromMinutes(AcceptableMatchTimeMin), UpdateComments);
	}
	/// <summary>
	/// Returns the first comment in list order whose distance from Date is within the tolerance,
	/// not necessarily the closest one. Pass false to skip refetching stale comments.
	/// </summary>
	public IComment FindCommentNear( DateTime Date, TimeSpan AcceptableMatchTime, bool UpdateComments = true ) {
		IComment result = null;
		if (this.commentsStale & UpdateComments) {
			this.comments = this.Collector().GetComments();
			this.commentsStale = false;
		}
		for (int i = 0; i < this.comments.Count; i++) {
			if ((Date - this.comments[i].Date).Duration() <= AcceptableMatchTime) {
				result = this.comments[i];
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns a new list holding only the comments inside the current window, bounds included.
	/// </summary>
	public List<IComment> GetComments2( bool UpdateComments = true ) {
		if (this.commentsStale & UpdateComments) {
			this.comments = this.Collector().GetComments();
			this.commentsStale = false;
		}
		return ( from comment in this.comments
where this.IsCommentInWindow( comment )
select comment ).ToList<IComment>();
	}

	/// <summary>
	/// Accepts indexes 0 to Divisions. It rebuilds the columns, so it can change Resolution. It
	/// returns null when no filled column has that index or its I() is false. The text differs for
	/// c() equal to 1, above 1, or otherwise, and H() &gt; 0 adds one more line.
	/// </summary>
	public string DescribeColumn( DateTime DataPointDateTime, int SortedPointsIndex)
	{
		if (SortedPointsIndex < 0 || SortedPointsIndex > this.Divisions())
		{
			return null;
		}
		ChartColumn	found	= null;
		ChartColumn[] array	= this.BuildColumns();
		for (int i = 0; i < array.Length; i++) {
			ChartColumn	column	= array[ i ];
			if ( column.A() == SortedPointsIndex ) {
				found	= column;
				break;
			}
		}
		if ( found == null || !found.I() ) {
			return	null;
		}
		string format	= aoa.StringTable.ac();
		StringBuilder stringBuilder	= new StringBuilder( aoa.StringTable.BH() + DataPointDateTime.ToLocalTime().ToString() + aoa.StringTable.p() );
		if ( found.c() == 1 ) {
			if ( found.a() > 0f ) {
				stringBuilder.Append( Environment.NewLine + aoa.StringTable.Bh() + Math.Round( (double)found.a(), 2 ).ToString() + aoa.StringTable.BI() );
			}
		}
		else if ( found.c() > 1 ) {
			stringBuilder.Append( Environment.NewLine + aoa.StringTable.Bi() + found.c().ToString() + Environment.NewLine + aoa.StringTable.BJ() + Math.Round( (double)found.a(), 2 ).ToString() + aoa.StringTable.BI() + format + aoa.StringTable.Bj() + Math.Round( (double)found.b(), 2 ).ToString() + aoa.StringTable.BI() + format + aoa.StringTable.BK() + Math.Round( (double)found.C(), 2 ).ToString() + aoa.StringTable.BI() );
		}
		else {
			stringBuilder.Append( Environment.NewLine + aoa.StringTable.Bk() );
		}
		if ( found.H() > 0 ) {
			stringBuilder.Append( Environment.NewLine + aoa.StringTable.BL() + Math.Round( (double)found.i(), 2 ).ToString() + aoa.StringTable.Bl() );
		}
		return	stringBuilder.ToString();
	}

	public void RaiseRefreshed() {
		this.refreshed?.Invoke();
	}

	/// <summary>
	/// Cancel must come before Set: the worker wakes, sees the cancellation and returns instead of
	/// refreshing and blocking again. Removing a new ChangeHandler works because delegates with the
	/// same target and method compare equal.
	/// </summary>
	public	void Dispose() {
		this.hostEvents.HostNameChanged -= this.OnHostNameChanged;
		this.Collector().CommentsChanged -= this.OnCommentsChanged;
		this.RemoveValuesChanged( new ChangeHandler( this.OnValuesChanged ) );
		this.cancellation.Cancel();
		this.wakeEvent.Set();
	}

	private bool IsCommentInWindow( IComment comment ) {
		if (comment.Date <= this.EndTime()) {
			return comment.Date >= this.StartTime();
		}
		return false;
	}

	/// <summary>
	/// Window and store values captured together by CaptureQuery; a new instance holds all zeros,
	/// so it differs from nearly any real snapshot.
	/// </summary>
	public class TrackerSnapshot {
		private long itemCount;
		private long lastIndex;
		private long startTicks;
		private long endTicks;
		private long stepTicks;
		private long originTicks;
		private long limitTicks;
		private int divisions;
		private TimeSpan span;
		private bool isVisible;
		private bool isEnabled;

		#region Properties
		public long ItemCount() {
			return	this.itemCount;
		}

		public void ItemCount( long	result ) {
			this.itemCount	= result;
		}

		public long LastIndex() {
			return	this.lastIndex;
		}

		public void LastIndex( long	result ) {
			this.lastIndex	= result;
		}

		public long StartTicks() {
			return	this.startTicks;
		}

		public void StartTicks( long	result ) {
			this.startTicks	= result;
		}

		public long EndTicks() {
			return	this.endTicks;
		}

		public void EndTicks( long	result ) {
			this.endTicks	= result;
		}

		public long StepTicks() {
			return	this.stepTicks;
		}

		public void StepTicks( long	result ) {
			this.stepTicks	= result;
		}

		public long OriginTicks() {
			return	this.originTicks;
		}

		public void OriginTicks( long	result ) {
			this.originTicks	= result;
		}

		public long LimitTicks() {
			return	this.limitTicks;
		}

		public void LimitTicks( long	result ) {
			this.limitTicks	= result;
		}

		public int Divisions() {
			return	this.divisions;
		}

		public void Divisions( int	result ) {
			this.divisions	= result;
		}

		public TimeSpan Span() {
			return	this.span;
		}

		public void Span( TimeSpan	result ) {
			this.span	= result;
		}

		public bool IsVisible() {
			return	this.isVisible;
		}

		public void IsVisible( bool	result ) {
			this.isVisible	= result;
		}

		public bool IsEnabled() {
			return	this.isEnabled;
		}

		public void IsEnabled( bool	result ) {
			this.isEnabled	= result;
		}
		#endregion

		/// <summary>
		/// Span is not compared.
		/// </summary>
		public bool DiffersFrom( TrackerSnapshot compare ) {
			return	this.ItemCount() != compare.ItemCount() || this.LastIndex() != compare.LastIndex() || this.StartTicks() != compare.StartTicks() || this.EndTicks() != compare.EndTicks() || this.StepTicks() != compare.StepTicks() || this.OriginTicks() != compare.OriginTicks() || this.LimitTicks() != compare.LimitTicks() || this.Divisions() != compare.Divisions() || this.IsVisible() != compare.IsVisible() || this.IsEnabled() != compare.IsEnabled();
		}
	}

	/// <summary>
	/// Tick positions, step and label produced by BuildAxis; the label keeps its string table
	/// default unless the step is below 1.
	/// </summary>
	public class GraphAxis {
		private List<float> values;
		private float scale;
		private string label;

		#region Properties
		public List<float> Values() {
			return	this.values;
		}

		public void Values( List<float>	result ) {
			this.values	= result;
		}

		public float Scale() {
			return	this.scale;
		}

		public void Scale( float	result ) {
			this.scale	= result;
		}

		public string Label() {
			return	this.label;
		}

		public void Label( string	result ) {
			this.label	= result;
		}
		#endregion

		public GraphAxis() {
			this.Label( aoa.StringTable.cW() );
		}
	}

}

}
