/*
 * Holds the process-wide IAppStore, which CreateAppStore builds once from a receipt verifier and
 * an optional logger.
 */
using System;
using SelneTia.CyleBex.Infrastructure.Payments.Impl;

namespace SelneTia.CyleBex.Infrastructure.Payments
{
    public class Factory
    {
        public Factory() { }
        public static IAppStore AppStore { get; private set; }

        public static void CreateAppStore(IReceiptVerifier verifier, IAppStoreLogger logger = null)
        {
            // AppStore stays null until this runs; a second call throws instead of replacing the
            // store.
            if (AppStore == null)
            {
                AppStore = new AppStore(verifier, logger);
            }
            else
            {
                throw new Exception("Double initialization");
            }
        }
    }
}
