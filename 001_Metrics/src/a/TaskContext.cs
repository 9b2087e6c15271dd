using System;
using System.Threading;

namespace a {

/// <summary>
/// Runs an action within a timeout, on whatever thread the queue chooses.
/// </summary>
public delegate void TaskQueue( Action action, TimeSpan timeout );

public static class TaskContext {
	/// <summary>
	/// Names the current thread; a thread keeps the first name it is given.
	/// </summary>
	public static void A( string name ) {
		if ( Thread.CurrentThread.Name == null ) {
			Thread.CurrentThread.Name	= name;
		}
	}
}

}
