/*
 * Splits loyalty state into two interfaces. The reader exposes the enabled flag, the user's
 * progress, the level list, the bonus table and change events. The writer updates progress, either
 * from a player or from raw values, and sets the level and bonus metadata together with the
 * loyalty configuration.
 */
using System;
using System.Collections.Generic;

using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Domains.Loyalty {
	public interface ILoyaltyStoreReader {

		bool IsEnabled { get; }

		ILoyaltyProgress UserLevel { get; }

		IEnumerable<ILoyaltyLevel> Levels { get; }

		IEnumerable<ILoyaltyBonus> BonusTable { get; }


		//Events
		event Action<ILoyaltyProgress> LoyaltyLevelUpdated;

		event Action LoyaltyMetaDataUpdated;
	}

	public interface ILoyaltyStoreWriter : ILoyaltyStoreReader {
		
		void UpdateLoyaltyLevel(IPlayer player);

		/// <summary>
		/// Takes the level position and points directly instead of an IPlayer.
		/// </summary>
		void UpdateLoyaltyLevel(int loyaltyLevelPosition, long loyaltyPoints);
		
		void UpdateLoyaltyMetaData(ILoyaltyConfiguration loyaltyConfiguration, IEnumerable<ILoyaltyLevel> loyaltyLevel, IEnumerable<ILoyaltyBonus> loyaltyBonus);
	}
}
