/*
 * Base presenter for image CRMs. Initialize decodes the first asset into a texture and reads the
 * frame and close-button flags from the delivery method into bindable properties that views listen
 * to. Dismiss and Clicked both report to the CRM model and then step back in the state machine.
 * Subclasses override Clicked to change what a tap does.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Presenters.Crm
{
    public class GenericCrmPresenter : PresenterBehaviour
    {
        #region Private Properties

        private readonly MutableBindableProperty<Texture> _image = new MutableBindableProperty<Texture>();
        private readonly MutableBindableProperty<bool> _showFrame = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<bool> _showCloseButton = new MutableBindableProperty<bool>();

        /// <summary>
        /// Resolved through the locator on every access, not cached.
        /// </summary>
        protected Models.CrmModel CrmModel
        {
            get
            {
                return Locator.Get<Models.CrmModel>();
            }
        }

        #endregion

        #region Public Properties

        public BindableProperty<Texture> Image
        {
            get { return _image; }
        }

        public BindableProperty<bool> ShowFrame
        {
            get { return _showFrame; }
        }

        public BindableProperty<bool> ShowCloseButton
        {
            get { return _showCloseButton; }
        }

        #endregion

        #region Public Methods

        public virtual void Dismiss()
        {
            // The CRM is closed here only when the model has no valid end location; in either case
            // the state machine steps back.
            if (!CrmModel.HasValidEndLocation)
            {
                CrmModel.CloseCrm();
            }
            Back<StateMachineEvents.Triggers>();
        }

        public virtual void Clicked()
        {
            // Virtual dispatch means a subclass override of Clicked(data), such as the coins
            // presenter's, also handles this parameterless call.
            Clicked(null);
        }

        public virtual void Clicked(IDictionary<string, string> data)
        {
            CrmModel.ClickCrm(data);
            Back<StateMachineEvents.Triggers>();
        }

        public virtual void Initialize(SelneTia.CyleBex.Domain.Crm.ICrmItem crm)
        {
            byte[] imageBytes;
            // Only the asset at index 0 is used; when it is absent, the image property keeps its
            // previous value.
            if (crm.Assets.TryGetBytes(0, out imageBytes))
            {
                // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded
                // image.
                var texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                if (! texture.LoadImage(imageBytes))
                {
                    SelneTia.CyleBex.Core.Logging.Log.Warn(this, "failed to load texture");
                }
                else
                {
                    _image.Value = texture;
                }
            }
            SelneTia.CyleBex.Core.Logging.Log.Debug(this, "GenericCrmPresenter > Initialize");

            if (crm.DeliveryMethod is ICrmImagePopupDeliveryMethod)
            {
                var item = crm.DeliveryMethod as ICrmImagePopupDeliveryMethod;
                // A missing nullable flag counts as false; delivery methods of any other type
                // leave both flags unchanged.
                _showCloseButton.Value = item.ShowCloseButton.HasValue && item.ShowCloseButton.Value;
                _showFrame.Value = item.ShowFrame.HasValue && item.ShowFrame.Value;
            }
            else if (crm.DeliveryMethod is ICrmImagePromotionCodeDeliveryMethod)
            {
                var item = crm.DeliveryMethod as ICrmImagePromotionCodeDeliveryMethod;
                _showCloseButton.Value = item.ShowCloseButton.HasValue && item.ShowCloseButton.Value;
                _showFrame.Value = item.ShowFrame.HasValue && item.ShowFrame.Value;
            }
        }

        #endregion
    }
}
