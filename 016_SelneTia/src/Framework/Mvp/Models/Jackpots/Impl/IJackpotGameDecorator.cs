using System;
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.Jackpots.Impl
{
	/// <summary>
	/// A game's jackpot as the lobby and the game show it: its tiers with their ticker values,
	/// and what kind of jackpot it is.
	/// </summary>
	public interface IJackpotGameDecorator : IDisposable
	{
		event Action TiersChanged;
		event Action JackpotRemoved;

		int GameId { get; }
		bool IsValid { get; }
		bool HasTiers { get; }
		bool IsLinked { get; }
		bool IsScalable { get; }

		void ChangeTiers();
		bool HasQualifyingJackpots(long totalBet);
		bool HasJackpotLinksOfType(LinkType type);
		bool HasJackpotDisplaysOfType(JackpotDisplayType type);
		bool HasJackpotsOfType(JackpotTemplateType type);
		IJackpotTierDecorator GetSingleTierJackpot(long totalBet = long.MaxValue);
		IEnumerable<IJackpotTierDecorator> GetInGameProgressiveTiers(long totalBet = long.MaxValue);
		IEnumerable<IJackpotTierDecorator> GetMultiLevelProgressiveTiers(long totalBet = long.MaxValue);
		IList<IJackpotTierDecorator> GetAllTiers(long totalBet = long.MaxValue);
		int GetQualifyingTiersCount(long totalBet = long.MaxValue);
		long GetScalableMultiplier(long lineBet);
		long GetHighestScalableMultiplier();
		bool DoesTierWithNameQualify(string tierName, long betlevel);
	}
}
