/*
 * Keeps at most one pending promise per permission and resolves it from the platform's answer.
 * EscalatePermissionIfRequired asks the provider first and resolves true at once if the permission
 * is already held. Otherwise it raises Show so a listener can present its own UI and later run the
 * supplied callback, or it requests directly when nobody listens. The platform reports back
 * through OnPermissionPopupComplete, and ProcessPromise removes the entry and resolves it with the
 * provider's current answer. PermissionsProvider must be assigned before any request.
 */
using System;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
    [DisallowMultipleComponent]
    internal class AndroidPermissions : MonoBehaviour, IAndroidPermissions
    {
        #region properties and fields

        /// <summary>
        /// Marker string sent back after the settings screen instead of a permission name.
        /// </summary>
        public const string ShowSettingsRequest = "SHOW_SETTINGS_REQUEST";
        
        private IDictionary<Permission, IPromise<bool>> _promises = new Dictionary<Permission, IPromise<bool>>();
        public event Action<Permission, bool, Action> Show;
        
        #endregion

        #region public methods

        public IPermissionsProvider PermissionsProvider { get; set; }
        
        /// <summary>
        /// Will return
        /// 1) true if user has permission
        /// 2) true if provider has escalated permission to user successfully and user granted it
        /// 3) false if user deny permission
        /// </summary>
        /// <param name="permission">the permission type of the request</param>
        /// <returns></returns>
        public IPromise<bool> EscalatePermissionIfRequired(Permission permission)
        {
            // A repeat call while a request is still pending gets the same promise, so concurrent
            // callers share one prompt and one result.
            if (_promises.ContainsKey(permission) && _promises[permission].State == BasePromise.PromiseState.Pending)
            {
                return _promises[permission];
            }
            IPromise<bool> promise = new Promise<bool>();
            // Stored before any prompt starts, so a platform callback arriving later can find it;
            // a finished entry for the same permission is simply replaced.
            _promises[permission] = promise;
            if (this.PermissionsProvider != null)
            {
                var hasPermission = this.PermissionsProvider.HasPermissionFor(permission);
                if (!hasPermission)
                {
                    if (this.Show != null)
                    {
                        // The listener gets the permission, whether the settings-screen route
                        // applies, and a callback; nothing is requested until it invokes that
                        // callback, so the promise stays pending until then.
                        this.Show(permission, this.PermissionsProvider.ShouldShowSettingsScreenToUser(permission), () => Request(permission));
                    }
                    else
                    {
                        Request(permission);
                    }
                }
                else
                {
                    // Already granted: the entry is dropped and the promise resolves
                    // synchronously, so the caller's handlers run before this method returns.
                    _promises.Remove(permission);
                    promise.Dispatch(true);
                }
            }
            else
            {
                // With no provider the promise is returned unresolved and stays pending in the
                // map, so later calls for this permission return it too.
                Log.Error(this, "No permission provider configured!");
            }
            return promise;
        }
        
        public void ToggleVerbose(bool value)
        {
            this.PermissionsProvider.ToggleVerbose(value);
        }

        #endregion

        #region private methods

        private void Request(Permission permission)
        {
            // When the provider says the settings screen applies, the app settings are opened
            // instead of the system permission prompt.
            if (this.PermissionsProvider.ShouldShowSettingsScreenToUser(permission))
            {
                this.PermissionsProvider.LaunchPermissionsSettings();
            }
            else
            {
                this.PermissionsProvider.RequestUserPermissionFor(permission);
            }
        }

        public void OnPermissionPopupComplete(string permissionAsString)
        {
            // A return from the settings screen names no permission, so every pending entry is
            // re-checked; ToArray takes a snapshot because ProcessPromise removes entries during
            // the loop.
            if (permissionAsString.Equals(ShowSettingsRequest))
            {
                foreach (var kvp in _promises.ToArray())
                {
                    ProcessPromise(kvp.Key);
                }
            }
            else
            {
                var permission = PermissionFactory.Parse(permissionAsString);
                ProcessPromise(permission);
            }
        }

        private void ProcessPromise(Permission permission)
        {
            // Unknown or already-handled permissions are ignored, so duplicate callbacks cannot
            // resolve a promise twice.
            if (_promises.ContainsKey(permission) && _promises[permission] != null) //make sure that this was not already called
            {
                var promise = _promises[permission];
                // Removed before dispatch whatever the answer, so the next
                // EscalatePermissionIfRequired call for this permission starts a fresh request.
                _promises.Remove(permission);
                if (this.PermissionsProvider.HasPermissionFor(permission))
                {
                    promise.Dispatch(true);
                }
                else
                {
                    promise.Dispatch(false);
                }
            }
        }

        #endregion
    }
}
