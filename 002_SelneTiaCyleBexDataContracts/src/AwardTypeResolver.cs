// ReSharper disable CheckNamespace
namespace SelneTia.CyleBex.DataContracts
// ReSharper restore CheckNamespace
{
	// ReSharper restore InconsistentNaming
	static class AwardTypeResolver
	{
		/// <summary>
		/// Maps a wire string to AwardType by exact, case-sensitive match. Null and any unlisted
		/// string fall through to Unknown rather than throwing.
		/// </summary>
		public static AwardType ToType ( string type )
		{
			switch ( type )
			{
				case "allocated_item" :
					return AwardType.AllocatedItem;
				case "badge":
					return AwardType.Badge;
				case "coins":
					return AwardType.Coins;
				case "extra_lightning_bonus":
					return AwardType.ExtraLightningBonus;
				case "lightning":
					return AwardType.Lightning;
				case "vault":
					return AwardType.Vault;
				case "random":
					return AwardType.Random;
				case "subscription":
					return AwardType.Subscription;
				case "drip_package":
					return AwardType.DripPackage;
				// The singular "token" maps to the plural Tokens member.
				case "token":
					return AwardType.Tokens;
				case "collectables_box":
					return AwardType.CollectablesBox;
				// Unknown is returned instead of an exception, so callers must check for it
				// themselves.
				default:
					return AwardType.Unknown;
			}
		}
	}
}
