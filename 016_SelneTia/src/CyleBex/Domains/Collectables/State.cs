/*
 * Lifecycle stages from Unknown through Pending, Running, Completed and Ended.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    public enum State
    {
        Unknown,
        Pending,
        Running,
        Completed,
        Ended
    }
}
