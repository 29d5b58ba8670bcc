/*
 * Runs the permissions state of the app's state machine. On entry it goes straight to the initial
 * loader if every permission is already granted. Otherwise it picks up whatever the permissions
 * model reports as outstanding: a notification, then a user action, then a pending or available
 * request result. If none is outstanding, it subscribes to the model and, on a first cycle, starts
 * the full check. Notifications are handed to the native dialogue state, and request results are
 * processed until all permissions are granted. A stored resume action runs at the end of the frame
 * after the application unpauses.
 */
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Mvp.Models.Analytics;
using SelneTia.Framework.Mvp.Models.Errors;
using System;
using System.Collections;
using UnityEngine;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.JalraTo.Mvp.Models.Permissions;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Utilities;

namespace SelneTia.JalraTo.Mvp.Presenters.Permissions
{
    public class PermissionsPresenter : PresenterBehaviour, IEnterStateHandler, IExitStateHandler
    {
        /// <summary>
        /// Resolved from the locator on every access rather than cached.
        /// </summary>
        private ICashmanPermissionsModel PermissionsModel { get { return Locator.Get<ICashmanPermissionsModel>(); } }
        private bool IsUserPermissionNotificationPending { get { return PermissionsModel.IsUserPermissionNotificationPending; } }
        /// <summary>
        /// A pending notification takes priority, so an action only counts as pending when no
        /// notification is waiting.
        /// </summary>
        private bool IsUserPermissionActionPending { get { return !IsUserPermissionNotificationPending && PermissionsModel.IsUserPermissionActionPending; } }
        private bool IsPermissionResultPendingOrAvailable { get { return PermissionsModel.IsPermissionResultPending || PermissionsModel.CurrentPermissionRequestResult.Value != null; } }

        /// <summary>
        /// Set just before a permission request is executed, so that after the app unpauses the
        /// model state is evaluated again.
        /// </summary>
        private Action _onResumeAfterPermissionRequest = null;
        /// <summary>
        /// Kept so the scheduled resume coroutine can be stopped if the app pauses again before it
        /// runs.
        /// </summary>
        private IEnumerator _delayResumeEnumerator;

        public void OnEnterState()
        {
            if (PermissionsModel.AllPermissionsGranted)
            {
                ContinueToInitalLoader();
                return;
            }

            // Captured before Enabled is forced to true, so it is true only when the model was
            // disabled on entry.
            bool startUpCycle = !PermissionsModel.Enabled;

            PermissionsModel.Enabled = true;

            // The checks run in a fixed order (notification, action, result). Each one returns
            // early, so at most one branch runs per entry.
            if (IsUserPermissionNotificationPending)
            {
                OnShowUserPermissionNotification(PermissionsModel.CurrentPermissionsNotification.Value);
                return;
            }

            if (IsUserPermissionActionPending)
            {
                HandlePendingPermissionRequired();
                return;
            }

            if (IsPermissionResultPendingOrAvailable)
            {
                HandlePermissionResultState();
                return;
            }

            // Reached only when nothing is outstanding. The other branches add subscriptions later
            // through their own handlers.
            AddSubscriptions();

            if (startUpCycle)
            {
                StartCheckAllPermissions();
            }
        }

        public void OnExitState()
        {
            // Disables the model only when everything is granted. If permissions are still
            // outstanding, the next entry resumes the existing cycle instead of starting a new
            // check.
            if (PermissionsModel.AllPermissionsGranted)
            {
                PermissionsModel.Enabled = false;
            }

            RemoveSubscriptions();
        }

        private void ContinueToInitalLoader()
        {
            Dispatch(StateMachineEvents.Triggers.ToInitialLoader);
        }

