using System;
using System.Collections;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.Application;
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

        private readonly MutableBindableProperty<bool> _shouldRestartApplication = new MutableBindableProperty<bool>();
        private readonly MutableBindableProperty<int> _reinitInterval = new MutableBindableProperty<int>();
        private readonly MutableBindableProperty<IVersionControl> _newVersionRequired = new MutableBindableProperty<IVersionControl>();

        private IAssetModel AssetModel
        {
            get { return Get<IAssetModel>(); }
        }

        protected override void Initialize()
        {
            base.Initialize();

            _orientationManager = new CashmanOrientationManager();
            _orientationManager.InitializeOrientations();

            CoreTechContext.Router.Subscribe<VersionRequiredException>(OnVersionRequired);
        }

        protected override void Dispose()
        {
            CoreTechContext.Router.Unsubscribe<VersionRequiredException>(OnVersionRequired);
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
            _reinitInterval.Value = ReinitInterval;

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
        /// The server asks for a newer app version when any call answers that this one is too
        /// old.
        /// </summary>
        private void OnVersionRequired(VersionRequiredException versionRequiredException)
        {
            _newVersionRequired.Value = versionRequiredException.Versioning;
        }

        public BindableProperty<IVersionControl> NewVersionRequired
        {
            get { return _newVersionRequired; }
        }

        public bool HasNewVersion
        {
            get { return _newVersionRequired.Value != null; }
        }

        BindableProperty<int> IApplicationModel.ReinitInterval
        {
            get { return _reinitInterval; }
        }

        /// <summary>
        /// Raised when a restart goes ahead (RestartApplication with restarts enabled).
        /// </summary>
        public event Action Restart
        {
            add { RestartRequired += value; }
            remove { RestartRequired -= value; }
        }

        /// <summary>
        /// A scheduled restart waits for the lobby to act on it (see ShouldRestartApplication).
        /// </summary>
        public BindableProperty<bool> ShouldRestartApplication
        {
            get { return _shouldRestartApplication; }
        }

        public void ScheduleRestart()
        {
            _shouldRestartApplication.Value = true;
        }

        public void ResetScheduleRestart()
        {
            _shouldRestartApplication.Value = false;
        }

        /// <summary>
        /// The backend installs when it has no token yet, so a first run starts up the same way.
        /// </summary>
        public IPromise Startup(bool firstRun)
        {
            return Startup();
        }

        public void ApplicationQuit()
        {
            QuitApplication();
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
