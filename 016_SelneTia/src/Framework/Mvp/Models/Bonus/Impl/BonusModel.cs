/*
 * Gives the view layer bonus queries, collection, event subscription and a status refresh, and
 * passes every call on to CoreTechContext.Bonuses or CoreTechContext.Router. The Try methods turn
 * a null lookup into false. Each call that returns a promise wraps the core promise in a
 * PromiseWrapper typed by the contract that promise resolves with.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Promises.Impl;
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.Framework.Mvp.Models.Bonus.Impl
{
    public class BonusModel : Model
    {
        public bool IsBonusReady<TBonus>() where TBonus : class, IScheduledBonus
        {
            return CoreTechContext.Bonuses.BonusStoreReader.IsBonusReady<TBonus>();
        }

        /// <summary>
        /// Returns false and leaves bonus null when the store holds no bonus of type TBonus.
        /// </summary>
        public bool TryGetBonus<TBonus>(out TBonus bonus) where TBonus : class, IBonus
        {
            bonus = CoreTechContext.Bonuses.BonusStoreReader.GetBonusWithType<TBonus>();
            return bonus != null;
        }

        public bool TryGetBonus(BonusType bonusType, out IBonus bonus)
        {
            bonus = CoreTechContext.Bonuses.BonusStoreReader.GetBonus(bonusType);
            return bonus != null;
        }

        public IPromise Collect(IList<BonusType> bonuses)
        {
            return new PromiseWrapper<IBonusesCollectedData>(CoreTechContext.Bonuses.CollectBonuses(bonuses));
        }

        /// <summary>
        /// A single bonus type goes through the same list-based call as a one-element array.
        /// </summary>
        public IPromise Collect(BonusType bonusType)
        {
            return new PromiseWrapper<IBonusesCollectedData>(CoreTechContext.Bonuses.CollectBonuses(new[] {bonusType}));
        }

        /// <summary>
        /// Subscribing and unsubscribing are matched by the delegate, so pass the same Action
        /// instance to both calls.
        /// </summary>
        public void SubscribeToBonus<TBonus>(Action<TBonus> action) where TBonus : IBonus
        {
            CoreTechContext.Router.Subscribe(action);
        }

        public void UnsubscribeToBonus<TBonus>(Action<TBonus> action) where TBonus : IBonus
        {
            CoreTechContext.Router.Unsubscribe(action);
        }

        public IPromise RefreshBonusStatus()
        {
            return new PromiseWrapper<IBonusesStatus>(CoreTechContext.Bonuses.RefreshBonuses(null));
        }
    }
}
