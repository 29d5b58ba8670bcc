/*
 * Four CRM states, Pending, Ready, Open and Closed, numbered 0 to 3 in declaration order.
 */
namespace SelneTia.CyleBex.Domains.Crm.Impl
{
    internal enum CrmState
    {
        Pending,
        Ready,
        Open,
        Closed
    }
}
