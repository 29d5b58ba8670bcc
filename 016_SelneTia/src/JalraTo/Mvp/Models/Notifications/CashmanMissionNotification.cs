/*
 * Carries whether a mission objective was completed, tagged with MissionPolicy so it goes through
 * the mission queue.
 */
namespace SelneTia.JalraTo.Mvp.Models.Notifications
{
    public class CashmanMissionNotification : AbstractCashmanNotification, ICashmanMissionNotification
    {
        public CashmanMissionNotification(bool isObjectiveCompleted)
            : base(CashmanNotificationPolicyTypes.MissionPolicy)
        {
            IsObjectiveCompleted = isObjectiveCompleted;
        }

        public bool IsObjectiveCompleted { get;private set; }
    }
}
