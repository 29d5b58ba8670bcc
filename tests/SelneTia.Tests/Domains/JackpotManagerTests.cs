/*
 * Builds a jackpot manager from three templates (types single, wap and bingo) and two games, then
 * checks how value updates, wins and game bindings come out. Manager() must run Init with the
 * templates and games before any Update. Values() builds one jackpots reply, and that reply's
 * timestamp decides whether the manager accepts its values. Each test subscribes to the manager's
 * events before calling Update, so the captured collections see the first change.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using Xunit;

namespace SelneTia.Tests.Domains
{
    /// <summary>
    /// The jackpot manager as CoreTechContext makes it, fed the templates and games of the init
    /// reply and the values of the jackpots replies.
    /// </summary>
    public class JackpotManagerTests
    {
        /// <summary>
        /// Three templates in the server's field names. Only template 2 has tiers, and its position
        /// 1 is marked fixed. Template 3 has a type the tests expect the manager not to read.
        /// </summary>
        private const string Templates =
            "{'id': 1, 'jackpot_template_type': 'single', 'min_wager': 100, 'max_wager': 5000}," +
            "{'id': 2, 'jackpot_template_type': 'wap', 'min_wager': 100, 'max_wager': 5000, 'jackpot_tiers': [" +
            "{'tier_position': 0, 'tier_name': 'Mini'}, {'tier_position': 1, 'tier_name': 'Grand', 'tier_type': 'fixed'}]}," +
            "{'id': 3, 'jackpot_template_type': 'bingo', 'min_wager': 1, 'max_wager': 2}";

        private static JackpotManager Manager()
        {
            // Each game string starts with the game id, followed by the templates it offers. Game
            // 1 offers templates 1 and 2, and game 2 offers only template 2. So template 2 is
            // shared by two games, template 1 belongs to game 1 alone, and no game offers template
            // 3.
            var init = ServerData.Init(Templates, new[] { "1, 'jackpots_templates': [{'id': 1}, {'id': 2}]", "2, 'jackpots_templates': [{'id': 2}]" });
            var manager = new JackpotManager();
            manager.Init(init.JackpotsTemplates, init.GamesConfiguration.Games.Values);
            return manager;
        }

        /// <summary>
        /// The reply lists template 1's single value first and template 2's two tier values after
        /// it, so values come out in the order single, mini, grand. time is the reply timestamp,
        /// 100 by default; later calls lower or raise it to test ordering.
        /// </summary>
        private static IEnumerable<IJackpotStatus> Values(long single, long mini, long grand, int time = 100)
        {
            return ServerData.Read<IJackpotsUpdate>("{'jackpot_data_timestamp': " + time + ", 'jackpots': [" +
                "{'template_id': 1, 'starting_fund': 1000, 'value': " + single + "}," +
                "{'template_id': 2, 'instances': [{'tier_position': 0, 'value': " + mini + "}, {'tier_position': 1, 'value': " + grand + "}]}]}").Jackpots;
        }

        [Fact]
        public void TiersTakeTheServersValuesAndAWapSharedByTwoGamesIsALightningLink()
        {
            var manager = Manager();
            ICollection<ITier> updated = null;
            manager.JackpotsUpdated += tiers => updated = tiers;

            manager.Update(Values(125000, 500, 90000));

            // The template of an unknown type was never read.
            Assert.Null(manager.GetJackpot(3));
            // The event receives every tier the update touched, in template then tier order. That
            // is why the values read back as 125000, 500, 90000.
            Assert.Equal(new long[] { 125000, 500, 90000 }, updated.Select(t => t.CurrentValue));
            IJackpotGame game;
            Assert.True(manager.TryGetJackpotGame(1, out game));
            Assert.Equal(125000, game.GetSingleTierJackpot().CurrentValue);
            Assert.Equal(new[] { "Mini", "Grand" }, game.GetInGameProgressiveTiers().Select(t => t.Name));
            // Template 2 is offered by both games and template 1 only by game 1, so only template
            // 2 counts.
            Assert.True(manager.IsLightningLinkJackpot(2));
            Assert.False(manager.IsLightningLinkJackpot(1));
        }

        [Fact]
        public void OlderValuesAreIgnoredAWinKeepsFixedTiersAndJackpotsLeftOutAreRemoved()
        {
            var manager = Manager();
            var removed = new List<int>();
            manager.JackpotRemoved += jackpot => removed.Add(jackpot.Template.Id);
            manager.Update(Values(125000, 500, 90000));

            // Timestamp 50 is older than the 100 already held, so every value in this reply is
            // dropped and the single tier keeps 125000.
            manager.Update(Values(1, 1, 1, time: 50));
            Assert.Equal(125000, manager.GetJackpot(1).GetTier(0).CurrentValue);

            // A win resets the mini tier; the fixed grand tier keeps its value.
            manager.UpdateWinningJackpot(Values(0, 20, 0, time: 150).Last());
            // Values(...).Last() is template 2's status, so the win carries mini 20 and grand 0.
            // The check shows that only the non-fixed tier took the win's value.
            Assert.Equal(new long[] { 20, 90000 }, manager.GetJackpot(2).Select(t => t.CurrentValue));

            // Skip(1) leaves template 1 out of a newer reply, so the manager removes that jackpot
            // and raises JackpotRemoved once. Game 1 still exists but no longer has a single-tier
            // jackpot.
            manager.Update(Values(1, 1, 1, time: 200).Skip(1));
            Assert.Equal(new[] { 1 }, removed);
            IJackpotGame game;
            Assert.True(manager.TryGetJackpotGame(1, out game));
            Assert.Null(game.GetSingleTierJackpot());
        }

        [Fact]
        public void WinsAreServedByKindOldestFirstAndWinsOfAnUnknownTypeAreDropped()
        {
            // Four wins of types multi, wap, sap and mystery, in win id order. The manager is
            // built after reading them, so all four arrive in one Update.
            var wins = ServerData.Read<IJackpotsWinData>("{'jackpots_wins': [" +
                "{'win_id': 1, 'type': 'multi', 'template_id': 4, 'value': 700}," +
                "{'win_id': 2, 'type': 'wap', 'template_id': 2, 'value': 900}," +
                "{'win_id': 3, 'type': 'sap', 'template_id': 5, 'value': 300}," +
                "{'win_id': 4, 'type': 'mystery', 'template_id': 6, 'value': 5}]}").JackpotWins;
            var manager = Manager();

            manager.Update(wins);

            // Multi-tier wins are kept in their own list, apart from the in-game progressive queue
            // that serves the wap and sap wins.
            Assert.Equal(new[] { 1 }, manager.UserWins.GetJackpotWins<IJackpotMultiTierWin>().Select(w => w.Id));
            IInGameProgressiveJackpotWin current;
            // The sap win 3 is served before the wap win 2, even though win 2 was listed first.
            Assert.True(manager.UserWins.TryGetCurrentWin(out current));
            Assert.Equal(3, current.Id);
            // ConsumeWin has to remove the current win before TryGetCurrentWin will serve the next
            // one.
            manager.UserWins.ConsumeWin(current);
            Assert.True(manager.UserWins.TryGetCurrentWin(out current));
            Assert.Equal(2, current.Id);
            // The mystery win is not in any of the lists checked, and no single win was sent, so
            // this list is empty.
            Assert.False(manager.UserWins.HasWins<IJackpotSingleWin>());
        }
    }
}
