using System;
using System.Collections;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Orientation;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Models.Application
{
    /// <summary>
    /// The Cashman application model: the backend start-up of the base model, plus the lobby's
    /// orientation locks and the asset bundle CDN taken from the init reply.
    /// </summary>
    public class CashmanApplicationModel : SelneTia.Framework.Mvp.Models.Application.Impl.ApplicationModel, ICashmanApplicationModel
    {
        private CashmanOrientationManager _orientationManager;

        private IAssetModel AssetModel
        {
            get { return Get<IAssetModel>(); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            _orientationManager = new CashmanOrientationManager();
            _orientationManager.InitializeOrientations();
        }

        protected override void Dispose()
        {
            _orientationManager.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Bundles are fetched from the init reply's root, in the folder it names, else in
        /// "v" plus the app version: root "cdn" and version 1.2 give "cdn/v1.2/".
        /// </summary>
        protected override void OnInitData(IInitData data)
        {
            base.OnInitData(data);

            var root = data.AssetsConfiguration.AssetBundleRoot;

            if (string.IsNullOrEmpty(root))
            {
                Log.Error(this, "CDN Server URL empty.");
            }

            var folder = data.AssetsConfiguration.OverrideAssetBundle;

            if (string.IsNullOrEmpty(folder))
            {
                folder = "v" + UnityEngine.Application.version;
            }

            AssetModel.ConfigureAssetBundleFromCDN(root + "/" + folder + "/");
        }

        /// <summary>
        /// Drops a restart that was waiting for restarts to be enabled again.
        /// </summary>
        public void CancelScheduledRestart()
        {
            IsAwaitingRestart = false;
        }

        public IEnumerator ChangeOrientation(ScreenOrientation value, Action callbackOnFinish)
        {
            return _orientationManager.ChangeOrientation(value, callbackOnFinish);
        }

        public bool IsApplicationInPortrait
        {
            get { return _orientationManager.IsCurrentlyPortrait; }
        }

        public IPromise UnlockAllOrientations()
        {
            return _orientationManager.UnlockAllOrientations();
        }

        public IPromise RestoreLockedOrientations()
        {
            return _orientationManager.RestoreLockedOrientation();
        }
    }
}
