/*
 * Gives the rewards model's daily reward a fake bonus built locally. FakeDailyBonus sets its type
 * and notification texts in its constructor and fills its prize lists in SetUpPrizes, using the
 * common and vault prizes from its base class. A static counter makes the collected prize
 * alternate between vault and common across bonuses.
 */
using System.Collections.Generic;
using Selderen.CommandHandlerSystem;
using SelneTia.Cashman.CashmanRewards.Models.FakeRewards;
using SelneTia.JalraTo.Core.SceneLoading;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.Framework.Debugging;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Debugging.Commands.Rewards
{
    public class FakeDailyRewardDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Bonuses", Name = "DailyReward")]
        public void DailyReward()
        {
            Get<CashmanRewardsModel>().DailyReward.FakeReward(new FakeDailyBonus());
        }

        public class FakeDailyBonus : FakeBaseRewardBonus, IDailyRewardBonus
        {
            public FakeDailyBonus()
            {
                Type = BonusType.DailyRewardBonus;
                NotificationText = "Test Notification";
                NotificationTitle = "Test";
            }

            /// <summary>
            /// Shared by every FakeDailyBonus and kept for the whole run; it is separate from the
            /// counters in the instant and turbo fakes.
            /// </summary>
            private static int fakeRewardCounter;

            protected override void SetUpPrizes()
            {
                // There are eighteen prizes: the vault prize is second and every other slot holds
                // the common prize.
                Prizes = new List<ICoinRewardPrizeValue>
                {
                    commonPrice,
                    vaultPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice,
                    commonPrice
                };

                // The counter is incremented before the test, so the first call collects the vault
                // prize (1 is odd), the second the common prize (2 is even), the third the vault
                // prize again, and so on.
                CollectedPrizes = new List<ICoinRewardPrizeValue>
                {
                    ++fakeRewardCounter % 2 != 0 ? vaultPrice : commonPrice,
                };
            }
        }
    }
}
