/*
 * Base for behaviours that react to the Android back key. While the component is enabled,
 * OnBackPressed is subscribed to AndroidModel's AndroidBackKeyPressed event. Disabling the
 * component unsubscribes it, so inactive objects ignore the key.
 */
using SelneTia.JalraTo.Mvp.Models.Android;
using SelneTia.JalraTo.Mvp.Presenters;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Components
{
    public abstract class CashmanAndroidBackButton : PresenterBehaviour
    {
        protected abstract void OnBackPressed();

        protected virtual AndroidModel AndroidModel
        {
            get { return Locator.Get<AndroidModel>(); }
        }

        private void OnEnable()
        {
            AndroidModel.AndroidBackKeyPressed += OnBackPressed;
        }

        private void OnDisable()
        {
            AndroidModel.AndroidBackKeyPressed -= OnBackPressed;
        }
    }
}
