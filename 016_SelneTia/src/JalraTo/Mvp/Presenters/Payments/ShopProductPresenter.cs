/*
 * Declares a presenter behaviour that adds no members of its own.
 */
using SelneTia.JalraTo.Core.Components.Payments;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Payments
{
    public class ShopProductPresenter : PresenterBehaviour
    {
    }
}
