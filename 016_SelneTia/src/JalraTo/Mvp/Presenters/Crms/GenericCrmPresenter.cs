using System.Collections.Generic;
using SelneTia.CyleBex.Domains.Crm;
using SelneTia.JalraTo.Core.Extensions.CSharp;
using SelneTia.JalraTo.Mvp.Models.Crms;
using SelneTia.Framework.Mvp.Models.Crms.Data;
using SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters.Crms
{
    // Not an IStateHandler to allow creation of concrete presenters with specialized behaviours
    public class GenericCrmPresenter : PresenterBehaviour
    {
        private readonly MutableBindableProperty<Texture> _image = new MutableBindableProperty<Texture>();
        public BindableProperty<Texture> Image { get { return _image; } }

        private readonly MutableBindableProperty<bool> _showFrame = new MutableBindableProperty<bool>();
        public BindableProperty<bool> ShowFrame { get { return _showFrame; } }

        private readonly MutableBindableProperty<bool> _showCloseButton = new MutableBindableProperty<bool>();
        public BindableProperty<bool> ShowCloseButton { get { return _showCloseButton; } }

        private readonly MutableBindableProperty<bool> _isHidden = new MutableBindableProperty<bool>();
        public BindableProperty<bool> IsHidden { get { return _isHidden; } }

        protected Crm _crm;
        public Crm Crm { get { return _crm; } }

        protected ICashmanCrmModel CrmModel { get { return Locator.Get<ICashmanCrmModel>(); } }

        /// <summary>
        /// Banners report an Open action; all other CRMs report a Click.
        /// </summary>
        protected CrmAction ClickCrmAction { get { return Crm is CrmBanner ? CrmAction.Open : CrmAction.Click; } }

        /// <summary>
        /// Subscribes on Awake and unsubscribes on OnDestroy; overrides must call the base to keep
        /// the pair balanced.
        /// </summary>
        protected virtual void Awake()
        {
            CrmModel.HideCrmEvent += OnHideCrm;
        }

        protected virtual void OnDestroy()
        {
            CrmModel.HideCrmEvent -= OnHideCrm;
        }

        private void OnHideCrm()
        {
            _isHidden.Value = true;
        }

        public void Dismiss()
        {
            CrmModel.CloseCrm(Crm);
        }

        public virtual void Clicked(IDictionary<string, string> data)
        {
            CrmModel.ClickCrm(Crm, data, ClickCrmAction);
        }

        public void OnRewardAnimationComplete(CrmRewardAnimationType rewardType)
        {
            CrmModel.RegisterCrmRewardAnimationComplete(rewardType);
        }

        /// <summary>
        /// Returns false when the CRM is null, a non-banner lacks an image display action, or the
        /// image display action has no image. The CRM is stored before these checks, so it is kept
        /// even after a failure.
        /// </summary>
        public virtual bool Initialize(Crm crm)
        {
            if (crm == null)
            {
                Log.Warn(this, "crm is null");
                return false;
            }
            _crm = crm;
            var displayAction = Crm.DisplayAction as ILiveOpsImageDisplayAction;
            // CrmBanner supports zero as a display action
            var isBanner = Crm is CrmBanner;
            if (!isBanner && displayAction == null)
            {
                Log.Warn(this, "crm display action isn't of type ILiveOpsImageDisplayAction");
                return false;
            }

            // A banner with no image display action reaches this line with a null displayAction
            // and is initialized without an image.
            if (displayAction != null && displayAction.Image == null)
            {
                Log.Warn(this, "No image loaded on crm recieved with display action type ILiveOpsImageDisplayAction");
                return false;
            }

            _image.Value = displayAction != null ? displayAction.Image : null;
            // Banners always show the close button and frame regardless of the display action
            // flags.
            _showCloseButton.Value = isBanner || displayAction.IsShowingCloseButton;
            _showFrame.Value = isBanner || displayAction.IsShowingFrame;

            Log.Debug(this, "GenericCrmPresenter > Initialize");
            return true;
        }
    }
}
