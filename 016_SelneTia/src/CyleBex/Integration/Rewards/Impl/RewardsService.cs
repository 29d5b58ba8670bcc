/*
 * Keeps the rewards model in step with the server. It pulls uncollected rewards on request and
 * after init data arrives, posts collections, and applies router pushes: full uncollected lists,
 * collect pushes and mission progress. The model is both the writer this service changes and the
 * reader exposed through Rewards, so every change passes through it. A user change clears the
 * model, and it stays empty until a refresh or a pushed list fills it again.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Rewards;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.CyleBex.Integration.User;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Integration.Rewards.Impl
{
    internal class RewardsService : BaseService<IRewardsWriter>, IRewardsService
    {
        private static readonly GameUpdateRequest UncollectedRewardsRequest = new GameUpdateRequest { UncollectedRewards = true };

        public RewardsService(IRewardsWriter model,
            IAtlas atlas,
            IDataRouterService router,
            IUserService user) : base(model, atlas, router)
        {
            // Full lists go through Sync, while collect and mission pushes go through Update with
            // only the rewards they name.
            Router.Subscribe<IEnumerable<IUncollectedReward>>(UpdateDomainFromUncollectedRewards);
            Router.Subscribe<ICollectRewardPush>(UpdateDomainFromFayeCollectRewards);
            Router.Subscribe<DataContracts.Missions.IMissionProgressPush>(UpdateDomainFromFayeMissionProgress);
            Router.Subscribe<IInitData>(RefreshAfterInit);

            user.UserChanged += player => Model.Clear();
        }

        public IPromise Collect(
            IEnumerable<IReward> rewards,
            RewardSource? source = null)
        {
            var outcome = new Promise();
            // The model picks which of the given rewards are still uncollected. Only those
            // carrying an UncollectedRewardId are sent, so entries without an id are left out of
            // the request.
            var uncollected = Model.GetUncollectedRewards(rewards);

            Atlas.CollectRewards(
                    uncollected.Where(arg => arg.UncollectedRewardId.HasValue).Select(arg => arg.UncollectedRewardId.Value))
                .Then(data =>
                {
                    // The model is marked from the ids the server reports as collected, not from
                    // the ids sent. If the server collects only part of them, the rest stay
                    // uncollected.
                    Model.Collect(data.CollectedRewards.Select(arg => arg.Id));
                    outcome.Dispatch();
                })
                .Fail(outcome.ReportFail);

            return outcome;
        }

        public IRewardsReader Rewards => Model;

        public IPromise Refresh(IEnumerable<RewardSourceType> types = null)
        {
            // A null argument becomes an empty list. Types whose AsString yields null are then
            // dropped from the request.
            types = types ?? Enumerable.Empty<RewardSourceType>();

            var promise = new Promise();

            Atlas.GetUncollectedRewards(types
                    .Select(RewardSourceExtensions.AsString)
                    .Where(t => t != null))
                .Then(data =>
                {
                    // The server's list takes the same Sync path as pushed uncollected-reward
                    // lists.
                    Model.Sync(data.UncollectedRewards);
                    promise.Dispatch();
                })
                .Fail(promise.ReportFail);
            
            return promise;
        }

        private void UpdateDomainFromUncollectedRewards(IEnumerable<IUncollectedReward> rewards)
        {
            Model.Sync(rewards);
        }

        private void UpdateDomainFromFayeCollectRewards(ICollectRewardPush push)
        {
            Model.Update(push.Rewards);
        }

        private void UpdateDomainFromFayeMissionProgress(DataContracts.Missions.IMissionProgressPush push)
        {
            Model.Update(push.Rewards.Rewarded);
        }

        /// <summary>
        /// Init data triggers an unfiltered Refresh. Its promise is not kept.
        /// </summary>
        void RefreshAfterInit(IInitData data)
        {
            Refresh();
        }
    }
}
