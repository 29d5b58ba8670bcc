using SelneTia.Framework.Mvp.Presenters.Crm;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace SelneTia.Framework.Mvp.Views.Crm
{
    public class GenericCrmImageView : GenericCrmImageView<GenericCrmPresenter>
    {
        public GenericCrmImageView()
        {
            
        }
    }

    public class GenericCrmImageView<T> : ViewBehaviour<T>
        where T : GenericCrmPresenter
    {
        public RawImage Image;
        public AspectRatioFitter AspectRatioFitter;
        public GameObject Frame;
        public Button CloseButton;
        public Button ImageButton;

        /// <summary>
        /// Bindings are added in Awake, but OnDisable removes them, so a re-enabled view no longer
        /// updates.
        /// </summary>
        protected virtual void Awake()
        {
            Presenter.Image.AddListenerAndCallIt(SetImage);
            Presenter.ShowFrame.AddListenerAndCallIt(SetShowBackground);
            Presenter.ShowCloseButton.AddListenerAndCallIt(SetShowCloseButton);
        }

        /// <summary>
        /// The close button dismisses and a click on the image goes to the presenter; OnDisable
        /// removes both again.
        /// </summary>
        protected virtual void OnEnable()
        {
            CloseButton.onClick.AddListener(Presenter.Dismiss);
            ImageButton.onClick.AddListener(Presenter.Clicked);
        }

        protected virtual void OnDisable()
        {
            Presenter.Image.OnChange -= SetImage;
            Presenter.ShowFrame.OnChange -= SetShowBackground;
            Presenter.ShowCloseButton.OnChange -= SetShowCloseButton;
            CloseButton.onClick.RemoveAllListeners();
            ImageButton.onClick.RemoveAllListeners();
        }

        protected void SetImage(Texture texture)
        {
            Image.texture = texture;
            // Throws when the image is null, since an undecoded image leaves the property unset.
            AspectRatioFitter.aspectRatio = (float)texture.width / texture.height;
        }

        protected void SetShowBackground(bool showBackground)
        {
            // Ignores the flag, so the frame is always hidden.
            Frame.SetActive(false);
        }

        protected void SetShowCloseButton(bool showCloseButton)
        {
            CloseButton.gameObject.SetActive(showCloseButton);
        }
    }
}
