/*
 * Adds checks and requests for each Permission to IAndroidPermissions. The two query methods let a
 * caller choose between asking again and sending the user to settings.
 */
namespace SelneTia.CyleBex.Integration.Device
{
    using SelneTia.CyleBex.Infrastructure.Device;
    using SelneTia.CyleBex.Infrastructure.Device.Impl;

    public interface IPermissionsService : IAndroidPermissions
    {
        bool HasPermissionFor(Permission permission);
        void RequestUserPermissionFor(Permission permission);
        void LaunchPermissionsSettings();

        bool WillPermissionRequestShowPopup(Permission permission);
        bool ShouldShowSettingsScreenToUser(Permission permission);
    }
}