        /// <summary>
        /// Unity pause callback. A pause cancels any scheduled resume; an unpause schedules the
        /// stored resume action.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                ClearDelayedResumeCoroutine();
            }
            else
            {
                StartWaitingForPermissionResult();
            }
        }

        private void StartWaitingForPermissionResult()
        {
            // Runs in the scheduler's app group, and the same group is passed when stopping it.
            _delayResumeEnumerator =
                SingletonBehaviour<CoroutineScheduler>.
                    Instance.
                    RunCoroutine(AwaitPermissionResult(),
                        CoroutineScheduler.CoroutineGroupType.AppGroup);
        }

        private void ExecuteResumeAction()
        {
            ClearDelayedResumeCoroutine();

            // Copied and cleared before invoking. If the call stores a new resume action, for
            // example through RepeatPermissionRequest, that new action survives.
            var call = _onResumeAfterPermissionRequest;
            _onResumeAfterPermissionRequest = null;

            call.Call();
        }

        private IEnumerator AwaitPermissionResult()
        {
            // Defers the resume to the end of the current frame instead of running inside the
            // unpause callback.
            yield return new WaitForEndOfFrame();

            ExecuteResumeAction();
        }

        private void ClearDelayedResumeCoroutine()
        {
            if (_delayResumeEnumerator != null)
            {
                SingletonBehaviour<CoroutineScheduler>.
                    Instance.
                    StopCoroutine(_delayResumeEnumerator,
                        CoroutineScheduler.CoroutineGroupType.AppGroup);
                _delayResumeEnumerator = null;
            }
        }

        private void AddSubscriptions()
        {
            PermissionsModel.CurrentPermissionsNotification.OnChange += OnShowUserPermissionNotification;
            PermissionsModel.CurrentPermissionRequestResult.OnChange += OnGotPermissionRequestResult;
        }

        private void RemoveSubscriptions()
        {
            PermissionsModel.CurrentPermissionRequestResult.OnChange -= OnGotPermissionRequestResult;
            PermissionsModel.CurrentPermissionsNotification.OnChange -= OnShowUserPermissionNotification;
        }

        private void StartCheckAllPermissions()
        {
            // Success moves on to the initial loader. Any failure ends in a generic error that
            // restarts the application.
            PermissionsModel.EnsureAllPermissionsGranted().
                Then(ContinueToInitalLoader)
                .Fail(HandleExceptionDuringPermissionRequests);
        }

        private void HandlePermissionResultState()
        {
            // An existing result is processed. With no result yet, the request is issued again.
            if (PermissionsModel.CurrentPermissionRequestResult.Value != null)
            {
                ProcessPermissionRequestResult();
            }
            else
            {
                //We enter here at startup if things fail and we are already in the middle of checking permissions
                RepeatPermissionRequest();
            }
        }

        private void HandlePendingPermissionRequired()
        {
            // Only logs the inconsistency; execution continues below regardless.
            if (!IsUserPermissionActionPending)
            {
                Log.Error(this, "::HandlePendingPermissionRequired > No permissions currently required - logic state error.");
            }

            // If the current permission is already held, no request is made: subscriptions are
            // added and the model moves to the next permission.
            if (PermissionsModel.HasPermissionFor(PermissionsModel.CurrentPermission))
            {
                AddSubscriptions();
                PermissionsModel.ResumeCheckingNextPermission();
                return;
            }

            // Stored before the request so the state is re-evaluated once the app unpauses after
            // the request.
            _onResumeAfterPermissionRequest = HandlePermissionResultState;

            PermissionsModel.ExecutePermissionRequest();
        }

        /// <summary>
        /// Same flow as HandlePendingPermissionRequired, without the consistency log. It is reached
        /// from HandlePermissionResultState when no result exists yet.
        /// </summary>
        private void RepeatPermissionRequest()
        {
            if (PermissionsModel.HasPermissionFor(PermissionsModel.CurrentPermission))
            {
                AddSubscriptions();
                PermissionsModel.ResumeCheckingNextPermission();
                return;
            }

            _onResumeAfterPermissionRequest = HandlePermissionResultState;

            PermissionsModel.ExecutePermissionRequest();
        }

        private void OnShowUserPermissionNotification(PermissionNotification permissionNotification)
        {
            // Null values, such as the one produced when the notification is cleared, are ignored.
            if (permissionNotification != null)
            {
                // Cleared before dispatching, so a later entry into this state does not show the
                // same notification again.
                PermissionsModel.ClearCurrentUserNotification();
                Dispatch(StateMachineEvents.Triggers.NativeDialogue, permissionNotification);
            }
        }

        private void HandleExceptionDuringPermissionRequests(Exception ex)
        {
            // The exception itself is not inspected. Every failure maps to the same generic error
            // with a restart callback.
            ThrowError(Error.GenericError.WithCallBack(ApplicationModel.RestartApplication), true);
        }

        private void OnGotPermissionRequestResult(PermissionRequestResult result)
        {
            if (result != null)
            {
                // Unsubscribes at once so a single result is handled only once.
                // ProcessPermissionRequestResult subscribes again.
                PermissionsModel.CurrentPermissionRequestResult.OnChange -= OnGotPermissionRequestResult;
                // Continues only when this request succeeded and no other permission is still
                // missing. Otherwise the model processes the result.
                if (result.Result && PermissionsModel.AllPermissionsGranted)
                {
                    ContinueToInitalLoader();
                    return;
                }

                ProcessPermissionRequestResult();
            }
        }
        
        private void ProcessPermissionRequestResult()
        {
            AddSubscriptions();
            PermissionsModel.ProcessPermissionResult();
        }
    }
}
