using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.ProgressionMeter;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Integration.Atlas;

namespace SelneTia.CyleBex.Integration.ProgressionMeter.Impl
{
    class ProgressionMeterService : BaseService<IMeterWriter>, IProgressionMeterService
    {
        readonly IAtlasService _atlas;

        /// <summary>
        /// A null list is ignored; each reward is applied to the model one at a time.
        /// </summary>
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

        public IPromise Collect(IProgressionMeterReward reward)
        {
            var outcome = new Promise();

            // The collected data is not used; the promise only signals success, and any failure is
            // passed through.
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
        /// Returns the meter progress after the increment has been applied.
        /// </summary>
        public double Increment(TargetTrigger trigger, long value)
        {
            Model.Increment(trigger, value);
            return Model.Progress;
        }

        #region RealTime for Progression Meter
        void SubscribeToRealTime()
        {
            // Asks the server to include progression meter updates in game update pushes.
            _atlas.GameUpdateCall(new GameUpdateRequest() { ProgressionMeter = true });
        }

        void OnProgressionMeterUpdated(IProgressionMeterRewardPush arg)
        {
            UpdateRewards(arg.Rewards);
        }
        #endregion
    }
}
