/*
 * Drives the progression meter Manager with meters and rewards read from game-update JSON through
 * ServerData.Read, and records each event the manager raises as a string in _events so that whole
 * sequences can be compared. The test class is itself the manager's IExpirationTimerFactory:
 * Create stores each expiry with its duration in _timers instead of running it, and a test fires
 * it by calling the stored action, which does nothing once its HeldTimer has been aborted. The
 * tests cover filling, completion, expiry, replacement, and meters of an unknown reward type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Core.Async;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.ProgressionMeter;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The progression meter manager as CoreTechContext makes it, fed the meters and meter rewards
    /// of the server's game updates.
    /// </summary>
    public class ProgressionMeterManagerTests : IExpirationTimerFactory
    {
        /// <summary>
        /// Events are kept in the order they are raised; a New event records the previous meter's
        /// id, or none when there was no previous meter.
        /// </summary>
        private readonly List<string> _events = new List<string>();
        private readonly List<KeyValuePair<TimeSpan, Action>> _timers = new List<KeyValuePair<TimeSpan, Action>>();

        /// <summary>
        /// The timer factory the context hands in: holds each expiry until the test lets it pass,
        /// and then runs it unless it was aborted.
        /// </summary>
        public IDeferredCall Create(TimeSpan time, Action onExpired)
        {
            var timer = new HeldTimer();
            // The aborted check runs when the test fires the action, not when the timer is made,
            // so a timer the manager aborts later stays in the list but has no effect.
            _timers.Add(new KeyValuePair<TimeSpan, Action>(time, () => { if (!timer.IsAborted) onExpired(); }));
            return timer;
        }

        private class HeldTimer : IDeferredCall
        {
            public bool IsAborted { get; private set; }
            /// <summary>
            /// A held timer never reports completion and ignores Reset, so only Abort changes its
            /// state.
            /// </summary>
            public bool IsComplete { get { return false; } }
            public void Reset() { }
            public void Reset(TimeSpan period) { }
            public void Abort() { IsAborted = true; }
        }

        private Manager Manager()
        {
            var manager = new Manager(this);
            manager.New += previous => _events.Add("new after " + (previous == null ? "none" : previous.Id.ToString()));
            manager.Full += () => _events.Add("full");
            manager.Completed += () => _events.Add("completed");
            manager.Expired += () => _events.Add("expired");
            manager.Disabled += meter => _events.Add("disabled " + meter.Id);
            return manager;
        }

        /// <summary>
        /// Each update has a target of 1000 on coins_won; the default accumulated value of 200
        /// gives a Progress of 0.2, and a time_remaining of 3600 gives the one-hour timer.
        /// </summary>
        private static IGameUpdate Update(int id, string status, long accumulated = 200, string rewardType = "coins", string rewards = "")
        {
            return ServerData.Read<IGameUpdate>("{'progression_meter': {'id': " + id + ", 'reward_type': '" + rewardType + "', 'status': '" + status +
                "', 'target_trigger': 'coins_won', 'target_value': 1000, 'accumulated_target_value': " + accumulated + ", 'time_remaining': 3600}" +
                ", 'progression_meter_rewards': [" + rewards + "]}");
        }

        [Fact]
        public void AMeterFillsFromItsTriggerAndCompletesWhenTheServerSaysSo()
        {
            var manager = Manager();
            manager.Update(Update(1, "in_progress").ProgressMeter);
            Assert.Equal(0.2, manager.Progress, 3);
            Assert.Equal(TimeSpan.FromHours(1), _timers.Single().Key);

            // CoinsSpent does not match the meter's coins_won trigger, so only the second
            // increment counts: 200 + 500 = 700.
            manager.Increment(TargetTrigger.CoinsSpent, 500);
            manager.Increment(TargetTrigger.CoinsWon, 500);
            Assert.Equal(700, manager.CurrentValue);
            // Past the target the meter stays at it.
            manager.Increment(TargetTrigger.CoinsWon, 5000);
            Assert.Equal(1.0, manager.Progress);

            var update = Update(1, "completed", 1000, rewards: "{'progression_meter_id': 1, 'uncollected_reward_id': 7, 'amount': 5000, 'reward_type': 'coins', 'target_trigger': 'coins_won', 'meter_icon': 'coin'}");
            manager.Update(update.ProgressMeter);
            // Each reward is sent twice; the single fetch that follows, and the empty queue after
            // Consume, show that the duplicate is not queued a second time.
            foreach (var reward in update.ProgressMeterRewards.Concat(update.ProgressMeterRewards))
            {
                manager.Update(reward);
            }

            Assert.Equal(new[] { "new after none", "full", "completed" }, _events);
            IProgressionMeterReward next;
            Assert.True(manager.Rewards.TryFetchNext(out next));
            manager.Rewards.Consume(next);
            manager.Update(next);
            Assert.False(manager.Rewards.HasUncollectedRewards);
        }

        [Fact]
        public void MetersExpireAreReplacedArriveCompletedOrGoAway()
        {
            var manager = Manager();
            manager.Update(Update(1, "in_progress").ProgressMeter);
            // The expiry is fired before any increment, so meter 1 raises expired first, still
            // takes the 800 afterwards, and then reaches full at 1000.
            _timers.Single().Value();
            manager.Increment(TargetTrigger.CoinsWon, 800);

            // A full meter replaced by another counts as completed; a new one already completed
            // completes at once.
            manager.Update(Update(2, "in_progress").ProgressMeter);
            manager.Update(Update(3, "completed").ProgressMeter);
            // A meter of an unknown reward type is none at all.
            manager.Update(Update(4, "in_progress", rewardType: "gems").ProgressMeter);

            // Meter 4, with its unknown reward type, raises disabled for the meter it displaces
            // (meter 3) and no New event, and Progress then falls to 0.
            Assert.Equal(new[] { "new after none", "expired", "full", "completed", "new after 1", "new after 2", "completed", "disabled 3" }, _events);
            Assert.Equal(0, manager.Progress);
        }

        [Fact]
        public void AMeterReplacedOrRemovedBeforeItsExpiryDoesNotExpire()
        {
            var manager = Manager();
            manager.Update(Update(1, "in_progress").ProgressMeter);
            manager.Update(Update(2, "in_progress").ProgressMeter);
            manager.Update(Update(3, "in_progress", rewardType: "gems").ProgressMeter);
            // Every held expiry is fired and none raises expired, because replacing meter 1 and
            // dropping meter 2 for the unknown type aborted their timers.
            _timers.ForEach(timer => timer.Value());

            Assert.Equal(new[] { "new after none", "new after 1", "disabled 2" }, _events);
        }
    }
}
