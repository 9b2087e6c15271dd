using System;
using System.Collections.Generic;
using System.Linq;

namespace a {

public static class SeriesHelper {
	/// <summary>
	/// The element with the largest key, or the default when there is none.
	/// </summary>
	public static T a<T>( IEnumerable<T> items, Func<T, long> key ) {
		return	items.OrderByDescending( key ).FirstOrDefault();
	}
}

public static class SortedIndex {
	/// <summary>
	/// The index of the value in the sorted keys, or the complement of its insertion point when
	/// it is absent.
	/// </summary>
	public static int A( IList<long> keys, long value ) {
		int	low	= 0;
		int	high	= keys.Count - 1;
		while ( low <= high ) {
			int	middle	= low + ( high - low ) / 2;
			if ( keys[ middle ] == value ) {
				return	middle;
			}
			if ( keys[ middle ] < value ) {
				low	= middle + 1;
			}
			else {
				high	= middle - 1;
			}
		}
		return	~low;
	}
}

}
