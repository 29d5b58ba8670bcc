/*
 * Applies the shared collectables popup behaviour to BaseCollectablesPopupPresenter and adds no
 * members of its own.
 */
using SelneTia.JalraTo.Mvp.Localization;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Views.Collectables.AlbumSets;
using SelneTia.CyleBex.Domains.Collectables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    public class BaseCollectablesPopupView : AbstractCollectablesPopupView<BaseCollectablesPopupPresenter>
    {
    }
}
