/*
 * Hands out a promise that settles the next time the app resumes from a pause, by listening to the
 * lifecycle's pause event from the call until that resume. A second call before the resume
 * replaces the stored promise, so only the latest one is dispatched.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
    public class NativeUtils : INativeUtils
    {
        private IUnityLifecycle _unityLifecycle;

        private IPromise _appSettingsPromise;

        public NativeUtils(IUnityLifecycle unityLifecycle)
        {
            _unityLifecycle = unityLifecycle;
        }

        public IPromise OpenAppSettings()
        {
            _appSettingsPromise = new Promise();
            _unityLifecycle.ApplicationPaused += OnApplicationPause;
            return _appSettingsPromise;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (_appSettingsPromise == null)
            {
                return;
            }

            //Don't resolve the promise until the user resumes the app
            if (pauseStatus)
            {
                return;
            }

            // Unsubscribing before dispatch makes later resumes do nothing, and clearing the field
            // sends any extra subscription out at the null check.
            _unityLifecycle.ApplicationPaused -= OnApplicationPause;
            _appSettingsPromise.Dispatch();
            _appSettingsPromise = null;
        }
    }
}
