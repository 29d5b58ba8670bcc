/*
 * Holds the two-way mapping between CatalogType values and their lower-case wire strings. AsString
 * reads it forward, and CatalogTypeFactory searches it in reverse.
 */
using System.Collections.Generic;

namespace SelneTia.CyleBex.DataContracts
{
	public static class CatalogTypeExtensions
	{
		#region Fields

		/// <summary>
		/// Every string here is distinct, so the reverse search in CatalogTypeFactory finds at most
		/// one key.
		/// </summary>
		internal static readonly IDictionary<CatalogType, string> CatalogTypesDictionary =
			new Dictionary<CatalogType, string>
			{
				{ CatalogType.Unknown, "unknown" },
				{ CatalogType.Crm, "crm" },
				{ CatalogType.Displayad, "displayad" },
				{ CatalogType.External, "external" },
				{ CatalogType.General, "general" },
				{ CatalogType.PiggyBank, "piggy_bank" },
				{ CatalogType.Promo, "promo" },
				{ CatalogType.Test, "test" },
				{ CatalogType.Upsale, "upsale" },
				{ CatalogType.Vip, "vip" },
				{ CatalogType.Subscription, "subscription" },
				{ CatalogType.DripPackage, "drip_package" },
				{ CatalogType.PRODUCT, "product" },
				{ CatalogType.Cashman, "cashman" }
			};

		#endregion

		#region Methods

		/// <summary>
		/// The indexer throws KeyNotFoundException for any CatalogType value not listed above, such
		/// as an integer cast to the enum.
		/// </summary>
		public static string AsString ( this CatalogType type )
		{
			return CatalogTypesDictionary[ type ];
		}

		#endregion
	}
}
