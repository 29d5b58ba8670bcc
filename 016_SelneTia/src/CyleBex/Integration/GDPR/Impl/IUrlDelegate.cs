/*
 * One-method hook that opens the given URL string.
 */
namespace SelneTia.CyleBex.Integration.GDPR.Impl
{
    public interface IUrlDelegate
    {
        void OpenUrl(string url);
    }
}
