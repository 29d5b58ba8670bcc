/*
 * Sends the device's advertising details to Atlas once. The constructor subscribes to IInitData on
 * the router, and the first init data received triggers a single mobile payload holding the
 * advertising id and whether ad tracking is enabled.
 */
namespace SelneTia.CyleBex.Integration.Tracking.Advertising.Impl
{
    using System.Collections.Generic;
    using Atlas;
    using DataContracts;
    using Routing;
    using Infrastructure.Tracking.Advertising;

    /// <summary>
    /// A service to track advertising data service
    /// </summary>
    public class AdvertisingTrackingService
    {
        #region Constructors

        /// <param name="atlas">Atlas Service</param>
        public AdvertisingTrackingService(IAtlasService atlas, IDataRouterService router)
        {
            Atlas = atlas;
            Router = router;
            Router.Subscribe<IInitData>(SendAdvertisingDetails);                              
        }
        #endregion

        #region Properties

        public IAtlasService Atlas { get; private set; }
        public IDataRouterService Router { get; private set; }

        #endregion

        #region Utility
        private void SendAdvertisingDetails(IInitData data)
        {
            // Unsubscribing first makes this a one-shot handler, so later init data sends nothing
            // more.
            Router.Unsubscribe<IInitData>(SendAdvertisingDetails);
            const string idField = "advertising_id";
            const string enabledField = "advertising_tracking_enabled";
            // Payload values are strings, and the flag goes through bool.ToString, so it is sent
            // as "True" or "False".
            Atlas.SendMobilePayload(
                new Dictionary<string, string>
                {                    
                    { idField, AdvertisingInfo.AdvertisingId },
                    { enabledField, AdvertisingInfo.IsAdvertisingTrackingEnabled.ToString()}
                }
            );
        }

        #endregion
    }

}
