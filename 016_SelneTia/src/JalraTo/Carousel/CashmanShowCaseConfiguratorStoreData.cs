/*
 * Asset type, creatable from the editor menu, for CashMan showcase store data; it adds nothing to
 * its base class.
 */
using UnityEngine;

namespace SelneTia.JalraTo.Carousel
{
    [CreateAssetMenu(fileName = "CashmanShowCaseConfiguratorStoreData", menuName = "JalraTo/Carousel/ShowCaseConfiguratorStoreData", order = 1)]
    public class CashManShowCaseConfiguratorStoreData : CashManBaseShowCaseConfiguratorStoreData
    {
       
    }
}
