/*
 * Reverse-maps a catalog string through CatalogTypesDictionary; an unmatched string yields
 * default(CatalogType).
 */
using System.Linq;

namespace SelneTia.CyleBex.DataContracts
{
	public static class CatalogTypeFactory
	{
		public static CatalogType Create ( string type )
		{
			return CatalogTypeExtensions.CatalogTypesDictionary
				.FirstOrDefault( kvp => kvp.Value == type )
				.Key;
		}
	}
}
