/*
 * Collects GameObjects without duplicates and, when Compute is called, passes them all to Unity's
 * static batching under a root object; Reset empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Utility
{
    public class StaticMeshBatcher
    {
        protected List<GameObject> RunTimeMeshToBeBatched = new List<GameObject>();

        public void Add(GameObject obj)
        {
            if (!RunTimeMeshToBeBatched.Contains(obj))
            {
                RunTimeMeshToBeBatched.Add(obj);
            }
        }

        public void Reset()
        {
            RunTimeMeshToBeBatched.Clear();
        }

        public void Compute(GameObject root)
        {
            GameObject[] meshObjects = RunTimeMeshToBeBatched.ToArray();
            // The list is kept after combining, so a second Compute without Reset submits the same
            // objects again.
            StaticBatchingUtility.Combine(meshObjects, root);
        }
    }
}
