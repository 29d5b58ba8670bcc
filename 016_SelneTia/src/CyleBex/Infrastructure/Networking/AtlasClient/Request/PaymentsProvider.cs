/*
 * Store codes with fixed values. Unknown is 0, so it is the default, and 3 and 4 have no name.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request
{
    public enum PaymentsProvider
    {
        Unknown = 0,
        AppStore = 1,
        GooglePlay = 2,
        Amazon = 5
    }
}
