/*
 * Describes a live-ops image popup that also carries a list of products to show.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions.Impl
{
    public class LiveOpsCatalogDisplayAction : LiveOpsImageDisplayAction, ILiveOpsCatalogDisplayAction
    {
        public LiveOpsCatalogDisplayAction(Texture image, bool isShowingFrame, bool isShowingCloseButton, IEnumerable<IProduct> products)
            : base(image, isShowingFrame, isShowingCloseButton)
        {
            Products = products;
        }

        public IEnumerable<IProduct> Products { get; private set; }
    }
}
