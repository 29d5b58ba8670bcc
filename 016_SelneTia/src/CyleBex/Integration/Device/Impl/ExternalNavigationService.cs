/*
 * Opens the device's app settings screen through a native utilities object that the constructor
 * creates from the Unity lifecycle and keeps.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Infrastructure;
using SelneTia.CyleBex.Infrastructure.Device;

#nullable enable
namespace SelneTia.CyleBex.Integration.Device.Impl
{
    internal class ExternalNavigationService : IExternalNavigationService
    {
        private readonly INativeUtils _nativeUtils;
        
        public ExternalNavigationService(IUnityLifecycle unityLifecycle)
        {
            _nativeUtils = NativeUtils.Create(unityLifecycle);
        }

        public IPromise OpenAppSettings()
        {
            return _nativeUtils.OpenAppSettings();
        }
    }
}
