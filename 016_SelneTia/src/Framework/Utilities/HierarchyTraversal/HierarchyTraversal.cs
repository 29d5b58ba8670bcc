using UnityEngine;
using SelneTia.CyleBex.Core.Logging;
using System.Linq;

namespace SelneTia.Framework.Utilities.HierarchyTraversal
{
	/// <summary>
	/// Only active objects are found by tag lookup. An unknown tag makes Unity throw.
	/// </summary>
	public static class HierarchyTraversal
	{
		// Find the single game object assigned a given tag that has the given name
		public static GameObject SearchByTagThenName(string tag, string name)
		{
			GameObject[] gameObjectsWithTag			= GameObject.FindGameObjectsWithTag(tag);
			
			var gameObjectsWithTagAndName			= gameObjectsWithTag.Where(go => go.name == name);
			
			// Zero matches and duplicate matches both return null with the same warning.
			if (gameObjectsWithTagAndName.Count() != 1)
			{
				Log.Warn(null, "SearchByTag " + tag + " Then Name " + name + " : object not found");
				return null;
			}
			
			return gameObjectsWithTagAndName.First();
		}
	}
}
