/*
 * Runs a permission check over every value of the Permission enum, one at a time, and resolves a
 * promise once the enumeration ends. Each permission is first tested with the permissions service.
 * An already granted one advances at once, while a missing one is escalated and its outcome
 * published as a PermissionRequestResult, whose ContinueChecks action the UI must trigger through
 * ProcessPermissionResult. Show events from the service become PermissionNotification values when
 * Enabled is set, and ExecutePermissionRequest runs the request action they carry. Initialize
 * subscribes before checks start, EnsureAllPermissionsGranted starts a run, and Reset clears state
 * for the next one.
 */
namespace SelneTia.JalraTo.Mvp.Models.Permissions
{
    using System;
    using System.Collections.Generic;
    using SelneTia.JalraTo.Core.Extensions.CSharp;
    using SelneTia.JalraTo.Mvp.Models.Message;
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.Infrastructure.Device.Impl;
    using SelneTia.CyleBex.Integration.Device;
    using SelneTia.Framework.Mvp;

    public class CashmanPermissionsModel : Model, ICashmanPermissionsModel
    {
        private readonly MutableBindableProperty<PermissionNotification> _currentPermissionNotification = new MutableBindableProperty<PermissionNotification>();
        private readonly MutableBindableProperty<PermissionRequestResult> _currentPermissionRequestResult = new MutableBindableProperty<PermissionRequestResult>();

        /// <summary>
        /// Promise for the current run. EnsureAllPermissionsGranted creates it, and it is
        /// dispatched when the enumerator is exhausted.
        /// </summary>
        private IPromise _outcome;
        /// <summary>
        /// Position in RequiredPermissions. CurrentPermission and every advance read it, so
        /// StartCheckAllPermissions must set it first.
        /// </summary>
        private IEnumerator<Permission> _permissionEnumerator;
        private Action _currentPermissionRequestAction;
        /// <summary>
        /// Keeps the last request action after ResetResultValues clears the current one, so
        /// ExecutePermissionRequest can be called again to retry.
        /// </summary>
        private Action _lastPermissionRequestAction;
        private IPermissionsService _permissionsApi;
        private IEnumerable<Permission> _requiredPermissions;

        private IPermissionsService PermissionsApi
        {
            get { return CoreTechContext.Permissions; }
        }

        private IEnumerable<Permission> RequiredPermissions
        {
            // The value returned by GetEnumValues<Permission>() is cached on first use and reused
            // by later runs.
            get { return _requiredPermissions ?? (_requiredPermissions = CSharpExtensions.GetEnumValues<Permission>()); }
        }

        private static bool PlatormRequiresPermissions
        {
            get { return true; }
        }

        protected override void Initialize()
        {
            // When permissions are not required, the model reports everything granted and never
            // subscribes to Show events.
            if (!PlatormRequiresPermissions)
            {
                //nothing to check.. run with it
                AllPermissionsGranted = true;
                return;
            }

            PermissionsApi.Show += OnShowPermissionDialogue;
        }

        public bool Enabled { get; set; }
        public bool AllPermissionsGranted { get; private set; }

        public Permission CurrentPermission
        {
            get
            {
                if (_permissionEnumerator == null)
                {
                    Log.Error(this, "::CurrentlyCheckingPermission > _permissionEnumerator not set");
                }
                return _permissionEnumerator.Current;
            }
        }

        public bool IsUserPermissionNotificationPending { get { return _currentPermissionNotification.Value != null; } }

        public bool IsUserPermissionActionPending { get { return _currentPermissionRequestAction != null; } }

        public bool IsPermissionResultPending { get; private set; }

        public BindableProperty<PermissionNotification> CurrentPermissionsNotification
        {
            get { return _currentPermissionNotification; }
        }

        public BindableProperty<PermissionRequestResult> CurrentPermissionRequestResult
        {
            get { return _currentPermissionRequestResult; }
        }

        /// <summary>
        /// A second call before Reset logs an error and replaces the stored promise. Only the
        /// newest promise is dispatched when the run ends.
        /// </summary>
        public IPromise EnsureAllPermissionsGranted()
        {
            if (_outcome != null)
            {
                Log.Error(this, "A promise already exists - was cleanup of previous checks skipped?");
            }

            _outcome = new Promise();
            _outcome.Then(_outcome.Dispatch).Fail(_outcome.ReportFail);
            ResetResultValues();

            StartCheckAllPermissions();
            return _outcome;
        }

        public bool HasPermissionFor(Permission permission)
        {
            return PermissionsApi.HasPermissionFor(permission);
        }

        public void ExecutePermissionRequest()
        {
            // Falls back to the previous action when none is pending, because ResetResultValues on
            // the next line clears the current one.
            _lastPermissionRequestAction = _currentPermissionRequestAction ?? _lastPermissionRequestAction;
            ResetResultValues();

            if (_lastPermissionRequestAction == null)
            {
                Log.Error(this, "ExecutePermissionRequest > No callback to invoke!");
            }

            _lastPermissionRequestAction.Call();
        }

        public void ResumeCheckingNextPermission()
        {
            // Drops the pending request action and advances past the current permission without
            // granting it. If it was the last one, the run still completes with
            // AllPermissionsGranted set.
            _currentPermissionRequestAction = null;
            MoveToNextPermissionCheck();
        }

