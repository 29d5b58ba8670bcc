/*
 * Static helpers for enums, sequences, collections, dictionaries, lists, strings and numbers, plus
 * setters that report whether a value changed. The list helpers change the list passed in, while
 * MergeLeft builds a new dictionary and leaves its inputs as they are.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Core.Extensions.Unity;

namespace SelneTia.JalraTo.Core.Extensions.CSharp
{
	public static class CSharpExtensions
	{
		public static IEnumerable<T> GetEnumValues<T>() where T : struct
		{
			// Only enum types have System.Enum as their direct base type, so structs such as int
			// are rejected here.
			if (typeof(T).BaseType != typeof(Enum))
			{
				throw new ArgumentException("T must be of type System.Enum");
			}
			return Enum.GetValues(typeof(T)).Cast<T>();
		}

		// IEnumerable
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
		{
			return enumerable == null || !enumerable.Any();
		}

		public static T FirstElement<T>(this IEnumerable<T> items)
		{
			using (var iter = items.GetEnumerator())
			{
				iter.MoveNext();
				return iter.Current;
			}
		}

		public static T ElementAtIndex<T>(this IEnumerable<T> items, int index)
		{
			using (var iter = items.GetEnumerator())
			{
				// The loop moves index + 1 times because the first move lands on element 0, so
				// index 2 moves three times.
				for (int i = 0; i <= index; i++)
				{
					iter.MoveNext();
				}
				return iter.Current;
			}
		}

		public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
		{
			foreach(T item in enumeration)
			{
				action(item);
			}
		}

		public static void ForEachIndex<T>(this IEnumerable<T> source, Action<T, int> action)
		{
			int i = 0;
			foreach (var item in source)
			{
				action(item, i++);
			}
		}

		// ICollection

		public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
		{
			return collection == null || collection.Count == 0;
		}

		// IDictionary
		
		public static void Add<T, U>(this IDictionary<T, U> dic, KeyValuePair<T, U> kvp)
		{
			dic.Add(kvp.Key, kvp.Value);
		}

		public static void AddOrUpdate<T, U>(this IDictionary<T, U> dic, KeyValuePair<T, U> kvp)
		{
			if (!dic.ContainsKey(kvp.Key))
				dic.Add(kvp);
			else
				dic[kvp.Key] = kvp.Value;
		}

		// List
		
		public static T PopAt<T>(this List<T> list, int index)
		{
			var r = list[index];
			list.RemoveAt(index);
			return r;
		}
		
		public static IEnumerable<T> Extract<T>(this List<T> list, Func<T, bool> predicate)
		{
			var extracted = new List<T>();
			// Walking backwards keeps RemoveAt from shifting the indices not yet visited, so the
			// extracted items come back in reverse list order.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				var el = list[i];
				if (predicate(el))
				{
					extracted.Add(el);
					list.RemoveAt(i);
				}
			}
			return extracted;
		}

		public static void Distinct<T>(this List<T> list)
		{
			// Duplicates are dropped by the element type's default equality, and then the list is
			// refilled from the set.
			var unique = new HashSet<T>();
			for (int i = 0; i < list.Count; i++)
			{
				unique.Add(list[i]);
			}
			list.Clear();
			list.AddRange(unique);
		}
		
		public static IEnumerable<IEnumerable<T>> Split<T>(this T[] array, int size)
		{
			// The float division rounds the chunk count up: 10 elements with size 3 give 3.33, so
			// i runs from 0 to 3 and yields chunks of 3, 3, 3 and 1.
			for (var i = 0; i < (float)array.Length / size; i++)
			{
				yield return array.Skip(i * size).Take(size);
			}
		}
		
		public static TResult MergeLeft<TResult, TKey, TValue>(this TResult source, Func<TKey, TValue, TValue, TValue> mergeBehavior, params IDictionary<TKey, TValue>[] mergers) where TResult : IDictionary<TKey, TValue>, new()
		{
			var result = new TResult();
			IEnumerable<IDictionary<TKey, TValue>> dicts = new List<IDictionary<TKey, TValue>> { source }.Concat(mergers);

			//we build the return dict together, so that we can call a merge behavior if we have a key clash
			foreach (KeyValuePair<TKey, TValue> kvp in dicts.SelectMany(src => src))
			{
				TValue mergerValue;
				// On a key's first occurrence mergerValue stays default(TValue). With a summing
				// behavior, {a:1} merged with {a:2} gives merge(a,1,0)=1, then merge(a,2,1)=3.
				result.TryGetValue(kvp.Key, out mergerValue);

				result[kvp.Key] = mergeBehavior(kvp.Key, kvp.Value, mergerValue);
			}
			return result;
		}
	
		// STRINGS

		private static string stringNumConversionFormat = "N0";

		public static string Truncate(this string value, int maxLength)
		{
			return IsNotValidToTruncate(value, maxLength) ? value : value.Substring(0, maxLength);
		}
		
		public static string TruncateWithDots(this string value, int maxLength)
		{
			// Three characters are kept for the dots, so "HelloWorld" with maxLength 8 becomes
			// "Hello...", which is exactly 8 long.
			return IsNotValidToTruncate(value, maxLength) ? value : value.Substring(0, maxLength - 3) + "..."; 
		}

		private static bool IsNotValidToTruncate(string value, int maxLength)
		{
			// Strings shorter than maxLength come back unchanged, and a string exactly maxLength
			// long passes through Substring with the same content.
			return string.IsNullOrEmpty(value) || value.Length < maxLength;
		}
		
		public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
		{
			// Returns true only when the stored value was replaced, so callers can react to real
			// changes.
			if (EqualityComparer<T>.Default.Equals(currentValue, newValue))
			{
				return false;
			}

			currentValue = newValue;
			return true;
		}

		public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
		{
			// Nobody is set
			if (currentValue == null && newValue == null)
			{
				return false;
			}
		
			// Nothing changed
			if (currentValue != null && currentValue.Equals(newValue))
			{
				return false;
			}
			
			currentValue = newValue;
			return true;
		}

		public static bool Is<T>(this object myObject)
		{
			return myObject is T;
		}

		public static bool IsNot<T>(this object myObject)
		{
			return !(myObject is T);
		}

		public static string NullIfEmpty(this string value) // This helps to avoid infinite while loops because .Truncate() will return the same object when string is empty (e.g. undefined text)
		{
			return (!value.IsNullOrEmpty()) ? value : null;
		}

		public static bool IsNullOrEmptyOrWhiteSpace(this string value)
		{
			return string.IsNullOrEmpty(value) || value == " ";
		}

		public static bool TryParseEnum<T>(this string value, out T enumValue) where T : struct
		{
			// IsDefined matches names case-sensitively and rejects numeric strings, so only
			// exact-case names reach Parse, despite its ignoreCase flag.
			if (!Enum.IsDefined(typeof(T), value))
			{
				enumValue = default(T);
				return false;
			}

			enumValue = (T)Enum.Parse(typeof(T), value, true);
			return true;
		}
		
		public static string ToStringN0(this int value)
		{
			// N0 adds group separators and no decimals in the current culture, so 1234567 becomes
			// "1,234,567" under en-US.
			return value.ToString(stringNumConversionFormat);
		}

		public static string ToStringN0(this long value)
		{
			return value.ToString(stringNumConversionFormat);
		}

		public static string ToStringN0(this double value)
		{
			return value.ToString(stringNumConversionFormat);
		}

		public static string ToStringN0(this float value)
		{
			return value.ToString(stringNumConversionFormat);
		}

		private static Func<bool, int, int> _selectorBoolCondition = (b, i) => { return Convert.ToByte(b) << i; };
		public static int EvaluateBoolConditions(params bool[] conditions)
		{
			// Packs the conditions into a bitmask with the first one as bit 0, so (true, false,
			// true) gives 1 + 0 + 4 = 5.
			var sum = conditions.Select(_selectorBoolCondition).Sum();
			return sum;
		}
	}
}
