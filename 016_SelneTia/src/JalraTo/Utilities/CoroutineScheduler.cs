namespace SelneTia.JalraTo.Utilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;    
    /// <Summary>
    /// This class manage groups of coroutines.
    /// Group can overlap to each other. 
    /// A group can be told to wait for pausing its execution until another group has finished.
    /// </Summary>
    public class CoroutineScheduler : SingletonBehaviour<CoroutineScheduler>
    {
        /// <Summary>
        /// An enumeration of group with two default Types.
        /// If you intend to use one of the default groups, use
        /// them as first argument in scheduleTask:
        /// //scheduler.RunCoroutine(enumerator, CoroutineScheduler.CoroutineGroupType.AppGroup,  callback );
        /// <seealso cref="CoroutineScheduler.AddDependency"/> 
        /// </Summary>
        public enum CoroutineGroupType
        {
            /// <Summary>
            /// This is the default group, a group created in the case the first argument 
            /// of <code>scheduleTask</code> is not set in the call to <code>scheduleTask</code>
            /// </Summary>
            DefaultGroup,
            /// <Summary>
            /// An example of group to use when you prefer to not bind a coroutine explictly to 
            /// another group of coroutines. The group is suited to tasks that need 
            /// whole app life cycle to be executed.  
            /// <see cref="CoroutineScheduler.CoroutineGroupType.LobbyGroup"/> 
            /// </Summary>
            AppGroup,
            /// <Summary>
            /// Another dedicated group that make use of AppGroup, that means, might work
            /// only when AppGroup still in memory.
            /// </Summary>
            LobbyGroup,
            /// <Summary>
            /// Another dedicated group to be used to protect coroutines executed once AppGroup started.
            /// </Summary>
            ProtectedGroup
        }
        /// <Summary>
        /// A Dictionary of CoroutineGroup.
        /// </Summary>
        private Dictionary<CoroutineGroupType, CoroutineGroup> _coroutines = new Dictionary<CoroutineGroupType, CoroutineGroup>();
        /// <Summary>
        /// A Dictionary mapping a CoroutineGroupType to a list of other groups
        /// that networks to wait for its end.
        /// <seealso cref="CoroutineScheduler.AddDependency"/> 
        /// </Summary>
        private Dictionary<CoroutineGroupType, List<CoroutineGroupType>> _groupDependencies = new Dictionary<CoroutineGroupType, List<CoroutineGroupType>>();
        /// <Summary>
        /// This method is intended to schedule coroutines needed by the whole app.
        /// Please note that a coroutine that publishes a change in the model directly
        /// or indirectly, we need to notify all views that a new model has arrived.
        /// The model wills is a defer object view that are not alive will naturally
        /// not </br>accessed.
        /// <param name="enumerator">A coroutine definition, an IEnumerator.</param>
        /// <param name="groupName">An optional argument that is, if set, of type CoroutineGroupType.
        /// You won't provide this argument anytime. for this, we will have to extend the enumerator
        /// CoroutineGroupType.</param>
        /// <param name="onEndCallback">Sometime, you won't need -  the result is not payload but can be notify 
        /// it finished his job by a useful feedback of the coroutine completion.</param>
        /// </Summary>
        public void RunCoroutine(IEnumerator enumerator, CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup,
                                                                    Action onStartCallback = null, Action onEndCallback = null)
        {
            // GetGroup creates a group the first time its type is named, so any group type can be
            // used here without prior setup.
            var group = GetGroup(groupName);
            if (group != null)
            {
                group.RunCoroutine(enumerator, onStartCallback, onEndCallback);
            }
        }

        /// <summary>
        /// Stop all coroutine groups.
        /// It is intended to clear specific coroutine collection.
        /// </summary>
        /// <param name = "groupName">An optional argument that is, if set, of type CoroutineGroupType.</param> 
        /// <param name="numberOfFrameToWait">the number of frame to wait to make sure even the format of the system
        /// is not broken - because the coroutine does not really destroy the object after the call of CoroutineGroup.StopCoroutines.
        /// 1 frame should be ok but sometime we need 2 frame to reload a scene.
        /// </param>
        /// <param name="safeWait">Since we are handling some states to know when all coroutine are finished ...
        ///  it sounds ok to have a safe period to quit.  
        /// </param>
        /// <param name="callback">For some specific app needs - it works well to allow the execution of a callback
        /// right after the destruction of the group<see cref="CoroutineGroup.StopCoroutines"/>
        /// </param>
        public void StopAllCoroutineGroup(CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, int numberOfFrameToWait = 2, bool safeWait = true, Action callback = null)
        {
            // Only the groups listed directly for groupName are stopped; their own dependencies
            // are not followed. They are stopped first, with no callback, and only the named
            // group's stop drives the frame wait and the callback.
            var groupsList = GetDependenciesGroup(groupName);
            if (groupsList != null && groupsList.Count > 0)
            {
                foreach (var dependencyName in groupsList)
                {
                    KillCoroutineGroup(dependencyName);
                }
            }
            // The callback runs after the group reports it has stopped and then
            // numberOfFrameToWait end-of-frame waits pass. With the default of 2, that is two
            // frames later. The wait runs on the scheduler's own MonoBehaviour, not on the group.
            KillCoroutineGroup(groupName, true, () =>
            {
                StartCoroutine(WaitForANumberOfFrames(numberOfFrameToWait, callback));
            });
        }

        /// <summary>
        /// Yields WaitForEndOfFrame frameNumber times. With zero or a negative count, the callback
        /// runs inside the StartCoroutine call, in the same frame.
        /// </summary>
        private IEnumerator WaitForANumberOfFrames(int frameNumber, Action callback = null)
        {
            var i = 0;
            while (i < frameNumber)
            {
                yield return new WaitForEndOfFrame();
                i++;
            }
            SafeInvoke(callback);
        }

        /// <summary>
        /// This method is intended to kill all coroutine groups.
        /// </summary>
        /// <param name="groupName">An optional Argument.</param> 
        /// <param name="safeWait">See description for StopAllCoroutineGroup</param>
        /// <param name="callback">See description for StopAllCoroutineGroup</param>
        private void KillCoroutineGroup(CoroutineGroupType groupName = CoroutineGroupType.DefaultGroup, bool safeWait = false, Action callback = null)
        {
            Debug.Log(">> KillCoroutineGroup " + groupName);
            // Killing a group that was never used first creates it as an empty child GameObject.
            var group = GetGroup(groupName);
            if (group != null)
            {
                group.StopCoroutines(safeWait, callback);
            }
            else
            {
                SafeInvoke(callback);
            }
        }

        /// <summary>
        /// Tolerates null, so every optional callback can be forwarded unchecked.
        /// </summary>
        private void SafeInvoke(Action action)
        {
            if (action != null)
                action();
        }

        /// <summary>
        /// A way to say a coroutine group to wait for another one to 
        /// end - indifferently if it was already expired or not.
        /// We can't say when other groups is executed.
        /// Hence we need a way to say a group is a dependency of another one.
        /// </summary>
        /// <param name="group">A previous started group.</param>
        /// <param name="relatedGroup">Another previous started group.</param>
        /// <Example>
        /// scheduler.addDependency(startUpActions, AppGroup);
        /// </Example>
        public void AddDependency(CoroutineGroupType group, CoroutineGroupType relatedGroup)
        {
            // The link is one-way: stopping group also stops relatedGroup, but stopping
            // relatedGroup leaves group running. Adding the same pair twice has no effect.
            var dependenciesGroup = GetDependenciesGroup(group);
            if (dependenciesGroup != null && !dependenciesGroup.Contains(relatedGroup))
            {
                dependenciesGroup.Add(relatedGroup);
            }
        }

        public void RemoveDependency(CoroutineGroupType group, CoroutineGroupType relatedGroup)
        {
            // Removing a pair that was never added leaves the list unchanged. It still registers
            // an empty list for group.
            var dependenciesGroup = GetDependenciesGroup(group);
            if (dependenciesGroup != null && dependenciesGroup.Contains(relatedGroup))
            {
                dependenciesGroup.Remove(relatedGroup);
            }
        }

        /// <summary>
        /// Create a group if it does not not yet exist. otherwise return an existing group.
        /// </summary>
        /// <param name="groupName">An optional argument that is, if set, of type CoroutineGroupType.
        /// You won't provide this argument anytime. for this, we will have to extend the enumerator
        /// CoroutineGroupType.
        /// </param>
        /// <returns> a CoroutineGroup.</returns>
        /// <Example>
        /// * in the CoroutineScheduler class: 
        /// <seealso cref="CoroutineScheduler.CoroutineGroupType"/> 
        /// </Example>
        private CoroutineGroup GetGroup(CoroutineGroupType groupName)
        {
            CoroutineGroup returnValue;
            // Each group is a GameObject named after the enum value and parented to the scheduler,
            // so it is destroyed with the scheduler and persists with it across scene loads.
            if (!_coroutines.TryGetValue(groupName, out returnValue))
            {
                var nameGroupString = groupName.ToString();
                var newGroup = new GameObject(nameGroupString) { transform = { parent = transform } };
                returnValue = newGroup.AddComponent<CoroutineGroup>();
                _coroutines.Add(groupName, returnValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Destroy a group. the target gameObject and its component are destroyed.
        /// </summary>
        /// <param name="groupName">An argument of type CoroutineGroupType.
        /// </param>
        /// <Example>
        /// * in the CoroutineScheduler class: 
        /// <seealso cref="CoroutineScheduler.CoroutineGroupType"/> 
        /// </Example>
        private void RemoveGroup(Coroutine coroutine, CoroutineGroupType groupName)
        {
            CoroutineGroup group;
            // Destroys the group's GameObject and forgets it, so the next GetGroup for this name
            // builds a fresh group.
            if (_coroutines.TryGetValue(groupName, out group))
            {
                Destroy(group.gameObject);
                _coroutines.Remove(groupName);
            }
        }

        private List<CoroutineGroupType> GetDependenciesGroup(CoroutineGroupType groupName)
        {
            List<CoroutineGroupType> returnValue;
            // Returns the stored list itself, so callers change the dependencies by modifying it
            // in place.
            if (!_groupDependencies.TryGetValue(groupName, out returnValue))
            {
                returnValue = new List<CoroutineGroupType>();
                _groupDependencies.Add(groupName, returnValue);
            }
            return returnValue;
        }
    }
}
