/*
 * One promise-based call to open the app's settings outside the game.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Integration.Device
{
    public interface IExternalNavigationService
    {
        IPromise OpenAppSettings();
    }
}
