/*
 * Instance form of GenericDeferredCall.Execute: the same construction, where any exception, such
 * as an uninitialised scheduler, yields null.
 */
using System;

namespace SelneTia.CyleBex.Core.Async.Impl
{
    public class DeferredCallFactory : IDeferredCallFactory
    {
        public IDeferredCall Execute(TimeSpan time, Action action, bool useIngameTimer = false, bool executeOnMainThread = true)
        {
            try
            {
                return new GenericDeferredCall(time, action, useIngameTimer, executeOnMainThread);
            }
            catch
            {
                return null;
            }
        }
    }
}
