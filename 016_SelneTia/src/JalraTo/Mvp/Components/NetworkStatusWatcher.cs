/*
 * Shows an input-blocking network-loss alert while the sibling reachability component reports no
 * connection, and removes it when the connection returns. While enabled it listens to that
 * component's ReachabilityChanged event. Each change is logged and passed to the error model and
 * the application flow model, and then the alert group is built or destroyed. The group is a new
 * parent object that holds an input blocker and the alert prefab, placed under the message layer.
 */
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Integration.Reachability;
using SelneTia.Framework.Mvp;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Components
{
    [RequireComponent(typeof(NetworkReachabilityComponent))]
    public class NetworkStatusWatcher : SelneTia.JalraTo.Mvp.Presenters.PresenterBehaviour
    {
        [SerializeField]
        private RectTransform _messageLayer;

        [SerializeField]
        private GameObject _networkLossAlert;

        [SerializeField]
        private GameObject _inputBlocker;

        private NetworkReachabilityComponent _networkMonitor;
        private GameObject _viewInstance;

        /// <summary>
        /// True only when Unity reports a local area network connection, which covers WiFi and
        /// cable; a mobile data connection gives false.
        /// </summary>
        public static bool IsNetworkReachabilityWifi
        {
            get
            {
                return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        private void Awake()
        {
            _networkMonitor = GetComponent<NetworkReachabilityComponent>();
        }

        private void OnEnable()
        {
            _networkMonitor.ReachabilityChanged += OnNetworkReachabilityChanged;
        }

        private void OnDisable()
        {
            _networkMonitor.ReachabilityChanged -= OnNetworkReachabilityChanged;
        }

        private void OnNetworkReachabilityChanged(bool isNetworkAvailable)
        {
            Log.Debug(this, string.Format("Network Available? {0}", isNetworkAvailable));

            // The error model follows the reachability itself; it is only told of the notice.
            if (isNetworkAvailable)
            {
                ErrorModel.NotifyNetworkLossDismissed();
                ApplicationFlowModel.DisableNetworkLoss();

                // Destroying the parent removes the blocker and alert with it.
                Destroy(_viewInstance);
            }
            else
            {
                ErrorModel.NotifyNetworkLossDisplayed();
                ApplicationFlowModel.EnableNetworkLoss();

                // Each loss event builds a new group and overwrites _viewInstance, so two losses
                // without a restore between them leave the first group on screen.
                AddNetworkLossAlert();
            }
        }

        private void AddNetworkLossAlert()
        {
            _viewInstance = new GameObject("View_NetworkLossGroup");

            GameObject blocker = Instantiate(_inputBlocker);
            blocker.transform.SetParent(_viewInstance.transform, false);

            // The alert is added after the blocker, so as the later sibling it draws above the
            // blocker in UI order.
            GameObject warningAlert = Instantiate(_networkLossAlert);
            warningAlert.transform.SetParent(_viewInstance.transform, false);

            // The group is parented last, with false, so its children keep their local layout
            // under the message layer.
            _viewInstance.transform.SetParent(_messageLayer.transform, false);
        }
    }
}
