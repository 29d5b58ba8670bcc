/*
 * Reads a spin wheel bonus: a required list of prize amounts, an optional list of prize objects
 * with amount and segment type, and a required selected index. base.Read sets the scheduled fields
 * first. SpinWheelBonusPrize parses each entry of the optional list.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class SpinWheelBonus : ScheduledBonus, ISpinWheelBonus
	{
		public new const string TypeId = "spin_wheel_bonus";

		private const string PrizesKey = "prizes";
		private const string PrizesArrayKey = "prizes_array";
		private const string SelectedPrizeKey = "selected_prize_index";

		public IEnumerable<long> Prizes { get; private set; }

		public IEnumerable<ISpinWheelBonusPrize> PrizesArray { get; private set; }

		public int SelectedPrizeIndex { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);

			var prizes = new List<long>();
			foreach (var subnode in input[PrizesKey].ArrayItems)
			{
				prizes.Add(subnode.Int64Value);
			}

			Prizes = prizes;

			// PrizesArray is never null. When the key is absent, it is an empty read-only list.
			var prizesArray = new List<ISpinWheelBonusPrize>();
			if (input.Contains(PrizesArrayKey))
			{
				foreach (var subnode in input[PrizesArrayKey].ArrayItems)
				{
					var prize = new SpinWheelBonusPrize();
					prize.Read(subnode);
					prizesArray.Add(prize);
				}
			}

			PrizesArray = prizesArray.AsReadOnly();

			// The index is stored as read; nothing here checks it against the length of either
			// list.
			SelectedPrizeIndex = input[SelectedPrizeKey].Int32Value;
		}
	}

	internal class SpinWheelBonusPrize : ISpinWheelBonusPrize
	{
		private const string AmountKey = "amount";
		private const string SegmentTypeKey = "segment_type";
		public long Amount { get; private set; }
		public string SegmentType { get; private set; }

		public void Read(IJSonObject input)
		{
			// A null node leaves the prize at its defaults. A missing key leaves Amount at 0 or
			// SegmentType at null.
			if (input == null)
			{
				return;
			}

			if (input.Contains(AmountKey))
			{
				Amount = input[AmountKey].Int64Value;
			}

			if (input.Contains(SegmentTypeKey))
			{
				SegmentType = input[SegmentTypeKey].StringValue;
			}
		}
	}
}
