/*
 * Declares running an action after a given time span.
 */
namespace SelneTia.CyleBex.Domains.Crm
{
    using System;

    public interface ICrmDeferredCall
    {
        void Execute(TimeSpan time, Action action);
    }
}
