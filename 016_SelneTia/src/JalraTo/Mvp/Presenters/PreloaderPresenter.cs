/*
 * Base for preloader presenters. It switches the application's loading flow on in Awake and off in
 * OnDestroy. It holds three observable values: progress, load type and the game being loaded.
 * Loading code writes them through the Report methods, and views read them through the read-only
 * BindableProperty getters. Subclasses supply InitializePreloader.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Views;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public abstract class PreloaderPresenter : PresenterBehaviour
    {
        #region Variables

        /// <summary>
        /// Writable backing stores; only their read-only BindableProperty views are exposed
        /// publicly.
        /// </summary>
        protected readonly MutableBindableProperty<float> _loadingProgress = new MutableBindableProperty<float>();

        protected readonly MutableBindableProperty<LoadType> _loadingType = new MutableBindableProperty<LoadType>();

        protected readonly MutableBindableProperty<string> _loadingGame = new MutableBindableProperty<string>();

        #endregion

        #region UnityMethods

        protected virtual void Awake()
        {
            ApplicationFlowModel.EnableLoadingFlow();
        }

        public virtual void OnDestroy()
        {
            InvalidateLambdas();
            ApplicationFlowModel.DisableLoadingFlow();
        }

        #endregion

        #region Presenter Implementation

        public abstract void InitializePreloader();

        public virtual IEnumerator ChangeOrientation(ScreenOrientation value, Action callback)
        {
            // Yields the model's orientation change, so a caller running this as a coroutine waits
            // for it; the callback is passed straight through.
            yield return ApplicationModel.ChangeOrientation(value, callback);
        }
        #endregion

        #region LoadingProgress methods

        public void ReportDownloadProgress(float value)
        {
            _loadingProgress.Value = value;
        }

        public BindableProperty<float> LoadingProgress => _loadingProgress;

        public void ReportLoadingType(LoadType value)
        {
            _loadingType.Value = value;
        }

        public BindableProperty<LoadType> LoadingType => _loadingType;

        public void ReportLoadingOfGame(string value)
        {
            _loadingGame.Value = value;
        }

        public BindableProperty<string> LoadingGame => _loadingGame;

        #endregion
    }
}
