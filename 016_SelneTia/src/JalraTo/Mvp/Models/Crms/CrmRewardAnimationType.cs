/*
 * Reward animation kinds reported to the CRM model; Coins is the only value.
 */
namespace SelneTia.JalraTo.Mvp.Models.Crms
{
    public enum CrmRewardAnimationType
    {
        Coins,
    }
}
