using UnityEngine;
using CodeTitans.JSon;
using System;
using System.Linq;
using SelneTia.CyleBex.Core.Logging;

namespace SelneTia.JalraTo.Utilities.HierarchyTraversal
{
    public static class HierarchyExtensions
    {
        // recursive Depth First Search (DFS)
        public static Transform SearchSubString(this Transform target, string name)
        {
            // Pre-order search: the target is tested before its children, and the first match in
            // child order wins. The match is a case-sensitive substring test.
            if (target.name.Contains(name))
            {
                return target;
            }

            for (int i = 0; i < target.childCount; i++)
            {
                Transform result = SearchSubString(target.GetChild(i), name);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Find transform with recursive method (see log in case of error ) 
        /// Use GameObject.Find() for an equvalent method that does not need recursivity
        /// </summary>
        /// <returns>The search.</returns>
        /// <param name="target">Target.</param>
        /// <param name="name">Name.</param>
        /// <param name="debug">If set to <c>true</c> debug.</param>
        public static Transform Search(this Transform target, string name, bool debug = true)
        {
            // Same pre-order search as SearchSubString, but the name must match exactly. A miss is
            // logged unless debug is false.
            Transform result = RecursiveSearch(target, name);
            if (debug && result == null)
            {
                UnityEngine.Debug.Log("Search could not find " + name + " in target " + target.name);
            }
            return result;
        }

        // recursive Depth First Search (DFS)
        private static Transform RecursiveSearch(this Transform target, string name)
        {
            if(target.name == name)
            {
                return target;
            }

            for (int i = 0; i < target.childCount; i++)
            {
                Transform result = RecursiveSearch(target.GetChild(i), name);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }

    public static class HierarchyTraversal
    {
        /// <summary>
        /// Searches by tag and then by name.
        /// </summary>
        /// <returns>The single object with this tag and name, or null.</returns>
        /// <param name="tag">Searching for all objects with this tag</param>
        /// <param name="name">then by name</param>
        public static GameObject SearchByTagThenName(string tag, string name)
        {
            // Only active objects are returned. An empty result leads to the null branch below.
            GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
            var list = gos.Where(go => go.name == name);
            // No match and more than one match both give null with the same warning, so a
            // duplicate name looks like a missing object.
            if (list.Count() != 1)
            {
                Log.Warn(null, "SearchByTag " + tag + " Then Name " + name + " : object not found");
                return null;
            }
            else
            {
                return list.First();
            }
        }
    }
}
