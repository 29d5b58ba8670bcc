/*
 * Exposes the data router as a Unity component: each Subscribe, Unsubscribe, Publish and
 * TryPublish call is forwarded to a lazily created router service, which hands published data to
 * the actions subscribed for that type. DataRouterService keeps its subscribers in a static
 * RouterCollection, so every DataRouterService instance shares one set of subscriptions. The
 * private Init and UseGenericMethods methods name each generic router method once per data
 * contract type.
 */
namespace SelneTia.CyleBex.Integration.Routing
{
    using System;
    using System.Collections.Generic;
    using DataContracts;
    using Impl;
    using Infrastructure;
    using Infrastructure.Utility.Driver;
    using Infrastructure.Networking.AtlasClient;
    using SelneTia.CyleBex.Infrastructure.Networking.WebClient.Http;
    using UnityEngine;

    public class DataRouterComponent : MonoBehaviour, IDataRouterService
    {
        #region Fields

        private IDataRouterService _service;

        #endregion

        #region Properties

        /// <summary>
        /// The factory always builds a DataRouterService, and the first non-null result of the
        /// singleton lookup is cached in _service.
        /// </summary>
        public IDataRouterService Service =>
            _service ?? (_service = CoreTechSingleton.GetOrAddSingletonObject(() => new DataRouterService()));

        #endregion

        #region Operations

        public void Subscribe<TType>(Action<TType> action)
        {
            Service.Subscribe(action);
        }

        public void Unsubscribe<TType>(Action<TType> action)
        {
            Service.Unsubscribe(action);
        }

        public void Publish<TType>(TType data)
        {
            Service.Publish(data);
        }

        /// <summary>
        /// With DataRouterService, data is published under TOutput only when it is a TOutput at run
        /// time, and the result says whether that happened. For example, with TInput IInitData and
        /// TOutput a class implementing it, an instance of that class reaches TOutput subscribers
        /// and returns true, while null or any other IInitData returns false and is published
        /// nowhere.
        /// </summary>
        public bool TryPublish<TInput, TOutput>(TInput data) where TOutput : class
        {
            return Service.TryPublish<TInput, TOutput>(data);
        }

        /// <summary>
        /// Only DataRouterService has UnsubscribeAll, so if Service is any other IDataRouterService
        /// these calls do nothing. The generic form drops every subscriber of TType, and the
        /// parameterless form clears all types.
        /// </summary>
        public void UnsubscribeAll<TType>()
        {
            (Service as DataRouterService)?.UnsubscribeAll<TType>();
        }

        public void UnsubscribeAll()
        {
            (Service as DataRouterService)?.UnsubscribeAll();
        }
        
