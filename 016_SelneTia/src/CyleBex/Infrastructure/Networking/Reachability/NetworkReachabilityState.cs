/*
 * Network reachability result: reachable, not reachable, or unknown.
 */
namespace SelneTia.CyleBex.Infrastructure.Networking.Reachability
{
    public enum NetworkReachabilityState
    {
        Reachable,
        NotReachable,
        Unknown
    }
}
