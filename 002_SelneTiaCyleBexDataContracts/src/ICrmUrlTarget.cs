/*
 * A CRM target whose destination is a URL string.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmUrlTarget : ICrmTarget
    {
        string TargetUrl { get; }
    }
}
