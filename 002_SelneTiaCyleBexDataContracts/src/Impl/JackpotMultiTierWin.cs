/*
 * Reads a multi-tier jackpot win. The base Read fills the common win fields, Type is then forced
 * to Multi, and five optional parts are read in turn. Possible tier wins and possible fixed wins
 * are parsed into their own objects, tier wins are mapped from strings through
 * MultiTierTypeFactory, and fixed wins are plain integers. Every list is rebuilt on each Read and
 * wrapped read-only, so an absent key gives an empty collection.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotMultiTierWin : JackpotWin, IJackpotMultiTierWin
	{
		private const string MaxNumberOfWinsKey = "max_number_of_wins";
		private const string PossibleTierWinsKey = "possible_tier_wins";
		private const string TierWinsKey = "tier_wins";
		private const string PossibleFixedWinsKey = "possible_fixed_wins";
		private const string FixedWinsKey = "fixed_wins";

		public int MaxNumberOfWins { get; private set; }

		public ICollection<IPossibleTierWin> PossibleTierWins { get; private set; }

		public ICollection<MultiTierType> TierWins { get; private set; }

		public ICollection<IPossibleFixedWin> PossibleFixedWins { get; private set; }

		public ICollection<int> FixedWins { get; private set; }


		public override void Read(IJSonObject input)
		{
            base.Read(input);
            // This must come after base.Read, because the base method resets Type to Default at
            // its start; with the order swapped the Multi marker would be lost.
            Type = JackpotWinType.Multi;

			// A missing key leaves MaxNumberOfWins at its prior value, which is zero on a fresh
			// object.
			if(input.Contains(MaxNumberOfWinsKey))
			{
				MaxNumberOfWins = input[MaxNumberOfWinsKey].Int32Value;
			}

			List<IPossibleTierWin> possibleTierWins = new List<IPossibleTierWin>();

			if(input.Contains(PossibleTierWinsKey))
			{
				foreach(IJSonObject possibleTierWin in input[PossibleTierWinsKey].ArrayItems)
				{
					PossibleTierWin possibleTierWinRead = new PossibleTierWin();
					possibleTierWinRead.Read(possibleTierWin);
					possibleTierWins.Add(possibleTierWinRead);
				}
			}

			PossibleTierWins = possibleTierWins.AsReadOnly();

			List<MultiTierType> tierWins = new List<MultiTierType>();

			if(input.Contains(TierWinsKey))
			{
				foreach(IJSonObject tierWin in input[TierWinsKey].ArrayItems)
				{
					tierWins.Add(MultiTierTypeFactory.Create(tierWin.StringValue));
				}
			}

			TierWins = tierWins.AsReadOnly();

			List<IPossibleFixedWin> possibleFixedWins = new List<IPossibleFixedWin>();

			if(input.Contains(PossibleFixedWinsKey))
			{
				foreach(IJSonObject possibleFixedWin in input[PossibleFixedWinsKey].ArrayItems)
				{
					PossibleFixedWin possibleFixedWinRead = new PossibleFixedWin();
					possibleFixedWinRead.Read(possibleFixedWin);
					possibleFixedWins.Add(possibleFixedWinRead);
				}
			}

			PossibleFixedWins = possibleFixedWins.AsReadOnly();

			List<int> fixedWins = new List<int>();

			if(input.Contains(FixedWinsKey))
			{
				foreach(IJSonObject fixedWin in input[FixedWinsKey].ArrayItems)
				{
					int fixedWinInt = fixedWin.Int32Value;
					fixedWins.Add(fixedWinInt);
				}
			}

			FixedWins = fixedWins.AsReadOnly();
		}
	}
}
