/*
 * Triggers for the collectables coin reward: Start and RevealCollectButton.
 */
namespace SelneTia.JalraTo.Mvp.Views.Rewards
{
    public enum CollectablesCoinRewardTrigger
    {
        Start,
        RevealCollectButton
    }
}
