/*
 * Binds one asset bundle to one promise and forwards the bundle outcome's result, failure and
 * progress to that promise. Then, Fail and Progress act as listeners on the bundle's Outcome, and
 * RemoveListeners detaches all three. Reset detaches from the current bundle before rebinding, so
 * one handler can be reused.
 */
using SelneTia.CyleBex.Core.Promises;
using System;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Bundle
{
    internal class AssetBundlePromiseHandler
    {
        private IAssetBundle _assetBundle;
        private IPromise<IAssetBundle> _promise;

        public AssetBundlePromiseHandler(IAssetBundle assetBundle, IPromise<IAssetBundle> promise)
        {
            _assetBundle = assetBundle;
            _promise = promise;
        }

        /// <summary>
        /// Keyed by the bundle's full Name, not by the name without its variant.
        /// </summary>
        public string Key
        {
            get
            {
                return _assetBundle.Name;
            }
        }

        public void Then(IAssetBundle assetBundle)
        {
            // With a null promise the event is dropped.
            if (_promise != null)
            {
                _promise.Dispatch(assetBundle);
            }
        }

        public void Fail(Exception ex)
        {
            if (_promise != null)
            {
                _promise.ReportFail(ex);
            }
        }

        public void Progress(float progress)
        {
            if (_promise != null)
            {
                _promise.ReportProgress(progress);
            }
        }

        public void RemoveListeners()
        {
            _assetBundle.Outcome.RemoveListener(Then);
            _assetBundle.Outcome.RemoveFailListener(Fail);
            _assetBundle.Outcome.RemoveProgressListener(Progress);
        }

        public void Reset(IAssetBundle assetBundle, IPromise<IAssetBundle> assetBundlePromise)
        {
            if (_assetBundle != null)
            {
                RemoveListeners();
            }

            _assetBundle = assetBundle;
            _promise = assetBundlePromise;
        }
    }
}
