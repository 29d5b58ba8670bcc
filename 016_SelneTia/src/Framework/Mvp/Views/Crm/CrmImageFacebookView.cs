/*
 * Hides its own GameObject when the presenter reports a click; it subscribes on enable and
 * unsubscribes on disable.
 */
using Facebook.Unity;
using SelneTia.Framework.Mvp.Presenters.Crm;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class CrmImageFacebookView : GenericCrmImageView<CrmImageFacebookPresenter>
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            Presenter.OnClicked += HideView;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Presenter.OnClicked -= HideView;
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }
    }
}
