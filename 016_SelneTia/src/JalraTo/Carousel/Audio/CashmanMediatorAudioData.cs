/*
 * Serializable audio entry keyed by CashManSlotMediator.MediatorType, adding no members of its
 * own.
 */
namespace SelneTia.JalraTo.Carousel.Audio
{
    [System.Serializable]
    public class CashmanMediatorAudioData : SelneTia.JalraTo.Carousel.Audio.Generic.BaseCashmanSlotAudioData<CashManSlotMediator.MediatorType>
    {

    }
}
