/*
 * First loading state: on entry it sets a free-space threshold, pings the network and starts two
 * coroutines in the init group, one waiting until the network is reachable and one just waiting
 * out the timeout. NetworkStatusCheck is handed to both, and a flag makes only its first call act.
 * It then dispatches a native dialogue with a connection error if the network is unreachable, or
 * with a storage error if the device is out of space, and otherwise calls InitializePreloader,
 * which subclasses may override and which by default goes to permissions.
 */
namespace SelneTia.JalraTo.VisualStateMachine
{
    using Mvp.Presenters;
    using StateMachine;
    using StateMachine.Impl;
    using Utilities.CoroutineScheduler;
    using System.Collections;
    using Assets;
    using Mvp.Models.Game;
    using SelneTia.CyleBex.Infrastructure.Networking;
    using SelneTia.CyleBex.Infrastructure.Networking.Reachability;
    using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
    using Framework.Mvp.Models.Errors;
    using Framework;
    using Framework.Utilities;
    using UnityEngine;
    using SelneTia.CyleBex.DataContracts;

    public class InitialLoader : PresenterBehaviour, IEnterStateHandler
    {
        /// <summary>
        /// Handed to DiskUtility as its out-of-space threshold on every entry.
        /// </summary>
        const long MinimumMBsOfFreeSpaceRequired = 50;
        /// <summary>
        /// Seconds waited by the timeout coroutine.
        /// </summary>
        const float _networkTimeOut = 6.0f;
        /// <summary>
        /// Reset on every entry, so entering this state again runs the check again.
        /// </summary>
        bool _networkStatusCheck = false;
        
        public void OnEnterState()
        {
            // Set Minimum space required value
            DiskUtility.Instance.OutOfSpaceThreshold = MinimumMBsOfFreeSpaceRequired;

            _networkStatusCheck = false;

            //check for networking status
            PingConnectivity.Instance.NetworkIsDown();

            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CheckNetworkStatusChange(), CoroutineScheduler.CoroutineGroupType.InitGroup, null,
                NetworkStatusCheck);

            SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(CheckNetworkStatusChangeTimeOut(), CoroutineScheduler.CoroutineGroupType.InitGroup, null,
                NetworkStatusCheck);

        }


        IEnumerator CheckNetworkStatusChange()
        {
            yield return new WaitUntil(()=>PingConnectivity.Instance.IsNetworkReachable);
        }

        IEnumerator CheckNetworkStatusChangeTimeOut()
        { 
            yield return new WaitForSeconds(_networkTimeOut);
        }

        void NetworkStatusCheck()
        {
            // Only the first call acts: if it comes at two seconds when the network turns
            // reachable, the call after the six-second wait does nothing.
            if (!_networkStatusCheck)
            {
                _networkStatusCheck = true;
                if (!PingConnectivity.Instance.IsNetworkReachable)
                {
                    // add NOT REACHABLE state
                    Dispatch(StateMachineEvents.Triggers.NativeDialogue, Error.ApplicationStartConnectionError);
                }
                else if (DiskUtility.Instance.IsOutOfSpace)
                {
                    // add NO STORAGE state
                    Dispatch(StateMachineEvents.Triggers.NativeDialogue, AssetError.DeviceStorageFull);
                }
                else
                {
                    InitializePreloader();
                }
            }
        }


        /// <summary>
        /// Subclasses can add work here before moving on; the base version goes straight to
        /// permissions.
        /// </summary>
        protected virtual void InitializePreloader()
        {
            TransitionToPermissions();
        }

        protected void TransitionToPermissions()
        {
            Dispatch(StateMachineEvents.Triggers.ToPermissions);
        }
    }
}
