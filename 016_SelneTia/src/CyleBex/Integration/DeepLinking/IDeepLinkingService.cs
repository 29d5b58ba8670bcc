/*
 * Mirrors Unity's OnDestroy and OnApplicationPause callbacks, so an owning component can forward
 * them along with the paused flag.
 */
namespace SelneTia.CyleBex.Integration.DeepLinking
{
    public interface IDeepLinkingService
    {
        void OnDestroy();
        void OnApplicationPause(bool paused);
    }
}
