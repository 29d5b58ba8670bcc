/*
 * Holds the cached platform, version and build strings that bridge subclasses fill lazily.
 */
namespace SelneTia.Framework.Mvp.Models.Native
{
    public abstract class NativeBridgeBase
    {
        protected string _platform;
        protected string _bundleVersion;
        protected string _bundleBuild;
    }
}
