/*
 * Reads one jackpot tier's position, maximum amount, name, win notification flag and qualifying
 * bet from JSON, each only when its key is present. Type starts as the template type given to the
 * constructor, and tier_type overwrites it only for the values sap, wap and fixed.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class JackpotTier : IJackpotTier
	{
		private const string PositionKey = "tier_position";
		private const string MaxJackpotAmountKey = "max_jackpot_amount";
		private const string NameKey = "tier_name";
		private const string NotifyWinsKey = "notify_wins";
		private const string TierTypeKey = "tier_type";
		private const string QualifyingBetKey = "qualifying_bet";
		
		public JackpotTier(JackpotTemplateType type)
		{
			Type = type;
		}

		public JackpotTemplateType Type { get; private set; }

		public int Position { get; private set; }

		public long MaxJackpotAmount { get; private set; }

		public string Name { get; private set; }

		public bool NotifyWins { get; private set; }

		public long QualifyingBet { get; private set; }

		public virtual void Read(IJSonObject input)
		{
			if(input.Contains(PositionKey))
			{
				Position = input[PositionKey].Int32Value;
			}

			if(input.Contains(MaxJackpotAmountKey))
			{
				MaxJackpotAmount = input[MaxJackpotAmountKey].Int64Value;
			}

			if(input.Contains(NameKey))
			{
				Name = input[NameKey].StringValue;
			}

			if(input.Contains(NotifyWinsKey))
			{
				NotifyWins = input[NotifyWinsKey].BooleanValue;
			}

			if (input.Contains(TierTypeKey))
			{
				// Any other tier_type string, or a missing key, keeps the constructor's Type. For
				// example, a tier built with MultiTier and read with tier_type single stays
				// MultiTier.
				switch(input[TierTypeKey].StringValue)
				{
					case "sap":
						Type = JackpotTemplateType.Sap;
						break;

					case "wap":
						Type = JackpotTemplateType.Wap;
						break;

					case "fixed":
						Type = JackpotTemplateType.Fixed;
						break;
				}
			}

			if(input.Contains(QualifyingBetKey))
			{
				QualifyingBet = input[QualifyingBetKey].Int64Value;
			}
		}
	}
}
