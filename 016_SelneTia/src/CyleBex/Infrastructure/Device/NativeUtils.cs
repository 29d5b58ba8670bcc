namespace SelneTia.CyleBex.Infrastructure.Device
{
    public class NativeUtils
    {
        public static INativeUtils Create(IUnityLifecycle unityLifecycle)
        {
#if PLATFORM_IOS
            return new Impl.NativeUtilsIos(unityLifecycle);
#else
            return new Impl.NativeUtils(unityLifecycle);
#endif
        }
    }
}
