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

        private bool _unbound;

        /// <summary>
        /// Bindings are added in Awake; OnDisable removes them and OnEnable adds them again.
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
            if (_unbound)
            {
                _unbound = false;
                Presenter.Image.AddListenerAndCallIt(SetImage);
                Presenter.ShowFrame.AddListenerAndCallIt(SetShowBackground);
                Presenter.ShowCloseButton.AddListenerAndCallIt(SetShowCloseButton);
            }
            CloseButton.onClick.AddListener(Presenter.Dismiss);
            ImageButton.onClick.AddListener(Presenter.Clicked);
        }

        protected virtual void OnDisable()
        {
            Presenter.Image.OnChange -= SetImage;
            Presenter.ShowFrame.OnChange -= SetShowBackground;
            Presenter.ShowCloseButton.OnChange -= SetShowCloseButton;
            _unbound = true;
            CloseButton.onClick.RemoveAllListeners();
            ImageButton.onClick.RemoveAllListeners();
        }

        protected void SetImage(Texture texture)
        {
            Image.texture = texture;
            // An undecoded image leaves the property unset, so the ratio is only set for a texture.
            if (texture != null)
                AspectRatioFitter.aspectRatio = (float)texture.width / texture.height;
        }

        protected void SetShowBackground(bool showBackground)
        {
            // The frame follows the flag.
            Frame.SetActive(showBackground);
        }

        protected void SetShowCloseButton(bool showCloseButton)
        {
            CloseButton.gameObject.SetActive(showCloseButton);
        }
    }
}
