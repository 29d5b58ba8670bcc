/*
 * Serializable showcase configuration bound to the CashMan behaviour, mediator, tile and tile view
 * types; Setup only defers to its base.
 */
using UnityEngine;
using SelneTia.JalraTo.Carousel.Generic;

namespace SelneTia.JalraTo.Carousel
{
    [System.Serializable]
    public class CashManShowCaseConfiguratorData : ShowCaseConfiguratorData<CashManShowCaseBehaviour, CashManSlotMediator, CashManCarouselSlotTile, CashManCarouselBaseTileView>
    {
        public override void Setup(CashManShowCaseBehaviour showCase)
        {
            base.Setup(showCase);
        }
    }
}
