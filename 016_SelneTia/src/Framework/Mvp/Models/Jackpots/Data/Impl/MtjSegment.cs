/*
 * Defines two wheel segment kinds. A coin segment holds a fixed win and an asset index, and a
 * jackpot segment holds a tier win and a qualification flag. Both report Value as the wrapped
 * win's value, or 0 when none is set, and leave WheelPosition for callers to assign.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Presenters.Bonuses.Data;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Data.Impl
{
	public class MtjCoinSegment : IMultiTierSegment
	{
		public WheelSegmentType Type
		{
			get;
			private set;
		}
		public int AssetIndex
		{
			get;
			private set;
		}
		public IPossibleFixedWin FixedWin
		{
			get;
			private set;
		}
		public int WheelPosition
		{
			get;
			set;
		}
		public long Value
		{
			get
			{
				return (FixedWin == null) ? 0L : FixedWin.Value;
			}
		}

		public MtjCoinSegment(IPossibleFixedWin fixedWin, int assetIndex)
		{
			Type = WheelSegmentType.Coins;
			FixedWin = fixedWin;
			AssetIndex = assetIndex;
		}
	}

	public class MtjTierSegment : IMultiTierSegment
	{
		public WheelSegmentType Type
		{
			get;
			private set;
		}
		public IPossibleTierWin TierWin
		{
			get;
			private set;
		}
		public int WheelPosition
		{
			get;
			set;
		}
		public bool IsQualified
		{
			get;
			set;
		}
		public long Value
		{
			get
			{
				return (TierWin == null) ? 0L : TierWin.Value;
			}
		}

		public MtjTierSegment(IPossibleTierWin tierWin)
		{
			Type = WheelSegmentType.Jackpot;
			TierWin = tierWin;
			// The flag is copied from the tier win at construction and stays settable afterwards,
			// so it can differ from TierWin.IsQualified.
			IsQualified = tierWin.IsQualified;
		}
	}
}
