/*
 * Escalates an Android permission when needed, giving a promise of a bool; Show hands listeners a
 * permission, a flag and a callback action.
 */
namespace SelneTia.CyleBex.Infrastructure.Device
{
    using System;
    using Core.Promises;
    using SelneTia.CyleBex.Infrastructure.Device.Impl;

    public interface IAndroidPermissions
    {
        event Action<Permission, bool, Action> Show;

        IPromise<bool> EscalatePermissionIfRequired(Permission permission);

        void ToggleVerbose(bool value);
    }

}
