using System;
using Seldevel.Model;

namespace a {

/// <summary>
/// One column of a latency graph, filled from the buckets that fall into its step. The smoothed
/// latency and the second jitter value start as the bucket's and are then smoothed against the
/// neighbouring columns; the column's own latency and jitter stay as the bucket gave them.
/// </summary>
public class ChartColumn {
	public	bool	bX;
	private	int	index;
	private	bool	lineBreak;
	private	float	latency;
	private	float	smoothedLatency;
	private	float	minimum;
	private	float	maximum;
	private	float	jitter;
	private	float	smoothedJitter;
	private	int	latencyCount;
	private	int	lostCount;
	private	ulong	routeBitMask;
	private	byte	routeLength;
	private	float[]	routeHostLatencies;
	private	int[]	routeHostSentCount;
	private	int[]	routeHostLostCount;

	public ChartColumn() {
		this.J();
	}

	/// <summary>
	/// Empties the column: no index, no samples, the "no data" latency and no minimum, maximum or
	/// jitter.
	/// </summary>
	public void J() {
		this.bX	= false;
		this.index	= -1;
		this.lineBreak	= false;
		this.latency	= FloatSentinels.jm;
		this.smoothedLatency	= FloatSentinels.jm;
		this.smoothedJitter	= FloatSentinels.jm;
		this.minimum	= float.NaN;
		this.maximum	= float.NaN;
		this.jitter	= float.NaN;
		this.latencyCount	= 0;
		this.lostCount	= 0;
		this.routeBitMask	= 0;
		this.routeLength	= 0;
		this.routeHostLatencies	= null;
		this.routeHostSentCount	= null;
		this.routeHostLostCount	= null;
	}

	public	int A() {
		return	this.index;
	}

	public void A( int value ) {
		this.index	= value;
	}

	/// <summary>
	/// Breaks the line before this column: a trace starts here or the host takes no part.
	/// </summary>
	public void A( bool value ) {
		this.lineBreak	= value;
	}

	/// <summary>
	/// Sets the latency and starts the smoothed latency at the same value.
	/// </summary>
	public void A( float value ) {
		this.latency	= value;
		this.smoothedLatency	= value;
	}

	public	float a() {
		return	this.latency;
	}

	public void a( float value ) {
		this.smoothedLatency	= value;
	}

	public	float B() {
		return	this.minimum;
	}

	public void B( float value ) {
		this.minimum	= value;
	}

	public	float b() {
		return	this.maximum;
	}

	public void b( float value ) {
		this.maximum	= value;
	}

	public	float C() {
		return	this.jitter;
	}

	/// <summary>
	/// Sets the jitter and starts the smoothed jitter at the same value.
	/// </summary>
	public void C( float value ) {
		this.jitter	= value;
		this.smoothedJitter	= value;
	}

	public	float D() {
		return	this.smoothedJitter;
	}

	public void c( float value ) {
		this.smoothedJitter	= value;
	}

	public	float d() {
		return	this.jitter;
	}

	public	int c() {
		return	this.latencyCount;
	}

	public void a( int value ) {
		this.latencyCount	= value;
	}

	public	int H() {
		return	this.lostCount;
	}

	public void B( int value ) {
		this.lostCount	= value;
	}

	/// <summary>
	/// Lost samples in percent of all samples, received and lost.
	/// </summary>
	public	float i() {
		return	this.I() ? this.lostCount * 100f / ( this.latencyCount + this.lostCount ) : 0f;
	}

	/// <summary>
	/// True when the column holds samples, received or lost.
	/// </summary>
	public	bool I() {
		return	this.latencyCount + this.lostCount > 0;
	}

	public void A( ulong value ) {
		this.routeBitMask	= value;
	}

	public void A( byte value ) {
		this.routeLength	= value;
	}

	public void A( float[] value ) {
		this.routeHostLatencies	= value;
	}

	public void a( int[] value ) {
		this.routeHostSentCount	= value;
	}

	public void A( int[] value ) {
		this.routeHostLostCount	= value;
	}
}

}
