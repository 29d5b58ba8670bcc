/*
 * Turns runtime failures into an on-screen alert and reports asset download failures to New Relic.
 * On Awake it initializes the New Relic component and sends any download errors already queued.
 * While enabled it listens to Unity's log stream, the error model and the download error reporter.
 * An error or exception log that does not match one of the listed asset bundle messages raises a
 * generic error whose callback restarts the application. When the error model announces an error,
 * the model is disabled and an alert prefab is placed under the message layer; clearing the
 * model's errors destroys that alert.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.Integration.NewRelic;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Models.ApplicationConfiguration;
using SelneTia.Framework.Mvp.Models.Assets.Bundle.Downloader;
using SelneTia.Framework.Mvp.Models.Messages;
using static SelneTia.Framework.Mvp.Models.Errors.Error;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Components
{
    public class ErrorWatcher : SelneTia.JalraTo.Mvp.Presenters.PresenterBehaviour
    {
        private NewRelicComponent _newRelicComponent;

        [SerializeField] private RectTransform _messageLayer;

        [SerializeField] private GameObject _errorAlert;
        private GameObject _alert;

        /// <summary>
        /// Substrings of Unity log messages treated as internal asset bundle or cache failures; a
        /// logged error containing any of them does not raise the restart error.
        /// </summary>
        private List<string> _unityErrorMessage = new List<string>
        {
            "Unable to open archive file for writing",
            "You are trying to load data from a www stream which had the following error when downloading.",
            "Failed to decompress data for the AssetBundle",
            "Unable to move cache folder",
            "Couldn't move cache data"
        };

        private void Awake()
        {
            ActivateNewRelic();
        }

        private void OnEnable()
        {
            Application.logMessageReceived += OnLogMessageReceived;

            ErrorModel.Subscribers += OnErrorAdded;
            ErrorModel.Cleared += OnErrorsCleared;

            // The reporter is drained once here as well as on each ErrorReported event, so records
            // queued while this component was disabled are still sent.
            DownloadErrorsReporter.Instance.ErrorReported += ReportDownloadErrors;
            ReportDownloadErrors();
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= OnLogMessageReceived;

            ErrorModel.Subscribers -= OnErrorAdded;
            ErrorModel.Cleared -= OnErrorsCleared;

            DownloadErrorsReporter.Instance.ErrorReported -= ReportDownloadErrors;
        }

        private void OnErrorAdded()
        {
            ErrorModel.Disable();
            AddAlert();
        }

        private void AddAlert()
        {
            // Each call makes a new alert and overwrites _alert, so if two errors arrive before a
            // clear, RemoveAlert destroys only the most recent one.
            _alert = Instantiate(_errorAlert);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // message layer instead of preserving its world placement.
            _alert.transform.SetParent(_messageLayer.transform, false);

            ApplicationModel.EnableInput();
        }

        private void RemoveAlert()
        {
            if (_alert != null)
            {
                Destroy(_alert);
                _alert = null;
            }
        }

        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                if (!IsUnityInternalAssetBundleError(condition))
                {
                    ThrowError(GenericError.WithCallBack(ApplicationModel.RestartApplication));
                }
            }
        }

        /// <summary>
        /// Returns true when the message contains any listed substring; string.Contains is
        /// case-sensitive, so a message differing only in letter case is not matched.
        /// </summary>
        private bool IsUnityInternalAssetBundleError(string logMessage)
        {
            bool isMatchFound = false;
            foreach (string errorMessage in _unityErrorMessage)
            {
                if (logMessage.Contains(errorMessage))
                {
                    isMatchFound = true;
                }
            }

            return isMatchFound;
        }

        private void ActivateNewRelic()
        {
            ApplicationConfigurationModel applicationConfigurationModel = Locator.Get<ApplicationConfigurationModel>();

            _newRelicComponent = Locator.GetCoreTechComponent<NewRelicComponent>();
            // The token comes from the application configuration model and must be available
            // through Locator before Awake runs.
            _newRelicComponent.Initialize(applicationConfigurationModel.NewRelicToken, Application.version, Application.productName);
            _newRelicComponent.Agent.logLevel = NewRelicAgent.AgentLogLevel.VERBOSE;

            // Sends download errors that were recorded before this component awoke.
            ReportDownloadErrors();
        }

        private void ReportDownloadErrors()
        {
            // Pulls records one at a time until GetNextError returns null, so an empty reporter
            // sends nothing.
            for (DownloadErrorRecord error = DownloadErrorsReporter.Instance.GetNextError(); error != null; error = DownloadErrorsReporter.Instance.GetNextError())
            {
                _newRelicComponent.NoticeNetworkFailure(error.Url, error.HttpMethod, error.Timer, 404, error.ErrorMessage); // 404 HTTP status code of not found
            }
        }

        private void OnErrorsCleared()
        {
            RemoveAlert();
        }
    }
}