        public void ProcessPermissionResult()
        {
            if (CurrentPermissionRequestResult.Value == null)
            {
                Log.Warn(this, "Logic error - shouldn't call ProccessPermissionResult when no result is pending");
                return;
            }

            // The continuation is read before the result is cleared, so a new result that the
            // continuation publishes synchronously is not wiped afterwards.
            var prevPermissionResult = CurrentPermissionRequestResult.Value.ContinueChecks;

            _currentPermissionRequestResult.Value = null;

            if (prevPermissionResult == null)
            {
                Log.Error(this, "::ProcessPermissionResult > nextAction to perform is null!!");
                return;
            }

            prevPermissionResult.Call();
        }

        public void ClearCurrentUserNotification()
        {
            _currentPermissionNotification.Set(null);
        }

        private void ResetResultValues()
        {
            _currentPermissionRequestResult.Value = null;
            _currentPermissionNotification.Value = null;
            _currentPermissionRequestAction = null;
        }

        /// <summary>
        /// Ignored unless Enabled is true, so Show events arriving after Reset produce no
        /// notification.
        /// </summary>
        private void OnShowPermissionDialogue(Permission permission, bool willShowSettingsScreen, Action permissionRequest)
        {
            if (Enabled)
            {
                _currentPermissionNotification.Set(CreateError(permission, willShowSettingsScreen, permissionRequest));
            }
        }

        private void StartCheckAllPermissions()
        {
            if (!PlatormRequiresPermissions)
            {
                AllPermissionsGranted = true;
                _outcome.Dispatch();
                return;
            }

            _permissionEnumerator = RequiredPermissions.GetEnumerator();
            _permissionEnumerator.Reset();
            MoveToNextPermissionCheck();
        }

        private void CheckCurrentPermission()
        {
            // Only AlreadyGranted advances here. Granted and Denied wait for
            // ProcessPermissionResult to run the continuation stored in the published result.
            DoPermissionCheck(CurrentPermission).Then(permissionState =>
            {
                if (permissionState == PermissionState.AlreadyGranted)
                {
                    MoveToNextPermissionCheck();
                }
            });
        }

        private void MoveToNextPermissionCheck()
        {
            // When no permissions remain, the run ends by flagging all granted and dispatching the
            // outcome promise.
            if (_permissionEnumerator.MoveNext())
            {
                CheckCurrentPermission();
            }
            else
            {
                AllPermissionsGranted = true;
                _outcome.Dispatch();
            }
        }

        private IPromise<PermissionState> DoPermissionCheck(Permission permission)
        {
            ResetResultValues();
            var hasPermission = PermissionsApi.HasPermissionFor(permission);
            var outcome = new Promise<PermissionState>();

            if (!hasPermission)
            {
                // IsPermissionResultPending stays true until the escalation promise reports back,
                // and any earlier result is cleared in the meantime.
                IsPermissionResultPending = true;
                _currentPermissionRequestResult.Set(null);
                PermissionsApi.EscalatePermissionIfRequired(permission).Then(permissionAllowed =>
                {
                    // An allowed permission continues to the next one, while a denied one repeats
                    // CheckCurrentPermission on the same permission. A denied permission therefore
                    // leaves the loop only through a later grant or ResumeCheckingNextPermission.
                    var nextPermissionAction = permissionAllowed ? new Action(MoveToNextPermissionCheck) : CheckCurrentPermission;
                    var permissionResult = new PermissionRequestResult(permissionAllowed, nextPermissionAction);

                    IsPermissionResultPending = false;
                    _currentPermissionRequestResult.Set(permissionResult);
                    outcome.Dispatch(!permissionAllowed ? PermissionState.Denied : PermissionState.Granted);
                });
            }
            else
            {
                outcome.Dispatch(PermissionState.AlreadyGranted);
            }

            return outcome;
        }

        private PermissionNotification CreateError(Permission permission, bool willShowSettingsScreen, Action permissionRequest)
        {
            // A second Show event while a request action is pending yields a null notification and
            // keeps the first action.
            if (IsUserPermissionActionPending)
            {
                Log.Error(this, "Permission error already exists... this should be null at this point. Please resolve previous error first!");
                return null;
            }

            _currentPermissionRequestAction = permissionRequest;
            return willShowSettingsScreen ? PermissionNotification.RedirectingToSettings : PermissionNotification.PermissionsRequired;
        }

        /// <summary>
        /// Disables Show handling and clears the run, so the next EnsureAllPermissionsGranted call
        /// starts fresh. AllPermissionsGranted becomes false because PlatormRequiresPermissions
        /// returns true.
        /// </summary>
        public override void Reset()
        {
            Enabled = false;
            _outcome = null;
            _lastPermissionRequestAction = null;
            _permissionEnumerator = null;
            ResetResultValues();

            IsPermissionResultPending = false;
            AllPermissionsGranted = !PlatormRequiresPermissions;
        }

        private enum PermissionState
        {
            AlreadyGranted,
            Granted,
            Denied
        }
    }

    /// <summary>
    /// Pairs whether the escalated permission was allowed with the action that continues the run.
    /// Both are fixed at construction.
    /// </summary>
    public class PermissionRequestResult
    {
        private readonly bool _result;
        private readonly Action _continueChecks;

        internal PermissionRequestResult(bool result, Action continueChecks)
        {
            _result = result;
            _continueChecks = continueChecks;
        }

        public bool Result { get { return _result; } }
        public Action ContinueChecks { get { return _continueChecks; } }
    }
}
