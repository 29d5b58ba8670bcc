/*
 * A collectables popup shown as a page inside a scroller, which drives it through the
 * IBasicScrollerSubView calls. Its only button, the back button, is enabled only while the view is
 * visible and has settled on screen. Leaving the screen disables it, and settling re-enables it.
 * The RectTransform, LayoutElement and CanvasGroup that the component attributes require are
 * looked up once on first access and cached.
 */
using SelneTia.JalraTo.Mvp.Presenters.Collectables;
using SelneTia.JalraTo.Views;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views.Collectables
{
    [RequireComponent(typeof(InfoPresenter))]
    [RequireComponent(typeof(CanvasGroup), typeof(RectTransform), typeof(LayoutElement))]
    public class InfoView : AbstractCollectablesPopupView<InfoPresenter>, IBasicScrollerSubView
    {
        private RectTransform _rectTransform;
        private LayoutElement _layoutElement;
        private CanvasGroup _canvasGroup;
        private bool _areButtonsViewStateControlled;
        private bool _isStationaryOnScreen = true;
        private bool _isVisible = true;

        protected override bool AreButtonsViewStateControlled
        {
            get { return false; }
        }

        /// <summary>
        /// Looked up with GetComponent on first access only; later calls return the cached
        /// reference.
        /// </summary>
        public RectTransform RectTransform {
            get {
                if (_rectTransform != null) return _rectTransform;
                return _rectTransform = GetComponent<RectTransform>();
            }
        }

        public LayoutElement LayoutElement {
            get {
                if (_layoutElement != null) return _layoutElement;
                return _layoutElement = GetComponent<LayoutElement>();
            }
        }

        public CanvasGroup CanvasGroup {
            get {
                if (_canvasGroup != null) return _canvasGroup;
                return _canvasGroup = GetComponent<CanvasGroup>();
            }
        }

        protected override void UpdateButtonsState()
        {
            // Both flags start true, so the button is enabled until the scroller reports
            // otherwise.
            BackButton.interactable = _isVisible && _isStationaryOnScreen;
        }

        #region IBasicScrollerSubView
        
        public void SetVisible(bool isVisible)
        {
            _isVisible = isVisible;
            // Only the alpha changes; button state is not refreshed here and is recomputed on the
            // next on-screen or exiting report.
            CanvasGroup.alpha = isVisible ? 1 : 0;
        }
        /// <summary>
        /// isInitialView makes no difference here; every arrival marks the view stationary.
        /// </summary>
        public void ReportViewOnScreen(bool isInitialView)
        {
            _isStationaryOnScreen = true;
            UpdateButtonsState();
        }
        public void ReportViewBeganExitingScreen()
        {
            _isStationaryOnScreen = false;
            UpdateButtonsState();
        }
        
        #endregion
    }
}
