/*
 * Describes a jackpot win under the Queued policy, copying the winner's name, tier and win value
 * out of the win info at construction and resolving a TierName for the tier.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Domains.Jackpots.v2;
using SelneTia.CyleBex.Integration.Jackpots.v2;
using System;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Notifications
{
    public class JackpotWinNotification : INotification
	{
		public JackpotWinNotification(IWinInfoNotification winInfo, Texture playerImage, IGameConfiguration game)
		{
			PolicyType = PolicyTypes.Queued;

			WinInfo = winInfo;
			PlayerImage = playerImage;
			Game = game;

			// The win info and its nested WinInfo are read here, so both must be non-null.
			PlayerName = WinInfo.WinInfo.Name;
			WinningTier = WinInfo.Tier;
			Win = WinInfo.WinInfo.Value;

			TierName = GetTierName(WinInfo.Tier);
		}

        public System.Enum PolicyType { get; protected set; }

		public IWinInfoNotification WinInfo { get; protected set; }

		public Texture PlayerImage { get; protected set; }

		public IGameConfiguration Game { get; protected set; }

		public string PlayerName { get; protected set; }

		public ITier WinningTier { get; protected set; }

		public long Win { get; protected set; }

		public TierName TierName { get; protected set; }

		/// <summary>
		/// The tier name is matched case-insensitively first, e.g. "Major" gives TierName.Major; an
		/// empty or unmatched name falls back to the tier position cast to TierName when that value
		/// is defined, and otherwise to Unknown.
		/// </summary>
		private static TierName GetTierName(ITier tier)
		{
			if (!string.IsNullOrEmpty(tier.Name))
			{
				switch (tier.Name.ToLower())
				{
					case "grand":
						return TierName.Grand;
					case "major":
						return TierName.Major;
					case "minor":
						return TierName.Minor;
					case "mini":
						return TierName.Mini;
				}
			}

			if (Enum.IsDefined(typeof(TierName), tier.Position))
			{
				return (TierName)tier.Position;
			}

			return TierName.Unknown;
		}
	}
}
