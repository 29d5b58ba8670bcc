/*
 * Builds trackers by passing every argument straight to a new AppsFlyerAndroidTracker, whichever
 * platform is running.
 */
namespace SelneTia.CyleBex.Infrastructure.Tracking
{
  internal class AppsFlyerTrackerFactory : IAppsFlyerTrackerFactory
  {
    public IAppsFlyerTrackerInternal Create(string developerKey, string appId, string gcmProjectNumber, bool isDebug = false)
    {
      return new AppsFlyerAndroidTracker(developerKey, appId, gcmProjectNumber, isDebug);
    }
  }
}
