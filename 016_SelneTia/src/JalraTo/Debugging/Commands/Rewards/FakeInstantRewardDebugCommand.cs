/*
 * Gives the rewards model's instant reward a fake bonus built locally. FakeInstantBonus sets only
 * its bonus type, offers one common and one vault prize, and uses a static counter so the
 * collected prize alternates between vault and common on each SetUpPrizes call.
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
    public class FakeInstantRewardDebugCommand : DebugCommand
    {
        [CommandHandler(Group = "Bonuses", Name = "InstantReward")]
        public void FakeInstantReward()
        {
            Get<CashmanRewardsModel>().InstantReward.FakeReward(new FakeInstantBonus());
        }

        public class FakeInstantBonus : FakeBaseRewardBonus, IInstantRewardBonus
        {
            public FakeInstantBonus()
            {
                Type = BonusType.InstantRewardBonus;
            }

            /// <summary>
            /// Static, so the alternation carries over from one fake instant bonus to the next and
            /// is not shared with the daily or turbo fakes.
            /// </summary>
            private static int fakeRewardCounter;
            
            protected override void SetUpPrizes()
            {
                Prizes = new List<ICoinRewardPrizeValue>
                {
                    commonPrice,
                    vaultPrice
                };

                // Pre-increment: calls 1, 2, 3 collect the vault, common and vault prize, because
                // only odd counts pick vault.
                CollectedPrizes = new List<ICoinRewardPrizeValue>
                {
                    ++fakeRewardCounter % 2 != 0 ? vaultPrice : commonPrice,
                };
            }
        }
    }
}
