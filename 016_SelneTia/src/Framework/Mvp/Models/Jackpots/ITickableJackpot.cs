/*
 * Pairs a jackpot with its tickable tiers, which UpdateTiers refreshes from new jackpot data and
 * Tick advances by a double progress.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Domain.Jackpots;

namespace SelneTia.Framework.Mvp.Models.Jackpots
{
	public interface ITickableJackpot
	{
		IJackpot Jackpot { get; }
		
		ICollection<ITickableTier> TickableTiers { get; }
		
		void UpdateTiers(IJackpot jackpot);
		
		void Tick(double progress);
	}
}
