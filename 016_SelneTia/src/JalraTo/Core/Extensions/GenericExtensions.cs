/*
 * Helpers for listing an enum's values, testing sequences or collections for null or emptiness,
 * and reading elements by stepping an enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.JalraTo.Core.Extensions
{
    public static class GenericExtensions
    {   
        public static IEnumerable<T> GetEnumValues<T>()
        {
            // Only a type whose direct base is System.Enum passes, which holds for every enum
            // type.
            if(typeof(T).BaseType != typeof(Enum)) 
            {
           		throw new ArgumentException("T must be of type System.Enum");	
            }              

            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            return enumerable == null || !enumerable.Any();
        }

        public static T FirstElement<T> (this IEnumerable<T> items){
            using(var e = items.GetEnumerator())
            {
                // The MoveNext result is not checked, so callers should pass a non-empty sequence.
                e.MoveNext();
                return e.Current;
            }  
        }
        
        public static T ElementAt<T>(this IEnumerable<T> items, int index){
            using(var e = items.GetEnumerator())
            {
                // Advances index+1 times so Current lands on the zero-based index; index 2 means
                // three MoveNext calls, ending on the third item.
                for(var i = 0;i<=index;i++)
                    e.MoveNext();
                
                return e.Current;
            }  
        }

        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
