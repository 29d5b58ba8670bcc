/*
 * Reads a product-catalog target, turning each element of the catalogs array into a Catalog
 * through that object's own Read.
 */
using System;
using System.Collections.Generic;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmCatalogTarget : CrmTarget, ICrmCatalogTarget
	{
		private const string CatalogsKey = "catalogs";

		public ICollection<ICatalog> Catalogs { get; private set; }

		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.CatalogCrmTarget;
			var catalogs = new List<ICatalog>();
			if (input.Contains(CatalogsKey))
			{
				foreach (var catalog in input[CatalogsKey].ArrayItems)
				{
					var catalogItem = new Catalog();
					catalogItem.Read(catalog);
					catalogs.Add(catalogItem);
				}
			}
			// Always assigned, so a missing catalogs key yields an empty read-only list rather
			// than null.
			Catalogs = catalogs.AsReadOnly();
		}
	}
}
