/*
 * Empty popup view that inherits all behaviour from its base; Unity adds the required presenter
 * alongside it.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    [RequireComponent(typeof(ItemDetailsPopupPresenter))]
    public class ItemDetailsPopupView : AbstractCollectablesPopupView<ItemDetailsPopupPresenter>
    {
    }
}
