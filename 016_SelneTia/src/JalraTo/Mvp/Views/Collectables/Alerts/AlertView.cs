/*
 * Base class for alert views. On Awake it hooks the presenter's ShowAlert flag, and each bool it
 * reports switches one optional serialized object on or off.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Mvp.Views;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Views.Collectables.Alerts
{
    public abstract class AlertView<TAlertPresenter> : ViewBehaviour<TAlertPresenter> where TAlertPresenter : PresenterBehaviour, IAlertPresenter
    {
        [SerializeField]
        private GameObject _disableObject;

        protected virtual void Awake()
        {
            var presenter = Presenter;
            presenter.ShowAlert.AddListenerAndCallIt(OnShowChanged);
        }

        private void OnShowChanged(bool show)
        {
            // The null check makes the object optional: with none assigned, show changes have no
            // visible effect here.
            if (_disableObject != null)
                _disableObject.SetActive(show);
        }
    }
}
