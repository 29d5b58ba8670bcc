/*
 * Factory contract for deferred calls, an injectable alternative to GenericDeferredCall.Execute.
 */
using System;

namespace SelneTia.CyleBex.Core.Async
{
    public interface IDeferredCallFactory
    {
        IDeferredCall Execute(TimeSpan time, Action action, bool useIngameTimer = false, bool executeOnMainThread = true);
    }
}
