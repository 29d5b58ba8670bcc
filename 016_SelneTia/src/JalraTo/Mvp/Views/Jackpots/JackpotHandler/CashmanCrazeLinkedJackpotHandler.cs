/*
 * Linked jackpot handler for Cashman Craze. It declares two shared jackpots, with the ids "Grand"
 * and "Super" in that order, for the LinkedJackpotHandler base to use.
 */
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.JalraTo.Core.Extensions.Framework;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.DataContracts;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class CashmanCrazeLinkedJackpotHandler<TextComponentType> : LinkedJackpotHandler<TextComponentType>
	    where TextComponentType : Component
	{
		/// <summary>
		/// This count must equal the length of the array returned by PopulateSharedJackpotId.
		/// </summary>
		protected override int NumberOfJackpotShared => 2;

		protected override string[] PopulateSharedJackpotId()
		{
			return new[]{"Grand","Super"};
		}
	}
}
