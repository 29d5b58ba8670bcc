/*
 * Lifecycle of an offer item, moved between states through the manager's state machine.
 */
namespace SelneTia.CyleBex.Domain.Crm.Impl
{
    internal enum CrmState
    {
        Pending,
        Ready,
        Open,
        Closed
    }
}
