/*
 * Checks the loyalty, user and rewards managers against data shaped like the server's. Init()
 * reads init.json from the folder of this source file, found through CallerFilePath. It can swap
 * that file's user object for one given as an argument, and it fails the test on any parse error.
 * The loyalty tests feed level metadata and player points in either order, and the user test feeds
 * successive player records with different versions and accounts. The reward tests feed
 * uncollected-reward lists through Update, Sync and Collect and record the callbacks in the order
 * they fire.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Loyalty;
using SelneTia.CyleBex.Domains.Rewards;
using SelneTia.CyleBex.Domains.User;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The loyalty, user and rewards managers as CoreTechContext makes them, fed the init reply
    /// and the player and reward records the server sends.
    /// </summary>
    public class PlayerManagersTests
    {
        /// <summary>
        /// The compiler fills here with this source file's path, so init.json has to sit beside the
        /// test source.
        /// </summary>
        private static IInitData Init(string user = null, [CallerFilePath] string here = "")
        {
            var text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "init.json"));
            if (user != null)
            {
                // The pattern takes the user object up to its first closing brace and swaps in
                // user with its single quotes turned into JSON double quotes. The replaced object
                // must therefore hold no nested braces.
                text = Regex.Replace(text, "\"user\": {[^}]*}", "\"user\": " + user.Replace('\'', '"'));
            }
            ParseException ex;
            var init = Factory<IInitData>.Deserialize(text, out ex);
            Assert.Null(ex);
            return init;
        }

        [Fact]
        public void LoyaltyPlacesThePlayerOnTheLevelsInPointsOrder()
        {
            var init = Init();
            var manager = new LoyaltyManager();
            ILoyaltyProgress progress = null;
            manager.LoyaltyLevelUpdated += p => progress = p;

            // Metadata goes in before the player's level, so the level can be placed on levels
            // already known.
            manager.UpdateLoyaltyMetaData(init.Settings.Loyalty, init.LoyaltyLevels, init.LoyaltyBonusTable);
            manager.UpdateLoyaltyLevel(init.User);

            Assert.True(manager.IsEnabled);
            Assert.Equal(new[] { "Bronze", "Silver", "Gold" }, manager.Levels.Select(l => l.Name));
            Assert.Equal("Silver", progress.LoyaltyLevel.Name);
            // The expected fraction is 150 points into a 700-point span, compared to four decimal
            // places.
            Assert.Equal(150f / 700f, progress.PercentComplete, 4);
            // The bonus row is laid out in level order, with a gap where a level has no cell.
            Assert.Equal(new[] { "1", null, "3" }, manager.BonusTable.Single().Cells.Select(c => c == null ? null : c.Value));
        }

        [Fact]
        public void LoyaltyMovesUpAndDownIgnoresNegativesAndWaitsForLevels()
        {
            var init = Init();
            var manager = new LoyaltyManager();
            // Points arrive before any levels, so no level can be placed yet and the manager
            // counts as disabled.
            manager.UpdateLoyaltyLevel(5, 2000);
            Assert.Null(manager.UserLevel.LoyaltyLevel);
            Assert.False(manager.IsEnabled);

            // Levels arriving later place the progress; a position past the top is the top.
            manager.UpdateLoyaltyMetaData(init.Settings.Loyalty, init.LoyaltyLevels, init.LoyaltyBonusTable);
            // 2000 points lies past the highest level, so the player is placed on Gold at 100
            // percent.
            Assert.Equal("Gold", manager.UserLevel.LoyaltyLevel.Name);
            Assert.Equal(1f, manager.UserLevel.PercentComplete);

            // Dropping to 400 points flags a level-down; rising to 1200 then flags a level-up.
            manager.UpdateLoyaltyLevel(1, 400);
            Assert.True(manager.UserLevel.HasLevelledDown);
            manager.UpdateLoyaltyLevel(2, 1200);
            Assert.True(manager.UserLevel.HasLevelledUp);
            // A negative first argument voids the whole call, so points stay at 1200 instead of
            // becoming 10.
            manager.UpdateLoyaltyLevel(-1, 10);
            Assert.Equal(1200, manager.UserLevel.LoyaltyPoints);

            // An empty level list keeps the levels already known.
            manager.UpdateLoyaltyMetaData(init.Settings.Loyalty, new ILoyaltyLevel[0], new ILoyaltyBonus[0]);
            Assert.Equal(3, manager.Levels.Count());
        }

        [Fact]
        public void UserManagerTakesNewerPlayerRecordsAndTellsATokenRefreshFromAnotherAccount()
        {
            var manager = new UserManager();
            // Events are logged by name, so the final check shows their order across all four
            // records.
            var events = new List<string>();
            manager.Updated += () => events.Add("updated");
            manager.UserChanged += () => events.Add("user");
            manager.ApiTokenRefreshed += () => events.Add("token");

            // The first record is a new user, which logs user and then updated.
            manager.Update(Init().User);
            Assert.Equal(125000, manager.GameAccount.Balance);
            Assert.Equal(450, manager.GameAccount.LoyaltyPoints);

            // Version 4 of the same account brings a new token, which logs token and then updated.
            manager.Update(Init("{'game_account_id': 'ga-1', 'balance': 130000, 'api_token': 'tok-2', 'update_version': 4}").User);
            Assert.Equal("tok-2", manager.GameAccount.ApiToken);
            // A record older than what is held changes nothing.
            manager.Update(Init("{'game_account_id': 'ga-1', 'balance': 1, 'update_version': 2}").User);
            Assert.Equal(130000, manager.GameAccount.Balance);
            // Another account starts from nothing: the old token is not kept.
            manager.Update(Init("{'game_account_id': 'ga-2', 'balance': 7, 'update_version': 1}").User);
            Assert.Null(manager.GameAccount.ApiToken);

            // The stale version-2 record adds no events. The other account adds user and then
            // updated, but no token event, even though its token was cleared.
            Assert.Equal(new[] { "user", "updated", "token", "updated", "user", "updated" }, events);
        }

        [Fact]
        public void RewardsAreHeldBySourceUntilCollectedOrGoneFromTheServer()
        {
            ParseException ex;
            // Two rewards, one linked to mission m1 and one to a drip package. Quotes are made
            // double before parsing.
            var data = Factory<IUncollectedRewardsData>.Deserialize(("{'uncollected_rewards': [" +
                "{'uncollected_reward_id': 1, 'source': 'mission', 'linked_id': 'm1', 'item': {'id': 11, 'type': 'coins', 'value': 500}}," +
                "{'uncollected_reward_id': 2, 'source': 'drip_package', 'linked_id': 'd1', 'item': {'id': 12, 'type': 'coins', 'value': 100}}]}").Replace('\'', '"'), out ex);
            var rewards = data.UncollectedRewards.ToList();
            var manager = new RewardsManager();
            // A source is matched by both type and id, so this watcher sees only rewards linked to
            // mission m1.
            var mission = new RewardSource { Type = RewardSourceType.Mission, Id = "m1" };
            var seen = new List<string>();
            manager.WatchSource(changes => seen.AddRange(changes.Select(c => "source " + c.Key.Id + " " + c.Value)), mission);
            // Both watchers are set before Update, so its changes reach them.
            manager.WatchReward(rewards[1].Item, (reward, collected) => seen.Add("reward " + reward.Id + " " + collected));

            manager.Update(rewards);
            Assert.Equal(new[] { 11 }, manager.GetUncollectedRewards(mission).Select(r => r.Id));
            Assert.True(manager.IsAvailableForCollection(rewards[1].Item));

            // Collect takes uncollected reward ids, so 1 refers to the mission reward whose item
            // is 11.
            manager.Collect(new[] { 1 });
            Assert.True(manager.IsCollected(rewards[0].Item, mission));
            // The server's list no longer holds the drip package reward: it is gone, unannounced.
            manager.Sync(new IUncollectedReward[0]);
            Assert.Empty(manager.GetUncollectedRewards());

            // Update announced the drip reward to its watcher and the mission reward to the source
            // watcher, both as not collected. Collect then announced the mission reward as
            // collected. Sync dropping the drip reward announced nothing.
            Assert.Equal(new[] { "reward 12 False", "source 11 False", "source 11 True" }, seen);
        }

        [Fact]
        public void ARewardTheServerNowListsAsCollectedIsNoLongerToCollect()
        {
            ParseException ex;
            const string reward = "{'uncollected_rewards': [{'uncollected_reward_id': 1, 'source': 'mission', 'linked_id': 'm1', " +
                "'item': {'id': 11, 'type': 'coins', 'value': 500}, 'collected': COLLECTED}]}";
            var manager = new RewardsManager();
            // The first Sync holds the reward as uncollected. The list parsed next carries the
            // same reward with collected set to true.
            manager.Sync(Factory<IUncollectedRewardsData>.Deserialize(reward.Replace("COLLECTED", "false").Replace('\'', '"'), out ex).UncollectedRewards);
            var collected = Factory<IUncollectedRewardsData>.Deserialize(reward.Replace("COLLECTED", "true").Replace('\'', '"'), out ex).UncollectedRewards.ToList();

            // Collected elsewhere: the next list from the server says so.
            manager.Sync(collected);
            Assert.False(manager.IsAvailableForCollection(collected[0].Item));
            Assert.True(manager.IsCollected(collected[0].Item));
            Assert.Empty(manager.GetUncollectedRewards());
        }
    }
}
