/*
 * Collects a manual bonus that arrives through OnInitializeState and is held in the bindable
 * Bonus. CollectBonus picks the server call from the bonus's runtime type. A failed call posts an
 * InvalidBonus error whose callback is CollectCallComplete, so listeners still get completion
 * after the error. Closing steps back to the previous state.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Views.Rewards;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Errors;
using SelneTia.JalraTo.Mvp.Models.Message;
using SelneTia.Framework.StateMachine;

namespace SelneTia.JalraTo.Presenters
{
    public class ManualBonusPresenter : BonusPresenter, IInitializeStateHandler<IManualBonus>
    {
        private readonly MutableBindableProperty<IManualBonus> _bonus = new MutableBindableProperty<IManualBonus>();

        public BindableProperty<IManualBonus> Bonus { get { return _bonus; } }

        public override void CollectBonus()
        {
            // The type checks run in order, so a bonus that implements several of these interfaces
            // is collected as the first one matched.
            if (_bonus.Value is IManualOtherBonus)
            {
                Log.Debug(this, "Collected ManualOtherBonus");
                BonusModel.CollectManualOtherBonus
                    .Then(Lambda<IBonusesCollectedData>(OnBonusCollected))
                    .Fail(Lambda<System.Exception>(error =>
                    {
                        Locator.Get<ICashmanErrorModel>().Post(Error.InvalidBonus, CollectCallComplete);
                    }));
            }
            else if (_bonus.Value is IManualVipWeeklyBonus)
            {
                Log.Debug(this, "Collected ManualVipWeeklyBonus");
                BonusModel.CollectManualVipWeeklyBonus
                    .Then(Lambda<IBonusesCollectedData>(OnBonusCollected))
                    .Fail(Lambda<System.Exception>(error =>
                    {
                        Locator.Get<ICashmanErrorModel>().Post(Error.InvalidBonus, CollectCallComplete);
                    }));
            }
            else if (_bonus.Value is IManualVipDiscretionaryBonus)
            {
                Log.Debug(this, "Collected ManualVipDiscretionaryBonus");
                BonusModel.CollectManualVipDiscretionaryBonus
                    .Then(Lambda<IBonusesCollectedData>(OnBonusCollected))
                    .Fail(Lambda<System.Exception>(error =>
                    {
                        Locator.Get<ICashmanErrorModel>().Post(Error.InvalidBonus, CollectCallComplete);
                    }));
            }
            else
            {
                // An unrecognized type is logged and treated as collected with null data, which
                // the base only uses to raise OnCollectCallComplete.
                Log.Warn(this, string.Format("Unrecognized bonus type: {0}", _bonus.Value.GetType()));
                OnBonusCollected(null);
            }
        }

        /// <summary>
        /// Bonus must be set before this method or CollectBonus is called, since both dereference
        /// _bonus.Value.
        /// </summary>
        public override List<Reward> GetRewards()
        {
            return new List<Reward>
            {
                new Reward(_bonus.Value.Amount)
            };
        }

        protected override void NextState()
        {
            Back<StateMachineEvents.Triggers>();
        }

        public void OnInitializeState(IManualBonus bonus)
        {
            _bonus.Set(bonus);
        }
    }
}
