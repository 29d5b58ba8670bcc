/*
 * A singleton that sorts coroutines into typed groups, each a child game object with a
 * CoroutineGroup component created on first use. Coroutines are started through their group, and a
 * whole group can be stopped together with any groups registered as its dependencies.
 * StopAllCoroutineGroup stops the dependencies first without waiting, then the group itself, and
 * runs the callback after further frame waits. Groups and dependency lists are kept in two
 * dictionaries keyed by group type.
 */
using SelneTia.Framework.Utilities;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace SelneTia.Framework.Utilities.CoroutineScheduler
{
    public class CoroutineScheduler : SingletonBehaviour<CoroutineScheduler>
    {
        public enum CoroutineGroupType
        {
            InitGroup,
            DefaultGroup,
            AppGroup,
            LobbyGroup,
            ProtectedGroup,
            Download
        }

        /// <summary>
        /// One CoroutineGroup per type, created by GetGroup and parented under the scheduler's
        /// transform.
        /// </summary>
        private Dictionary<CoroutineGroupType, CoroutineGroup> _coroutines = new Dictionary<CoroutineGroupType, CoroutineGroup>();
        /// <summary>
        /// For each key, the groups StopAllCoroutineGroup stops along with it; a list is added the
        /// first time a key is looked up.
        /// </summary>
        private Dictionary<CoroutineGroupType, List<CoroutineGroupType>> _groupDependencies = new Dictionary<CoroutineGroupType, List<CoroutineGroupType>>();

        /// <summary>
        /// A time of 0 or less skips the seconds wait, e.g. WaitingSeconds(0, cb) calls cb at the
        /// end of the current frame; the method is static, so the caller must start it as a
        /// coroutine.
        /// </summary>
        public static IEnumerator WaitingSeconds(float time, System.Action callback)
        {
            if (time > 0f)
                yield return new WaitForSeconds(time);

            yield return new WaitForEndOfFrame();

            SafeInvoke(callback);
        }

        /// <summary>
        /// Returns the wrapping enumerator from the group; pass it with the same group type to
        /// StopCoroutine to stop it.
        /// </summary>
        public IEnumerator RunCoroutine(IEnumerator enumerator, CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, System.Action onStartCallback = null, System.Action onEndCallback = null)
        {
            var group = GetGroup(groupName);

            if (group != null)
            {
                return group.RunCoroutine(enumerator, onStartCallback, onEndCallback);
            }
            return null;
        }

        /// <summary>
        /// Dependencies are one-way: stopping group also stops relatedGroup, not the reverse;
        /// adding the same pair twice keeps a single entry.
        /// </summary>
        public void AddDependency(CoroutineGroupType group, CoroutineGroupType relatedGroup)
        {
            var dependencies = GetDependenciesGroup(group);

            if (dependencies != null)
            {
                if (!dependencies.Contains(relatedGroup))
                    dependencies.Add(relatedGroup);
            }
        }

        public void RemoveDependency(CoroutineGroupType group, CoroutineGroupType relatedGroup)
        {
            var dependencies = GetDependenciesGroup(group);

            if (dependencies != null)
            {
                if (dependencies.Contains(relatedGroup))
                    dependencies.Remove(relatedGroup);
            }
        }

        /// <summary>
        /// Even a lookup adds an empty list for an unseen group, so the result is never null.
        /// </summary>
        private List<CoroutineGroupType> GetDependenciesGroup(CoroutineGroupType groupName)
        {
            List<CoroutineGroupType> dependencies;
            if (!_groupDependencies.TryGetValue(groupName, out dependencies))
            {
                dependencies = new List<CoroutineGroupType>();
                _groupDependencies.Add(groupName, dependencies);
            }
            return dependencies;
        }


        /// <summary>
        /// An unseen type creates its game object and component here, so stopping a group that
        /// never ran still builds it.
        /// </summary>
        private CoroutineGroup GetGroup(CoroutineGroupType groupName)
        {
            CoroutineGroup group;

            if (!_coroutines.TryGetValue(groupName, out group))
            {
                GameObject groupObj = new GameObject(groupName.ToString());
                groupObj.transform.parent = this.transform;
                group = groupObj.AddComponent<CoroutineGroup>();
                _coroutines.Add(groupName, group);
            }
            return group;
        }

        private void RemoveGroup(Coroutine coroutine, CoroutineGroupType groupName)
        {
            CoroutineGroup group;
            if (_coroutines.TryGetValue(groupName, out group))
            {
                Destroy(group.gameObject);
                _coroutines.Remove(groupName);
            }
        }

        /// <summary>
        /// Does nothing when the group was never created; the enumerator must be the one
        /// RunCoroutine returned.
        /// </summary>
        public void StopCoroutine(IEnumerator coroutine, CoroutineGroupType groupName)
        {
            CoroutineGroup group;
            if (_coroutines.TryGetValue(groupName, out group))
            {
                group.StopCoroutine(coroutine);
            }
        }

        /// <summary>
        /// Example with the default of 2 frames: the group stops, waits for the end of the frame
        /// and one more frame, then this method waits two more ends of frame before calling
        /// callback.
        /// </summary>
        public void StopAllCoroutineGroup(CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, int numberOfFrameToWait = 2, bool	safeWait = true, System.Action callback = null)
        {
            var dependencies = GetDependenciesGroup(groupName);
            if(dependencies != null && dependencies.Count > 0)
            {
                foreach (var group in dependencies)
                {
                    KillCoroutineGroup(group);
                }
            }

            KillCoroutineGroup(groupName, true, () =>
            {
                StartCoroutine(WaitForANumberOfFrames(numberOfFrameToWait, callback));
            });
        }

        /// <summary>
        /// A frameNumber of 0 or less calls the callback at once.
        /// </summary>
        private IEnumerator WaitForANumberOfFrames(int frameNumber, System.Action callback = null)
        {
            for (int i = 0; i < frameNumber; i++)
                yield return new WaitForEndOfFrame();
            SafeInvoke(callback);
        }

        private void KillCoroutineGroup(CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, bool safeWait = false, System.Action callback = null)
        {
            UnityEngine.Debug.Log(">> KillCoroutineGroup " + groupName);
            var group = GetGroup(groupName);

            if(group != null)
            {
                group.StopCoroutines(safeWait, callback);
            }
            else
            {
                SafeInvoke(callback);
            }
        }

        static void SafeInvoke(System.Action action)
        {
            if (action != null)
                action();
        }
    }
}
