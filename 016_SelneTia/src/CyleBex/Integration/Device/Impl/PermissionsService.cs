/*
 * Combines two permission back ends behind one service: checks, requests and the settings launch
 * go to a PermissionsProvider created here, while escalation, verbose logging and the Show event
 * go to the AndroidPermissions MonoBehaviour singleton.
 */
using System;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Device;
using SelneTia.CyleBex.Infrastructure.Device.Impl;

namespace SelneTia.CyleBex.Integration.Device.Impl
{
    public class PermissionsService : IPermissionsService, IAndroidPermissions
    {
        private IPermissionsProvider _provider;
        private AndroidPermissions _androidPermissions;

        public PermissionsService()
        {
            _provider = new PermissionsProvider();
            _androidPermissions = CoreTechSingleton.GetMonoBehaviourSingletonObject<AndroidPermissions>(true);
            // The singleton is given the same provider, so escalation works on the same permission
            // state as the direct checks.
            _androidPermissions.PermissionsProvider = _provider;
        }

        public bool HasPermissionFor(Permission permission)
        {
            return _provider.HasPermissionFor(permission);
        }

        public void RequestUserPermissionFor(Permission permission)
        {
            _provider.RequestUserPermissionFor(permission);
        }

        public void LaunchPermissionsSettings()
        {
            _provider.LaunchPermissionsSettings();
        }

        public bool WillPermissionRequestShowPopup(Permission permission)
        {
            return _provider.WillPermissionRequestShowPopup(permission);
        }

        public bool ShouldShowSettingsScreenToUser(Permission permission)
        {
            return _provider.ShouldShowSettingsScreenToUser(permission);
        }

        /// <summary>
        /// Handlers are attached to and removed from the singleton itself, so they stay registered
        /// there.
        /// </summary>
        public event Action<Permission, bool, Action> Show
        {
            add => _androidPermissions.Show += value;
            remove => _androidPermissions.Show -= value;
        }
        
        /// <summary>
        /// The promised bool comes straight from the singleton; nothing here checks the permission
        /// first.
        /// </summary>
        public IPromise<bool> EscalatePermissionIfRequired(Permission permission)
        {
            return _androidPermissions.EscalatePermissionIfRequired(permission);
        }
        
        public void ToggleVerbose(bool value)
        {
            _androidPermissions.ToggleVerbose(value);
        }
    }
}
