/*
 * Routes coroutines into named groups, each a CoroutineGroup on its own child GameObject made on
 * first use, so a whole group can be stopped at once. Dependency lists make stopping one group
 * also stop the groups listed for it. The static helpers only build delay enumerators that callers
 * start themselves, for example through RunCoroutine.
 */
using SelneTia.JalraTo.EditorDebug;
using SelneTia.Framework.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Utilities.CoroutineScheduler
{
    public class CoroutineScheduler : SelneTia.Framework.Utilities.SingletonBehaviour<CoroutineScheduler>
    {
        /// <summary>
        /// One group per key, filled lazily by GetGroup.
        /// </summary>
        private Dictionary<CoroutineGroupType, CoroutineGroup> _coroutines = new Dictionary<CoroutineGroupType, CoroutineGroup>();
        /// <summary>
        /// Maps a group to the groups stopped along with it; lists are created empty on first
        /// lookup, and the relation is one-way and not followed transitively.
        /// </summary>
        private Dictionary<CoroutineGroupType, List<CoroutineGroupType>> _groupDependencies = new Dictionary<CoroutineGroupType, List<CoroutineGroupType>>();

        public enum CoroutineGroupType
        {
            InitGroup,
            DefaultGroup,
            AppGroup,
            LobbyGroup,
            ProtectedGroup,
            Download,
            Scheduler,
        }


        public enum WaitFor
        {
            NextFrame,
            EndOfFrame,
        }

        /// <summary>
        /// With 2 and NextFrame it yields null twice and calls back on the third frame; zero or a
        /// negative count calls back on the first step with no wait.
        /// </summary>
        public static IEnumerator ExecuteAfterFrames(int frameNumber, System.Action callback = null, WaitFor waitFor = WaitFor.NextFrame)
        {
            while (frameNumber > 0)
            {
                frameNumber--;

                if(waitFor == WaitFor.NextFrame)
                    yield return null;
                else if(waitFor == WaitFor.EndOfFrame)
                    yield return new WaitForEndOfFrame();
                else
                    throw new Exception("Unsupported WaitFor type.");
            }

            if (callback != null)
                 callback();
        }

        /// <summary>
        /// The timed wait is skipped when seconds is not positive, but one end-of-frame wait always
        /// follows, so even a zero delay defers the callback to the end of the frame.
        /// </summary>
        public static IEnumerator ExecuteAfterSeconds(float seconds, System.Action callback = null, bool realtime = false)
        {
            if (seconds > 0)
            {
                if (realtime)   yield return new WaitForSecondsRealtime(seconds);
                else            yield return new WaitForSeconds(seconds);
            }
            yield return new WaitForEndOfFrame();

            if (callback != null)
                 callback();
        }

        /// <summary>
        /// WaitUntil checks the condition each frame; the callback follows the first true result.
        /// </summary>
        public static IEnumerator ExecuteAfterCondition(Func<bool> condition, System.Action callback)
        {
            yield return new WaitUntil(condition);

            if (callback != null)
                callback();
        }

        public static IEnumerator WaitingSeconds(float time, Action callback)
        {
            if (time > 0)
                yield return new WaitForSeconds(time);
            yield return new WaitForEndOfFrame();

            SafeInvoke(callback);
        }

        /// <summary>
        /// Returns the wrapper started by the group's Run rather than the given enumerator, and
        /// that wrapper is what StopCoroutine and DisposeCoroutine need; GetGroup creates missing
        /// groups first.
        /// </summary>
        public IEnumerator RunCoroutine(IEnumerator enumerator, CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup,
                                        Action onStartCallback = null, Action onEndCallback = null)
        {
            CoroutineGroup group = GetGroup(groupName);
            if (group != null)
            {
                return group.RunCoroutine(enumerator, onStartCallback, onEndCallback);
            }
            else
                return null;
        }

        public void AddDependency(CoroutineGroupType group, CoroutineGroupType relatedGroup)
        {
            List<CoroutineGroupType> dependenciesList = GetDependenciesGroup(group);
            if (dependenciesList != null && !dependenciesList.Contains(relatedGroup))
            {	dependenciesList.Add(relatedGroup);	}
        }

        public void RemoveDependency(CoroutineGroupType group, CoroutineGroupType relatedGroup)
        {
            List<CoroutineGroupType> dependenciesList = GetDependenciesGroup(group);
            if (dependenciesList != null && dependenciesList.Contains(relatedGroup))
            {	dependenciesList.Remove(relatedGroup);	} 
        }

        /// <summary>
        /// Creates and stores an empty list on a miss, so the result is never null.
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
        /// On a miss, a child GameObject named after the enum value is made under this scheduler
        /// and given a CoroutineGroup.
        /// </summary>
        private CoroutineGroup GetGroup(CoroutineGroupType groupName)
        {
            CoroutineGroup group;
            if (!_coroutines.TryGetValue(groupName, out group))
            {
                GameObject newGroup = new GameObject(groupName.ToString());
                newGroup.transform.parent = transform;
                group = newGroup.AddComponent<CoroutineGroup>();
                _coroutines.Add(groupName, group);
            }
            return group;
        }

        void RemoveGroup(Coroutine coroutine, CoroutineGroupType groupName)
        {
            CoroutineGroup group;
            if (_coroutines.TryGetValue(groupName, out group))
            {
                Destroy(group.gameObject);
                _coroutines.Remove(groupName);
            }
        }

        /// <summary>
        /// Does nothing for a group never created; the enumerator must be the one RunCoroutine
        /// returned, since that wrapper is what the group started.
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
        /// Listed groups are stopped at once with no wait, then this group; its callback comes
        /// after end of frame plus one frame, then numberOfFrameToWait more end-of-frame waits, so
        /// with the default 2 a stop in frame N calls back at the end of frame N+2.
        /// </summary>
        public void StopAllCoroutineGroup(CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup,
                                            int numberOfFrameToWait = 2, bool safeWait = true, Action callback = null)
        {
            // Stop any dependencies at same time
            List<CoroutineGroupType> dependencies = GetDependenciesGroup(groupName);
            if (dependencies != null && dependencies.Count > 0)
            {
                foreach (var dependecy in dependencies)
                {
                    KillCoroutineGroup(dependecy);
                }
            }

            // Stop this coroutine
            KillCoroutineGroup(groupName, true,
                () =>
                {
                    // Started on the scheduler, not the group, so the group stop does not cut this
                    // wait short.
                    StartCoroutine(WaitForANumberOfFrames(numberOfFrameToWait, callback));
                });
        }


        private IEnumerator WaitForANumberOfFrames(int frameNumber, Action callback = null)
        {
            // Wait to make sure all coroutines are done
            for (int i = 0; i < frameNumber; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            SafeInvoke(callback);
        }

        /// <summary>
        /// Goes through GetGroup, so stopping a group that never ran creates it first; the callback
        /// then comes from the group's StopCoroutines.
        /// </summary>
        private void KillCoroutineGroup(CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, bool safeWait = false, Action callback = null)
        {
            UnityEngine.Debug.Log(">> KillCoroutineGroup " + groupName);

            CoroutineGroup group = GetGroup(groupName);
            if (group != null)
            {
                group.StopCoroutines(safeWait, callback);
            }
            else SafeInvoke(callback);
        }
		
		private static void SafeInvoke(Action action)
        {
            if (action != null)
                action();
        }

        /// <summary>
        /// Stops the coroutine if asked, disposes the iterator and nulls the caller's variable
        /// through ref; the enumerator must implement IDisposable, as C# iterator objects do, or
        /// the cast throws.
        /// </summary>
        public void DisposeCoroutine(ref IEnumerator enumerator, CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, bool stop = true)
        {
            if (enumerator == null)
                return;

            if (stop)  SelneTia.Framework.Utilities.SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(enumerator, groupName);

            ((IDisposable)enumerator).Dispose();
            enumerator = null;
        }
    }
}
