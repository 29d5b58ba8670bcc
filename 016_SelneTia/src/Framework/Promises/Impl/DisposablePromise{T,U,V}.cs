/*
 * Gives the three-argument Promise disposal. The constructor registers each instance with
 * DisposablePromiseWrapper, and Dispose hands it back to that wrapper before removing all
 * listeners. The static DisposeAll only calls the wrapper's DisposeAll.
 */
using SelneTia.CyleBex.Core.Promises;
using UnityEngine;
 
namespace SelneTia.Framework.Promises.Impl
{
    public class DisposablePromise< T, U, V > : Promise <T, U, V>, IDisposablePromise
    {
        #region Constructors
        public DisposablePromise () : base()
        {
            DisposablePromiseWrapper.Register (this);
        }
        #endregion
 
        #region IDisposablePromise Interface
        public static void DisposeAll ()
        {
            DisposablePromiseWrapper.DisposeAll ();
        }
        
        public virtual void Dispose ()
        {
            DisposablePromiseWrapper.Dispose (this);
            RemoveAllListeners ();
        }
        #endregion
    }
}
