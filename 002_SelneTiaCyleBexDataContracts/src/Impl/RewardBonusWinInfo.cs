/*
 * Reads a bonus win: its bonus type, the prizes built by CoinRewardPrizeValue.Create, and the
 * winning user.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class RewardBonusWinInfo : IRewardBonusWinInfo, IJSonReadable
    {
        private const string TypeKey = "bonus_type"; 
        private const string PrizesKey = "prizes"; 
        private const string UserKey = "user"; 

        public BonusType Type { get; private set; }
        public IEnumerable<ICoinRewardPrizeValue> Prizes { get; private set; }
        public IRewardBonusWinningUser User { get; private set; }

        public void Read(IJSonObject input)
        {
            // Without bonus_type, Type stays at the enum's default value.
            if (input.Contains(TypeKey))
            {
                Type = Bonus.GetType(input[TypeKey].StringValue);
            }
            var rewardPrizes = new List<ICoinRewardPrizeValue>();
            // prizes is read without a Contains check, so the key is expected; null results from
            // CoinRewardPrizeValue.Create are left out of the list.
            foreach (var item in input[PrizesKey].ArrayItems)
            {
                var prize = CoinRewardPrizeValue.Create(item);
                if (prize != null)
                {
                    rewardPrizes.Add(prize);
                }
            }

            Prizes = rewardPrizes;

            if (input.Contains(UserKey))
            {
                User = Json.ToObject<RewardBonusWinningUser>(input[UserKey]);
            }
        }
    }
}