        /// <summary>
        /// Defaults to generic versions of the methods above, with types defined in the provided namespaces
        /// </summary>
        private void Init()
        {            
            // i is always 1 when tested, so Init returns here and none of the UseGenericMethods
            // calls below run. They remain in the method body only as references to each generic
            // instantiation, and Init has no caller in this class.
            var i = 0;
            i++;
            if (i > 0)
                return;

            // The list mixes interfaces, IEnumerable<T> forms and exception types, because each
            // closed generic type is a separate instantiation and needs its own line.
            UseGenericMethods<IInstallData>();
            UseGenericMethods<IInitData>();
            UseGenericMethods<IAfterSpinUpdateData>();
            UseGenericMethods<ISelectedGameConfiguration>();
            UseGenericMethods<IPaymentCreatedData>();
            UseGenericMethods<ICatalogData>();
            UseGenericMethods<IPaymentsConsumedData>();            
            UseGenericMethods<IBonusesCollectedData>();
            UseGenericMethods<IEnumerable<IBaseBonus>>();
            UseGenericMethods<ILeaderboard>();
            UseGenericMethods<IProcessedSpinData>();
            UseGenericMethods<IFacebookConnectedData>();
            UseGenericMethods<IMobilePayloadSentData>();
            UseGenericMethods<IPlayer>();
            UseGenericMethods<Integration.Atlas.IPromotionCrm>();
            UseGenericMethods<IPlatformAccountDeactivatedData>();
            UseGenericMethods<ICrmActionLoggedData>();
            UseGenericMethods<IPromotionTriggeredData>();
            UseGenericMethods<IBetPlacedData>();
            UseGenericMethods<IBetSettledData>();
            UseGenericMethods<IJackpotsUpdate>();
            UseGenericMethods<IJackpotsWinData>();
            UseGenericMethods<IGameUpdate>();
            UseGenericMethods<HttpException>();
            UseGenericMethods<VersionRequiredException>();
            UseGenericMethods<AtlasException>();
            UseGenericMethods<Exception>();
            UseGenericMethods<IEnumerable<IUpsaleWheelMultiplier>>();
            UseGenericMethods<IEnumerable<IAbTest>>();
            UseGenericMethods<IEnumerable<IPermission>>();
            UseGenericMethods<IFacebookApiConfiguration>();
            UseGenericMethods<IEnumerable<ILoyaltyLevel>>();
            UseGenericMethods<IEnumerable<ILoyaltyBonus>>();
            UseGenericMethods<IGamesConfiguration>();
            UseGenericMethods<IEnumerable<IJackpotTemplate>>();
            UseGenericMethods<IEnumerable<IJackpotWin>>();
            UseGenericMethods<IAccountStatus>();
            UseGenericMethods<IEnumerable<ILevel>>();
            UseGenericMethods<IConfiguration>();
            UseGenericMethods<IEnumerable<INotification>>();
            UseGenericMethods<ITutorialConfiguration>();
            UseGenericMethods<IEnumerable<ICommonAsset>>();
            UseGenericMethods<IFeedbackFormConfig>();
            UseGenericMethods<ICrm>();
            UseGenericMethods<IGlobalVault>();
            UseGenericMethods<IGift>();
            UseGenericMethods<IJackpotConfiguration>();
            UseGenericMethods<IFayeConfiguration>();
            UseGenericMethods<ICrmConfiguration>();
            UseGenericMethods<IGdkConfiguration>();
            UseGenericMethods<IGeotrackingConfiguration>();
            UseGenericMethods<ITeakConfiguration>();
            UseGenericMethods<IBonusConfiguration>();
            UseGenericMethods<ITimeoutConfiguration>();
            UseGenericMethods<IPaymentsConfiguration>();
            UseGenericMethods<ILoyaltyConfiguration>();
            UseGenericMethods<IAppsflyerConfiguration>();
            UseGenericMethods<IBonusesStatus>();
            UseGenericMethods<IRewardBonusWinInfo>();
            UseGenericMethods<DeepLinking.Impl.DeepLinkingService.DeepLink>();
            UseGenericMethods<ILevelUpBonusNotification>();
            UseGenericMethods<IJackpotWinInfoPush>();
            UseGenericMethods<IBonusUpdateNotification>();
            UseGenericMethods<IRewardBonusInfoNotification>();
            UseGenericMethods<ScriptedAsyncPayload>();
            // The two-type form covers TryPublish for casting an IBaseBonus to each concrete
            // manual bonus type.
            UseGenericMethods<IBaseBonus, IManualOtherBonus>();
            UseGenericMethods<IBaseBonus, IManualVipDiscretionaryBonus>();
            UseGenericMethods<IBaseBonus, IManualVipWeeklyBonus>();
        }

        /// <summary>
        /// References the generic router methods for a type, so that
        /// they are compiled ahead of time for that type.
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        private void UseGenericMethods<TType>()
        {
            (Service as DataRouterService)?.Subscribe<TType>(null);
            (Service as DataRouterService)?.Unsubscribe<TType>(null);
            (Service as DataRouterService)?.Publish<TType>(default(TType));
            // These calls go through the component's own forwarding methods, while the three calls
            // above go to DataRouterService directly, so both layers are named for TType. The
            // arguments are null actions and default(TType).
            Subscribe<TType>(null);
            Unsubscribe<TType>(null);
            Publish<TType>(default(TType));
        }

        private void UseGenericMethods<TInput, TOutput>() where TOutput : class
        {
            (Service as DataRouterService)?.TryPublish<TInput, TOutput>(default(TInput));
            TryPublish<TInput, TOutput>(default(TInput));
        }

        #endregion
    }
}
