/*
 * Image display action that also carries a set of products to show.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    public interface ILiveOpsCatalogDisplayAction : ILiveOpsImageDisplayAction
    {
        IEnumerable<IProduct> Products { get; }
    }
}
