/*
 * Fixes the generic showcase configurator to this carousel's store data, data, behaviour,
 * mediator, slot and tile types.
 */
using SelneTia.JalraTo.Carousel.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    [ExecuteInEditMode]
    public class CashManShowCaseConfigurator : ShowCaseConfigurator<CashManShowCaseConfiguratorStoreData, CashManShowCaseConfiguratorData, CashManShowCaseBehaviour, CashManSlotMediator, CashManCarouselSlotTile, CashManCarouselBaseTileView>
    {
    }
}
