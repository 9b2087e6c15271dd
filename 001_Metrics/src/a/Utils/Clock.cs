/*
 * Exposes the current UTC and local time as static properties.
 */
using System;

namespace a.Utils {

public static class Clock {
	public static DateTime UtcNow => DateTime.UtcNow;

	public static DateTime Now => DateTime.Now;
}

}
