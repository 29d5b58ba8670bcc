/*
 * Wraps bonus-win reward info in a notification tagged with OtherPlayerPolicy, the same queue type
 * used by jackpot wins; the info reference is stored as given.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class BonusWinNotification : AbstractCashmanNotification, IBonusWinNotification
    {
        public BonusWinNotification(IRewardBonusWinInfo rewardBonusWinInfo)
            : base(CashmanNotificationPolicyTypes.OtherPlayerPolicy)
        {
            RewardBonusWinInfo = rewardBonusWinInfo;
        }

        #region IBonusWinNotification

        public IRewardBonusWinInfo RewardBonusWinInfo { get; private set; }

        #endregion
    }
}
