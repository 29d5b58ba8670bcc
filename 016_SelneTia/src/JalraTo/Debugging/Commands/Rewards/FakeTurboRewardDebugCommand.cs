/*
 * Gives the rewards model's turbo reward a fake bonus built locally. FakeTurboBonus sets its bonus
 * type, offers a common and a vault prize, and uses a class-wide counter so the collected prize
 * switches between vault and common on each SetUpPrizes call.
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
    public class FakeTurboRewardDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Bonuses", Name = "TurboReward")]
        public void FakeTurboReward()
        {
            Get<CashmanRewardsModel>().TurboReward.FakeReward(new FakeTurboBonus());
        }

        public class FakeTurboBonus : FakeBaseRewardBonus, ITurboRewardBonus
        {
            public FakeTurboBonus()
            {
                Type = BonusType.TurboRewardBonus;
            }

            /// <summary>
            /// Belongs to this class alone, so turbo alternation runs on its own, apart from the
            /// daily and instant fakes.
            /// </summary>
            private static int fakeRewardCounter;

            protected override void SetUpPrizes()
            {
                Prizes = new List<ICoinRewardPrizeValue>
                {
                    commonPrice,
                    vaultPrice
                };

                // The counter is incremented first: odd counts such as 1 and 3 collect the vault
                // prize, even counts such as 2 collect the common prize.
                CollectedPrizes = new List<ICoinRewardPrizeValue>
                {
                    ++fakeRewardCounter % 2 != 0 ? vaultPrice : commonPrice,
                };
            }
        }
    }
}
