/*
 * Closes the generic ShowCaseConfiguratorStoreData over the CashMan configurator data, behaviour,
 * mediator, tile and tile view types, and adds no members.
 */
using UnityEngine;
using SelneTia.JalraTo.Carousel.Generic;

using SelneTia.CyleBex.Core.Logging;
using SelneTia.Framework.Mvp.Models;
using SelneTia.Framework.SerializedObject;


// Where generic is the base class
namespace SelneTia.JalraTo.Carousel
{
	public class CashManBaseShowCaseConfiguratorStoreData : ShowCaseConfiguratorStoreData<CashManShowCaseConfiguratorData, CashManShowCaseBehaviour, CashManSlotMediator, CashManCarouselSlotTile, CashManCarouselBaseTileView> 
	{
		
	}

}
