/*
 * Holds application flow state: lobby readiness, feature flows, the loading, lobby and game
 * screens, network loss, watchers, and several reporting markers, each with one or two methods to
 * change it. Most come as bindable properties, but a few reporting markers are plain bools.
 */
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models
{
    public interface IApplicationFlowModel : IModel
    {
        /// <summary>
        /// Changed through LobbyReadyForUserInput.
        /// </summary>
        BindableProperty<bool> IsLobbyReadyForUser { get; }

        void LobbyReadyForUserInput(bool isReady);




        BindableProperty<bool> IsFacebookFlowEnabled { get; }
        void SetFacebookFlowState(bool facebookState);



        BindableProperty<bool> IsNotificationDisplayEnabled { get; }
        void EnableNotificationDisplay();
        void DisableNotificationDisplay();



        BindableProperty<bool> IsShopFlowEnabled { get; }
        void EnableShopFlow();
        void DisableShopFlow();



        /// <summary>
        /// The loading, lobby and game screens each have their own flag with enable and disable
        /// methods, and the interface does not link them to one another.
        /// </summary>
        BindableProperty<bool> IsLoadingScreen { get; }
        void EnableLoadingFlow();
        void DisableLoadingFlow();



        BindableProperty<bool> IsLobbyScreen { get; }
        void EnableLobbyFlow();
        void DisableLobbyFlow();



        BindableProperty<bool> IsGameScreen { get; }
        void EnableGameFlow();
        void DisableGameFlow();



        BindableProperty<bool> IsNetworkLoss { get; }
        void EnableNetworkLoss();
        void DisableNetworkLoss();



        BindableProperty<bool> IsWatchersEnabled { get; }
        void SetIsWatchersEnabled(bool status);



        /// <summary>
        /// A plain bool, unlike the bindable flags around it.
        /// </summary>
        bool IsLobbyFirstLaunchReported { get; }
        void SetLobbyFirstLaunchReported(bool status);



        BindableProperty<bool> IsAllTilesDownloadedReported { get; }
        void SetAllTilesDownloadedReported(bool status);



        bool IsLobbyReadyReported { get; }
        void SetLobbyReadyReported(bool status);



        /// <summary>
        /// The only member with a public setter; no method wraps it.
        /// </summary>
        bool PaymentResumptionAttempted { get; set; }

        /// <summary>
        /// Transtion is spelled as it stands; the Starting and Finished calls mark the two ends of
        /// the transition.
        /// </summary>
        bool IsLobbyAnalyticsTranstionPerformed { get; }
        void StartingLobbyAnalyticsTranstion();
        void FinishedLobbyAnalyticsTranstion();
    }
}
