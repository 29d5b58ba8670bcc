/*
 * Linked jackpot handler for Cashman Fever. It declares a single shared jackpot with the id
 * "Super", so the count of 1 matches the one-element array.
 */
using SelneTia.Framework.Mvp.Models.Jackpots;
using SelneTia.JalraTo.Core.Extensions.Framework;
using SelneTia.JalraTo.UI;
using SelneTia.CyleBex.DataContracts;
using TMPro;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Jackpots.JackpotHandler
{
    public class CashmanFeverLinkedJackpotHandler<TextComponentType> : LinkedJackpotHandler<TextComponentType>
	    where TextComponentType : Component
	{
		protected override int NumberOfJackpotShared => 1;

		protected override string[] PopulateSharedJackpotId()
		{
			return new[]{"Super"};
		}
	}
}
