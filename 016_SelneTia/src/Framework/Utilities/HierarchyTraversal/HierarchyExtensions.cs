using System;
using UnityEngine;

namespace SelneTia.Framework.Utilities.HierarchyTraversal
{
	public static class HierarchyExtensions
	{
		// Search in the child hierarchy for name occurrence as substring
		public static Transform SearchSubString(this Transform target, string name)
		{
			// Do we have a hit?
			if (target.name.Contains(name))
			{
				return target;
			}
						
			// Probe the target's children
			for (int i = 0; i < target.childCount; i++)
			{
				// Depth-first search in child order. The first substring hit wins, and an empty
				// name matches the target itself.
				Transform result = SearchSubString(target.GetChild(i), name);
				
				// Return valid search result
				if (result != null)
				{
					return result;
				}
			}
			
			return null;
		}
		
		
		// Search in the child hierarchy for name exact match
		public static Transform Search(this Transform target, string name, bool debug=true)
		{
			// Exact-name depth-first search. A miss is logged unless debug is false.
			Transform result = RecursiveSearch(target, name);
			
			if (debug && result == null)
			{
				UnityEngine.Debug.Log("Search could not find " + name + " in target " + target.name);
			}
			
			return result;
		}
		
		private static Transform RecursiveSearch(this Transform target, string name)
		{
			// Match name exactly
			if (target.name == name)
			{
				return target;
			}
			
			// Probe the target's children
			for (int i = 0; i < target.childCount; i++)
			{
				// Returns the first match in child order, so the shallower or earlier branch wins
				// over later duplicates.
				Transform result = RecursiveSearch(target.GetChild(i), name);
				
				// Gotten a hit, the target named transform down the child line
				if (result != null)
				{
					return result;
				}
			}
			
			return null;
		}
	}
}
