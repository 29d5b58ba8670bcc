/*
 * Static lookups for reward popups: whether a reward type needs an asset, which resource path
 * holds that asset, and which types carry a game.
 */
using System;

namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public static class RewardviewManagerSettings
    {
        public const string BaseRewardComponentLocation = "UI/Prefabs/Rewards/Components/";
        /// <summary>
        /// NONE needs no asset, the five popup types do, and any other value throws.
        /// </summary>
        public static bool RewardTypeRequiresAsset(Reward reward)
        {
            switch (reward.Type)
            {
                case RewardType.NONE:
                    return false;
                case RewardType.COIN_REWARD:
                case RewardType.GAME_REWARD:
                case RewardType.HLR_GAME_REWARD:
                case RewardType.BET_UNLOCK_REWARD:
                case RewardType.HLR_UNLOCK_REWARD:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

      /// <summary>
      /// Appends the popup name to the shared prefix, so COIN_REWARD gives
      /// "UI/Prefabs/Rewards/Components/RewardPopup_CoinsAwarded". NONE throws instead of returning
      /// a path, so check RewardTypeRequiresAsset first.
      /// </summary>
      public static string GetRewardAssetUrl(RewardType reward)
        {
            switch (reward)
            {
                case RewardType.NONE:
                    throw new Exception("Reward type 'none' does not require any assets." +
                                        "\nUse 'RewardTypeRequiresAsset' to check before calling this function.");
                case RewardType.COIN_REWARD:
                    return BaseRewardComponentLocation + "RewardPopup_CoinsAwarded";
                case RewardType.GAME_REWARD:
                    return BaseRewardComponentLocation + "RewardPopup_GameUnlocked";
                case RewardType.HLR_GAME_REWARD:
                    return BaseRewardComponentLocation + "RewardPopup_HLRGameUnlocked";
                case RewardType.BET_UNLOCK_REWARD:
                    return BaseRewardComponentLocation + "RewardPopup_BetIncreased";
                case RewardType.HLR_UNLOCK_REWARD:
                    return BaseRewardComponentLocation + "RewardPopup_HLRUnlocked";
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// True only for GAME_REWARD and HLR_GAME_REWARD, the types built from a game
        /// configuration.
        /// </summary>
        public static bool IsCurrentRewardTypeOfGame(RewardType rewardType)
        {
            return rewardType == RewardType.HLR_GAME_REWARD || rewardType == RewardType.GAME_REWARD;
        }
    }
}
