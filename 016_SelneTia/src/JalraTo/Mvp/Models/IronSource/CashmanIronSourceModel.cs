/*
 * Wraps the IronSource service held by the core context for rewarded videos. It forwards
 * availability checks and show requests, and while initialized it listens for completed ad
 * rewards. Each reward is totalled and turned into a navigation action on the actions model, which
 * drives the state machine's ads-reward trigger.
 */
namespace SelneTia.JalraTo.Mvp.Models.IronSource
{
    using System.Collections.Generic;
    using System.Linq;
    using SelneTia.JalraTo.Core.Extensions.CSharp;
    using SelneTia.JalraTo.Mvp.Models.Actions;
    using SelneTia.JalraTo.Mvp.Models.Actions.Concrete.Navigation;
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.Core.Promises;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.IronSource;
    using SelneTia.Framework.Mvp;

    public class CashmanIronSourceModel : Model, ICashmanIronSourceModel
    {
        private IIronSourceService _ironSourceService;

        /// <summary>
        /// Returns true if there is a rewarded video set to be show.
        /// </summary>
        public bool IsVideoAvailable => IronSourceService != null && IronSourceService.IsVideoAvailable;

        public IPromise ShowVideo(System.TimeSpan? loadTimeout = null, string placementName = null)
        {
            return IronSourceService.ShowVideo(loadTimeout, placementName);
        }

        private IActionsModel ActionsModel
        {
            get { return ModelLocator.Get<IActionsModel>(); }
        }

        /// <summary>
        /// Shortcut to IronSource
        /// </summary>
        private IIronSourceService IronSourceService
        {
            // Caches the service only once it is non-null. While CoreTechContext.IronSource is
            // null, every access reads it again.
            get { return _ironSourceService ?? (_ironSourceService = CoreTechContext.IronSource); }      
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Without a service the handler is never attached, and Dispose logs the same warning
            // instead of detaching.
            if (IronSourceService == null)
            {
                Log.Warn(this, "CoreTechContext.IronSource is null");
                return;
            }

            IronSourceService.CompletedAdReward += TriggerIronSourceRewardReceived;
        }

        protected override void Dispose()
        {
            base.Dispose();

            if (IronSourceService == null)
            {
                Log.Warn(this, "CoreTechContext.IronSource is null");
                return;
            }

            IronSourceService.CompletedAdReward -= TriggerIronSourceRewardReceived;
        }


        private void TriggerIronSourceRewardReceived(IEnumerable<IPaymentTransaction> transactions)
        {
            // Amounts are cast to long before summing, so transactions of 100 and 250 give 350,
            // formatted by ToStringN0. A null sequence formats zero.
            var rewardString = transactions == null ? 0L.ToStringN0() : transactions.Sum(transaction => (long)transaction.Amount).ToStringN0();

            // The reward text travels as the action's argument to the AdsReward trigger at default
            // priority, added under the IronSourceRewardReceived key.
            ActionsModel.AddActionUnique(new NavigateToStateAction(StateMachineEvents.Triggers.AdsReward, ActionsPriorities.Default, rewardString), "IronSourceRewardReceived");
        }
    }
}
