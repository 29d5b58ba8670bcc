/*
 * Creates the internal AppsFlyer tracker from a developer key, an app id and a push project
 * number, optionally in debug mode.
 */
namespace SelneTia.CyleBex.Infrastructure.Tracking
{
#pragma warning disable 108, 114
    internal interface IAppsFlyerTrackerFactory
    {
        IAppsFlyerTrackerInternal Create(string developerKey, string appId, string gcmProjectNumber, bool isDebug = false);
    }
#pragma warning restore 108, 114
}
