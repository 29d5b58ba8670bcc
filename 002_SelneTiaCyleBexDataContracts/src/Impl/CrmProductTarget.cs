/*
 * Reads the catalogs the same way as its catalog-target base, then overrides Type with
 * ProductCrmTarget.
 */
using System;

using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
	internal class CrmProductTarget : CrmCatalogTarget, ICrmProductTarget
	{
		public override void Read(IJSonObject input)
		{
			base.Read(input);
			Type = CrmTargetType.ProductCrmTarget;
		}
	}
}
