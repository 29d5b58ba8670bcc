/*
 * Hides the image and shows a loader object each time the presenter raises AdRequested, listening
 * only while the component is enabled.
 */
using UnityEngine;
using SelneTia.JalraTo.Mvp.Presenters.Crms;

namespace SelneTia.JalraTo.Mvp.Views.Crm
{
    public class CrmDisplayAdView : GenericCrmImageView<CrmDisplayAdPresenter>
    {
        public GameObject AdLoader;

        protected override void OnEnable()
        {
            base.OnEnable();
            Presenter.AdRequested += OnAdRequested;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Unsubscribes in OnDisable; OnEnable subscribes again when re-enabled.
            Presenter.AdRequested -= OnAdRequested;
        }

        private void OnAdRequested()
        {
            // Nothing in this class shows the image again or hides the loader.
            Image.gameObject.SetActive(false);
            AdLoader.SetActive(true);
        }
    }
}
