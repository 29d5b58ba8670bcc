/*
 * Low-level permission calls: check whether a permission is granted, ask the user, predict whether
 * asking shows a popup or needs the settings screen, and open settings.
 */
namespace SelneTia.CyleBex.Infrastructure.Device
{
    using SelneTia.CyleBex.Infrastructure.Device.Impl;

    public interface IPermissionsProvider
    {
        void ToggleVerbose(bool value);
        bool HasPermissionFor(Permission permission);
        void RequestUserPermissionFor(Permission permission);
        void LaunchPermissionsSettings();
        bool WillPermissionRequestShowPopup(Permission permission);
        bool ShouldShowSettingsScreenToUser(Permission permission);
    }
}
