/*
 * Holds the settings for one jackpot reward: three asset paths (a model prefab, a jackpot UI
 * prefab and a reward animator), the path of the model mesh animator, and the prize value. The
 * constructor sets every value once, and private setters keep them fixed after that.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models
{
    public class CashmanRewardJackpotInitializer : ICashmanRewardJackpotInitializer
    {
        public CashmanRewardJackpotInitializer(string modelPrefabPath, string jackpotUiPrefabPath, string rewardAnimatorPath, string rewardModelMeshAnimatorPath, ICoinRewardPrizeValue rewardPrizeValue)
        {
            ModelPrefabPath = modelPrefabPath;
            JackpotUiPrefabPath = jackpotUiPrefabPath;
            RewardAnimatorPath = rewardAnimatorPath;
            RewardModelMeshAnimatorPath = rewardModelMeshAnimatorPath;
            RewardPrizeValue = rewardPrizeValue;
        }

        public string ModelPrefabPath { get; private set; }

        public string JackpotUiPrefabPath { get; private set; }

        public string RewardAnimatorPath { get; private set; }

        public string RewardModelMeshAnimatorPath { get; private set; }

        public ICoinRewardPrizeValue RewardPrizeValue { get; private set; }
    }
}
