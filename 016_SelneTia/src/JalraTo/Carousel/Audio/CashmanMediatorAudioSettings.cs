/*
 * Asset that holds mediator audio entries keyed by CashManSlotMediator.MediatorType. When edited
 * in the editor, it warns once for each enum value that more than one entry shares.
 */
using System.Linq;
using UnityEngine;

namespace SelneTia.JalraTo.Carousel.Audio
{
    [CreateAssetMenu(fileName = "CashmanMediatorAudioSettings", menuName = "JalraTo/Carousel/Audio/Mediator Audio Settings", order = 0)]
    public class CashmanMediatorAudioSettings : SelneTia.JalraTo.Carousel.Audio.Generic.BaseCashmanSlotAudioSettings<CashManSlotMediator.MediatorType, CashmanMediatorAudioData>
    {
        private void OnValidate()
        {
            foreach (var value in System.Enum.GetValues(typeof(CashManSlotMediator.MediatorType)))
            {
                // Counts the entries for each enum value. A duplicate key would make the base
                // class's dictionary build throw on Add, so this warning reports the problem
                // before play.
                if (_editorList.Where(x => x.GetLookupTypeValue == (CashManSlotMediator.MediatorType) value).Count() > 1)
                {
                    UnityEngine.Debug.LogWarning(string.Format("{0} isn't configured correctly as there are multiple entries for type: {1}", name, ((CashManSlotMediator.MediatorType)value).ToString()), this);
                }
            }
        }
    }
}
