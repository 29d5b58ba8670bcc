/*
 * Adds a bar count, a recurrence interval and a collected amount to the scheduled bonus. base.Read
 * runs first; the first two keys are required and the collected amount is optional.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class TimeBonus : ScheduledBonus, ITimeBonus
	{
		public new const string TypeId = "time_bonus";

		private const string BarCountKey = "bars_count";
		private const string RecurrenceKey = "recurrence_interval";
		private const string CollectedAmountKey = "collected_amount";

		public int BarsCount { get; private set; }
		public int RecurrenceInterval { get; private set; }
		public long CollectedAmount { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			BarsCount = input[BarCountKey].Int32Value;
			RecurrenceInterval = input[RecurrenceKey].Int32Value;

			// Without the key, CollectedAmount keeps its default of 0.
			if(input.Contains(CollectedAmountKey))
			{
				CollectedAmount = input[CollectedAmountKey].Int64Value;
			}
		}
	}
}
