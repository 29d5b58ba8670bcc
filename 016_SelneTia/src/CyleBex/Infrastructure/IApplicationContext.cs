/*
 * Process-wide app context: platform, selected environment, API token, device data, persistent
 * store and install-cookie flag. WipeUserData clears user data, and UserDataWiped is the matching
 * event.
 */
namespace SelneTia.CyleBex.Infrastructure
{
    using System;
    using FileManagement;
    using Device;

    public interface IApplicationContext
    {
        Platform Platform { get; }
        EnvironmentType Environment { get; set; }
        string ApiToken { get; set; }

        bool HasInstallCookie { get; }
        IDeviceDataProvider Device { get; }
        bool IsFacebookLogoutRequired { get; set; }
        IPersistentStore PersistentStore { get; }
        event Action UserDataWiped;
        void WipeUserData();
        Platform DefaultEditorPlatform { get; set; }
    }
}
