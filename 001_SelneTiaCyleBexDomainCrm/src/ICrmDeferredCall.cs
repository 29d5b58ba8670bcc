/*
 * Runs an action once after a delay, used for queue and tile timing.
 */
using System;

namespace SelneTia.CyleBex.Domain.Crm
{
    public interface ICrmDeferredCall
    {
        void Execute(TimeSpan time, Action action);
    }
}
