/*
 * A notification carrying the number of coins awarded, using the Queued1 policy type.
 */
namespace SelneTia.Framework.Mvp.Models.Notifications
{
	public class CoinsAwardedNotification : INotification
	{
		public CoinsAwardedNotification(long coinsAwarded)
		{
			PolicyType = PolicyTypes.Queued1;

			CoinsAwarded = coinsAwarded;
		}

        public System.Enum PolicyType { get; protected set; }

		public long CoinsAwarded { get; protected set; }
	}
}
