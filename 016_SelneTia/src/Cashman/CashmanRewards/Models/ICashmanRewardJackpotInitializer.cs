/*
 * Exposes four asset path strings, for the model, the jackpot UI and two animators, plus the coin
 * prize value of a jackpot reward.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Cashman.CashmanRewards.Models
{
  public interface ICashmanRewardJackpotInitializer
  {
    string ModelPrefabPath { get; }
    string JackpotUiPrefabPath { get; }
    string RewardAnimatorPath { get; }
    string RewardModelMeshAnimatorPath { get; }

    ICoinRewardPrizeValue RewardPrizeValue { get; }
  }
}
