/*
 * AlertView with nothing added, bound to an AlertPresenter that Unity requires on the same object.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Alerts
{
    [RequireComponent(typeof(AlertPresenter))]
    public class BasicAlertView : AlertView<AlertPresenter>
    {

    }
}
