/*
 * Counts the items of any non-generic sequence, reading ICollection.Count when the sequence has
 * one and otherwise enumerating it to the end.
 */
using System.Collections;
using System.Collections.Generic;

public static class EnumerableCountExtension {

	public static int Count(this IEnumerable value) {
		ICollection collectionObject = value as ICollection;
		if (null != collectionObject)
			return collectionObject.Count;
		int count = 0;
		IEnumerator e = value.GetEnumerator();
		if (null != e) {
			while (e.MoveNext())
				++count;
		}
		return count;
	}
}
