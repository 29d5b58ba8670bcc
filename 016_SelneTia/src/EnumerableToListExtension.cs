/*
 * Returns the source itself when it is already a List, so changes to the result also change the
 * source; otherwise returns a new copy.
 */
using System.Collections.Generic;

public static class EnumerableToListExtension
{
	public static List<T> ToList<T>(this IEnumerable<T> value)
	{
		return value as List<T> ?? new List<T>(value);
	}
}
