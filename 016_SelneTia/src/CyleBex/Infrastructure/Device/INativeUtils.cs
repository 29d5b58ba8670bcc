/*
 * Opens the app's system settings screen and returns a promise.
 */
namespace SelneTia.CyleBex.Infrastructure.Device
{
    using Core.Promises;

    public interface INativeUtils
    {
        IPromise OpenAppSettings();
    }
}
