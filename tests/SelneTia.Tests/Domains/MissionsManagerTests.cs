/*
 * Builds a missions manager from a lobby holding games 1 and 2 and a list of missions written as
 * server JSON. It then checks which missions are kept, how their state follows start and end
 * times, how progress pushes complete objectives and route rewards, and how later lists remove
 * missions. Manager() must feed the games configuration before the missions, because a mission
 * tied to a game the lobby lacks is not kept. Mission() places times relative to now through
 * ServerData.Epoch, so the defaults make a mission that is already running.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async.Impl;
using SelneTia.CyleBex.Core.Types;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.DataContracts.Missions;
using SelneTia.CyleBex.Domains.Missions;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The missions manager as MissionsFactory makes it, fed the lobby's games, the server's
    /// missions list and its progress pushes.
    /// </summary>
    public class MissionsManagerTests
    {
        private static MissionsManager Manager(params string[] missions)
        {
            // A real Time and DeferredCallFactory are passed, so mission states are judged against
            // the actual clock.
            var manager = new MissionsManager(new Time(), new DeferredCallFactory());
            manager.Update(ServerData.Init("", new[] { "1", "2" }).GamesConfiguration);
            manager.Update(Missions(missions));
            return manager;
        }

        /// <summary>
        /// Wraps the mission objects in a missions reply. With no arguments the list is empty,
        /// which the tests use to remove every mission.
        /// </summary>
        private static ICollection<CyleBex.DataContracts.Missions.IMission> Missions(params string[] missions)
        {
            return ServerData.Read<IMissionsData>("{'missions': [" + string.Join(",", missions) + "]}").Missions;
        }

        /// <summary>
        /// start and end are seconds from now, so the defaults (-60 and 3600) give a mission that
        /// began a minute ago and ends in an hour. games carries the game assignment fields, and
        /// more appends objectives, rewards or a status.
        /// </summary>
        private static string Mission(string id, string games, int start = -60, int end = 3600, string more = "")
        {
            return "{'instance_id': '" + id + "', 'name': '" + id + "', 'start_time': " + ServerData.Epoch(start) + ", 'end_time': " + ServerData.Epoch(end) +
                ", " + games + more + "}";
        }

        /// <summary>
        /// One objective at 3 of 10 spins with reward 11, plus mission reward 12. A mission holding
        /// only this objective reads an accumulated progress of 0.3.
        /// </summary>
        private const string Spins = ", 'objectives': [{'instance_id': 'o1', 'status': 'in_progress', 'type': 'total_spins', " +
            "'targets': [{'type': 'incremental', 'value': 3, 'target_value': 10}], 'rewards': [{'id': 11, 'type': 'coins', 'value': 500}]}], " +
            "'rewards': [{'id': 12, 'type': 'coins', 'value': 1000}]";

        [Fact]
        public void MissionsOfTheLobbysGamesProgressAndTheirCompletionRewardsReachThem()
        {
            var manager = Manager(
                Mission("m1", "'game_assignment': 'list', 'game_ids': ['1']", more: Spins),
                Mission("m2", "'game_assignment': 'list', 'game_ids': ['9']"),
                Mission("m3", "'game_assignment': 'all'"));
            // The counters are hooked before the push, so they record only what the push triggers.
            var completed = 0;
            var unlocked = new List<int>();
            manager.MissionOrObjectiveCompleted += () => completed++;
            manager.RewardsUnlocked += rewards => unlocked.AddRange(rewards.Select(r => r.Id));

            // A mission for a game the lobby does not hold is not kept.
            Assert.Equal(new[] { "m1", "m3" }, manager.Missions.Select(m => m.Name));
            // A games configuration holding only game 2 supplies a game object to query. m1 is
            // tied to game 1, so only m3 applies.
            var game2 = ServerData.Init("", new[] { "2" }).GamesConfiguration.Games[2];
            Assert.Equal(new[] { "m3" }, manager.GetCurrentMissionsForGame(game2).Select(m => m.Name));
            var m1 = manager.Missions.First();
            Assert.Equal(State.Running, m1.Lifecycle.State);
            // 3 / 10 = 0.3, compared to three decimal places.
            Assert.Equal(0.3f, m1.AccumulatedProgress, 3);

            // The push completes o1 at 10 of 10 and lists four rewards, one from each of the
            // sources objective, mission, quest and drip_package.
            manager.Update(ServerData.Read<IMissionProgressPush>("{'objectives': [{'instance_id': 'o1', 'status': 'completed', " +
                "'targets': [{'type': 'incremental', 'value': 10, 'target_value': 10}]}], 'rewards': {'rewarded': [" +
                "{'uncollected_reward_id': 1, 'source': 'objective', 'linked_id': 'o1', 'item': {'id': 11, 'type': 'coins', 'value': 500}}," +
                "{'uncollected_reward_id': 2, 'source': 'mission', 'linked_id': 'm1', 'item': {'id': 12, 'type': 'coins', 'value': 1000}}," +
                "{'uncollected_reward_id': 3, 'source': 'quest', 'linked_id': 'q9', 'item': {'id': 13, 'type': 'coins', 'value': 5}}," +
                "{'uncollected_reward_id': 4, 'source': 'drip_package', 'linked_id': 'd1', 'item': {'id': 14, 'type': 'coins', 'value': 5}}]}}"));

            // Completing the only objective also completes the mission, yet the event is counted
            // once.
            Assert.Equal(1, completed);
            Assert.Equal(1f, m1.PercentComplete);
            // Each reward reaches the mission or objective it names; one naming neither is an
            // orphan, and other sources are not the missions' business.
            Assert.Equal(new[] { 12, 11 }, unlocked);
            Assert.Equal(new[] { 13 }, manager.OrphanedRewards.Select(r => r.Id));
            // The uncollected rewards hold the objective, mission and quest rewards but not the
            // drip package one. They are sorted by id, so only membership is checked.
            Assert.Equal(new[] { 11, 12, 13 }, manager.UncollectedRewards.Select(r => r.Id).OrderBy(i => i));
        }

        [Fact]
        public void AMissionsStateFollowsItsTimesUnlessTheServerSaysAndMissionsLeftOutAreRemoved()
        {
            // ended finished ten seconds ago and pending starts in ten minutes. done also ended,
            // but the server marks it completed. one is tied to game 1 only.
            var manager = Manager(
                Mission("ended", "'game_assignment': 'all'", end: -10),
                Mission("pending", "'game_assignment': 'all'", start: 600),
                Mission("done", "'game_assignment': 'all'", end: -10, more: ", 'status': 'completed'"),
                Mission("one", "'game_assignment': 'list', 'game_ids': ['1']"));
            var removed = new List<string>();
            manager.MissionsRemoved += missions => removed.AddRange(missions.Select(m => m.Name));

            // Each state comes from the mission's times unless the server's status says otherwise,
            // which is why done is Completed although its end time has passed.
            Assert.Equal(new[] { State.Ended, State.Pending, State.Completed, State.Running }, manager.Missions.Select(m => m.Lifecycle.State));
            // Only the completed and running missions count as current; ended and pending are left
            // out.
            Assert.Equal(new[] { "done", "one" }, manager.CurrentMissions.Select(m => m.Name));

            // The lobby losing a game drops the missions only it held; an empty list drops the rest.
            manager.Update(ServerData.Init("", new[] { "2" }).GamesConfiguration);
            // Only one needed game 1. The others apply to all games, so they stay.
            Assert.Equal(new[] { "one" }, removed);
            manager.Update(Missions());
            // The empty list removes the remaining three in the order they were held, appended
            // after one.
            Assert.Equal(new[] { "one", "ended", "pending", "done" }, removed);
            Assert.Empty(manager.Missions);
        }

        [Fact]
        public void AnObjectiveTheServerNoLongerListsLeavesItsMissionAndItsProgress()
        {
            // Two objectives: one completed, one at 3 of 10. Percent complete counts completed
            // objectives, 1 of 2, so it starts at 0.5 rather than averaging in the 0.3.
            const string done = "{'instance_id': 'o1', 'name': 'o1', 'status': 'completed', 'type': 'total_spins', " +
                "'targets': [{'type': 'incremental', 'value': 10, 'target_value': 10}]}";
            const string open = "{'instance_id': 'o2', 'name': 'o2', 'status': 'in_progress', 'type': 'total_spins', " +
                "'targets': [{'type': 'incremental', 'value': 3, 'target_value': 10}]}";
            var manager = Manager(Mission("m1", "'game_assignment': 'all'", more: ", 'objectives': [" + done + "," + open + "]"));
            var mission = manager.Missions.Single();
            Assert.Equal(0.5f, mission.PercentComplete);

            // The same mission is sent again without o2. The test keeps the earlier mission
            // object, so the checks show it was updated in place.
            manager.Update(Missions(Mission("m1", "'game_assignment': 'all'", more: ", 'objectives': [" + done + "]")));
            Assert.Equal(new[] { "o1" }, mission.Objectives.Select(o => o.Name));
            // With only the completed objective left, 1 of 1 is done.
            Assert.Equal(1f, mission.PercentComplete);
        }
    }
}
