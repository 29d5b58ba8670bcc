/*
 * Adds timing to a bonus. The expiration is the local receive time plus the remaining seconds from
 * time_left.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class ScheduledBonus : Bonus, IScheduledBonus
	{
		private const string TimeLeftKey = "time_left";

		public DateTime ReceivedAt { get; private set; }
		public DateTime ExpirationDate { get; private set; }
		public int? TimeLeft { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			if(input.Contains(TimeLeftKey) && !input[TimeLeftKey].IsNull)
			{
				TimeLeft = input[TimeLeftKey].Int32Value;
			}

			ReceivedAt = DateTime.UtcNow;

			// A missing or null time_left counts as 0, so ExpirationDate equals ReceivedAt. A
			// time_left of 90 puts it 90 seconds after ReceivedAt.
			var timeLeftInSec = TimeLeft.HasValue ? TimeLeft.Value : 0;

			ExpirationDate = ReceivedAt.AddSeconds(timeLeftInSec);
		}
	}
}
