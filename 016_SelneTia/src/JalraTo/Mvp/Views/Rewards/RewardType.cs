/*
 * Reward kinds. NONE is 0, so it is the default value.
 */
namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public enum RewardType
    {
        NONE,
        COIN_REWARD,
        GAME_REWARD,
        HLR_GAME_REWARD,
        BET_UNLOCK_REWARD,
        HLR_UNLOCK_REWARD
    }
}
