/*
 * Closes the generic volume settings and data classes over CashManSlotMediator.MediatorType. Unity
 * can then create the settings as a menu asset and serialize its data entries.
 */
using System;
using SelneTia.JalraTo.Carousel.Audio.Generic;
using UnityEngine;


namespace SelneTia.JalraTo.Carousel.Audio
{
	[CreateAssetMenuAttribute(fileName = "CashmanMediatorVolumeSettings", menuName = "JalraTo/Carousel/Audio/Mediator Volume Settings")]
	public class CashmanMediatorVolumeSettings : BaseCashmanSlotVolumeSettings<CashManSlotMediator.MediatorType,CashmanMediatorVolumeData>
	{
	}

	[System.Serializable]
	public class CashmanMediatorVolumeData : BaseCashmanSlotVolumeData<CashManSlotMediator.MediatorType>
	{
		
	}
}
