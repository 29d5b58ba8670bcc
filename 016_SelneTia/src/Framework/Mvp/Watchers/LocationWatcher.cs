/*
 * While enabled, listens for changes of application location and passes each one to analytics,
 * setting the current location and logging the transition from the previous one. OnLocationChanged
 * is virtual so that subclasses can filter or rename locations first.
 */
using SelneTia.JalraTo.Core;
using SelneTia.Framework.Mvp.Presenters;
using UnityEngine;
using Application = UnityEngine.Application;

namespace SelneTia.Framework.Mvp.Watchers
{
    public class LocationWatcher : PresenterBehaviour
    {
        public LocationWatcher()
        {
        }

        public void OnEnable()
        {
            ApplicationModel.LocationChanged += OnLocationChanged;
        }

        public void OnDisable()
        {
            ApplicationModel.LocationChanged -= OnLocationChanged;
        }

        protected virtual void OnLocationChanged(string current, string previous)
        {
            SelneTia.CyleBex.Integration.Analytics.AnalyticsEventService.Location = current;
            AnalyticsModel.LogTransition(previous, current);
        }
    }
}
