/*
 * Copies the application's current location into the core-tech context's analytics events on every
 * location change. It subscribes when the watcher is initialized and unsubscribes when it is
 * disposed.
 */
#region

using SelneTia.Framework.Utilities;

#endregion

namespace SelneTia.JalraTo.Mvp.Watchers
{
    public class CashmanLocationWatcher : CashmanWatcherBehaviour
    {
        protected override void Initialize()
        {
            ApplicationModel.LocationChanged += OnLocationChanged;
        }

        protected override void Dispose()
        {
            ApplicationModel.LocationChanged -= OnLocationChanged;
        }

        protected virtual void OnLocationChanged(string current, string previous)
        {
            GetCoreTechContext().AnalyticsEvents.Location = current;
        }
    }
}
