/*
 * Reads a target that opens a UI element inside the game. The ui_element string is mapped to a
 * CrmUiElementType through a private lookup.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmGameUiTarget : CrmTarget, ICrmGameUiTarget
	{
		private const string UiElementKey = "ui_element";

		public CrmUiElementType UiElementType { get; private set; }
	
		public override void Read(IJSonObject input)
		{
			base.Read(input);
			// When ui_element is absent, UiElementType keeps the enum's default value.
			if (input.Contains(UiElementKey))
			{
				UiElementType = UiElementFromString(input[UiElementKey].StringValue);
			}
		}

		/// <summary>
		/// Matches the exact, case-sensitive server names. For example "leagues_help" gives
		/// LeaguesHelp, while "Leagues_Help" or any unlisted name, including null, falls through to
		/// None.
		/// </summary>
		private CrmUiElementType UiElementFromString(string uiElementString)
		{
			switch (uiElementString)
			{
				case "player_profile":
					return CrmUiElementType.PlayerProfile;
				case "missions":
					return CrmUiElementType.Missions;
				case "lightning_rewards":
					return CrmUiElementType.LightningRewards;
				case "settings":
					return CrmUiElementType.Settings;
				case "live_ops":
					return CrmUiElementType.LiveOps;
				case "collectables_album":
					return CrmUiElementType.CollectablesAlbum;
				case "collectables_season":
					return CrmUiElementType.CollectablesSeason;
				case "collectables_box_inventory":
					return CrmUiElementType.CollectablesBoxInventory;
				case "starscapes_album":
					return CrmUiElementType.StarscapesAlbum;
				case "starscapes_minigame":
					return CrmUiElementType.StarscapesMinigame;
				case "user_hub":
					return CrmUiElementType.UserHub;
				case "leagues_leaderboard":
					return CrmUiElementType.LeaguesLeaderboard;
				case "leagues_help":
					return CrmUiElementType.LeaguesHelp;
				case "leagues_tiers":
					return CrmUiElementType.LeaguesTiers;
			}

			return CrmUiElementType.None;
		}
	}
}
