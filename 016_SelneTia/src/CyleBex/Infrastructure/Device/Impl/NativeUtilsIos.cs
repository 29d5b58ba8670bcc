/*
 * Returns a promise that is dispatched when the app next comes back from a pause, tracked through
 * the lifecycle's pause event; pause notifications with true are ignored.
 */
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Infrastructure.Device.Impl
{
    public class NativeUtilsIos : INativeUtils
    {
        private IUnityLifecycle _unityLifecycle;

        private IPromise _appSettingsPromise;

        public NativeUtilsIos(IUnityLifecycle unityLifecycle)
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

            // The handler removes itself first, then dispatches and clears the field, so each
            // promise is dispatched at most once and later pause changes are ignored.
            _unityLifecycle.ApplicationPaused -= OnApplicationPause;
            _appSettingsPromise.Dispatch();
            _appSettingsPromise = null;
        }
    }
}
