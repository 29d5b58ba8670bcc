/*
 * Keeps the progression meter model in step with the backend through three routed message types.
 * Init data and game updates carry both the meter and its rewards, while reward pushes carry
 * rewards only. Receiving init data also asks the backend to include the meter in game updates.
 * Callers read the meter and rewards through this service, add progress locally with Increment,
 * and claim rewards through Collect.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.ProgressionMeter;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Integration.Atlas;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.ProgressionMeter.Impl
{
    class ProgressionMeterService : BaseService<IMeterWriter>, IProgressionMeterService
    {
        readonly IAtlasService _atlas;

        /// <summary>
        /// Feeds the meter from init data, game updates and reward pushes. Once init data has
        /// come, game updates are asked to carry the meter.
        /// </summary>
        public ProgressionMeterService(IMeterWriter model, IAtlasService atlas, IDataRouterService router)
            : base(model, atlas, router)
        {
            _atlas = atlas;
            router.Subscribe<IInitData>(OnInitData);
            router.Subscribe<IGameUpdate>(OnGameUpdate);
            router.Subscribe<IProgressionMeterRewardPush>(OnProgressionMeterUpdated);
        }

        void OnInitData(IInitData data)
        {
            // The meter is applied before subscribing, so the model holds the init values before
            // any game update that the subscription causes.
            OnGameUpdate(data.ProgressMeter, data.ProgressMeterRewards);
            SubscribeToRealTime();
        }

        void OnGameUpdate(IGameUpdate data)
        {
            OnGameUpdate(data.ProgressMeter, data.ProgressMeterRewards);
        }

        /// <summary>
        /// A reply without a meter leaves the meter as it is.
        /// </summary>
        void OnGameUpdate(IProgressionMeter meter, IEnumerable<IProgressionMeterReward> rewards)
        {
            if (meter != null)
            {
                Model.Update(meter);
            }
            // Rewards are applied even when the meter is null, and a null reward list is skipped.
            UpdateRewards(rewards);
        }

        void UpdateRewards(IEnumerable<IProgressionMeterReward> rewards)
        {
            if (rewards != null)
            {
                foreach (IProgressionMeterReward reward in rewards)
                {
                    Model.Update(reward);
                }
            }
        }

        /// <summary>
        /// The promise carries no value, because the collected data is not used. Failures from the
        /// backend are forwarded as they are.
        /// </summary>
        public IPromise Collect(IProgressionMeterReward reward)
        {
            var outcome = new Promise();

            _atlas.CollectProgressionMeter(reward.UncollectedRewardId).Then(delegate(IProgressionMeterCollectedData data)
            {                
                outcome.Dispatch();
            }).Fail(outcome.ReportFail);

            return outcome;
        }

        public IMeterReader Meter
        {
            get { return Model; }
        }

        public IRewardsProvider Rewards
        {
            get { return Model.Rewards; }
        }


        /// <summary>
        /// The returned value is the model's progress read right after this increment.
        /// </summary>
        public double Increment(TargetTrigger trigger, long value)
        {
            Model.Increment(trigger, value);
            return Model.Progress;
        }

        #region RealTime for Progression Meter
        void SubscribeToRealTime()
        {
            // This requests game updates that include the meter, and those updates arrive through
            // OnGameUpdate.
            _atlas.GameUpdateCall(new GameUpdateRequest() { ProgressionMeter = true });
        }

        /// <summary>
        /// Pushes update only the rewards; the meter itself changes only through init data or game
        /// updates.
        /// </summary>
        void OnProgressionMeterUpdated(IProgressionMeterRewardPush arg)
        {
            UpdateRewards(arg.Rewards);
        }
        #endregion
    }
}
