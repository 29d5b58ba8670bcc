/*
 * A notification carrying the number of loyalty points awarded, using the Queued1 policy type like
 * the coins notification.
 */
namespace SelneTia.Framework.Mvp.Models.Notifications
{
	public class LoyaltyPointsAwardedNotification : INotification
	{
		public LoyaltyPointsAwardedNotification(long pointsAwarded)
		{
			PolicyType = PolicyTypes.Queued1;

			PointsAwarded = pointsAwarded;
		}

        public System.Enum PolicyType { get; protected set; }

		public long PointsAwarded { get; protected set; }
	}
}
