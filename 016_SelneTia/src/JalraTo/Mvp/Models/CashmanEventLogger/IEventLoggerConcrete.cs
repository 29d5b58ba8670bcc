/*
 * Event names and the logger contract that records them. Four enums name app lifecycle events,
 * loading-flow events, loading interactions and failures, and every logger method takes
 * System.Enum, so values from any of them can be passed. The logger records standalone events and
 * exceptions, starts an interaction tied to a MethodInfoLog, traces methods, records interaction
 * events by enum or by string, and stops the current interaction. Payloads are optional
 * string-keyed dictionaries that default to null. IEventLoggerConcrete adds a switch that turns
 * logging on or off.
 */
using System.Collections.Generic;
using SelneTia.Framework.Mvp;

namespace SelneTia.JalraTo.Mvp.Models.CashmanEventLogger
{
    /// <summary>
    /// App lifecycle events: moving to the foreground and moving to the background.
    /// </summary>
    public enum CommonEvent
    {
        AppForegrounded,
        AppBackgrounded
    }

    /// <summary>
    /// Events along the loading flow. The values have no explicit numbers, so inserting or
    /// reordering entries changes the integer behind every later value.
    /// </summary>
    public enum LoadingEvent
    {
        AccountBlocked,
        ApplicationModelInitSuccess,
        ApplicationModelInitFail,
        LoadBundleFail,
        LoadBundlesFail,
        LoadAsset,
        DownloadAssetFromStreamingFolderException,
        DownloadAssetException,
        DownloadProviderAssetsStart,
        DownloadProviderAssetsComplete,
        DownloadProviderAssetsProgress,
        DownloadProviderAssetsFail,
        DownloadLobbyAssetsStart,
        DownloadLobbyAssetsComplete,
        DownloadLobbyAssetsProgress,
        DownloadLobbyAssetsFail,
        DownloadGameAssetsStart,
        DownloadGameAssetsComplete,
        DownloadGameAssetsProgress,
        DownloadGameAssetsFail,
        PersistentStoreInfo,
        AttemptToDeleteAsset,
        AttemptToDeleteAssetFail,
        AttemptToDownloadAssetStart,
        AttemptToDownloadAssetStartComplete,
        AttemptToDownloadAssetFail,
        AttemptToDownloadAssetProgress,
        AttemptToDownloadAssetCheckDiskSpace,
        AttemptToDownloadAssetOutOfSpace,
        AttemptToUnzipAsset,
        UnzipAssetFail,
        LoadAssetFail,
        JackpotModelInitStart,
        JackpotModelGameUpdateCallSuccess,
        JackpotModelGameUpdateCallFail,
        JackpotModelInitSuccess,
        JackpotModelInitFail,
        SignIntoFacebookSuccess,
        SignIntoFacebookFail,
        StartFacebookSuccess,
        StartFacebookFail,
        InstallStarted,
        InstallSucess,
        InstallFail,
        LoginAsGuest,
        SignInWithFacebook ,
        FacebookAutomaticSignInStarted,
        FacebookApiLoginStarted,
        FacebookApiLoginSuccess,
        FacebookApiLoginFail,
        FacebookRefreshData,
        FacebookModelReInitStarted,
        FacebookModelReInitFail,
        FacebookModelStartupStarted,
        FacebookModelStartupSuccess,
        FacebookModelStartupFail,
        FacebookRefreshBonusStatusStarted,
        FacebookRefreshBonusStatusSuccess,
        FacebookRefreshBonusStatusFail,
        LoadSceneFail,
        RecievedAbInitData,
        Error,
        BasePromiseException,
        AbTestRetry,
        MirrorUrl,
        AssetIsDownloaded,
        AssetIsUnzipped,
        AssetIsLatest,
        Restart,
        CheckForSpaceAssetBundleScheduler,
        CheckForSpaceInit,
    }

    /// <summary>
    /// Named steps of the loading sequence, suited to the interactionName parameter of
    /// StartInteraction.
    /// </summary>
    public enum LoadingInteraction
    {
        StartApplication,
        StartFacebook,
        SignInToFacebook,
        DownloadLobbyAssets,
        DownloadProviderAssets,
        DownloadGameAssets,
        LoadJackpots,
        OnLoadingComplete,
        LoadMainScene,
        LoadLobby3D,
        SocialLogin,
        LobbyLoadComplete,
    }

    /// <summary>
    /// Holds a single failure event value.
    /// </summary>
    public enum FailedEvents
    {
        FayeFailed,
    }

    public interface IEventLogger : IModel
    {
        /// <summary>
        /// The event type is any enum value, so callers can mix values from the enums above;
        /// eventPayload defaults to null.
        /// </summary>
        void RecordEvent(System.Enum eventType, IDictionary<string, object> eventPayload = null);

        /// <summary>
        /// Takes an interaction name as an enum together with a MethodInfoLog for the calling
        /// method, plus an optional payload.
        /// </summary>
        void StartInteraction(System.Enum interactionName, MethodInfoLog method, IDictionary<string, object> eventPayload = null);

        /// <summary>
        /// startTrace defaults to true, and the payload is optional.
        /// </summary>
        void TraceMethod(MethodInfoLog method, bool startTrace = true, IDictionary<string, object> eventPayload = null);

        void StopCurrentInteraction(IDictionary<string, object> eventPayload = null);

        /// <summary>
        /// Two overloads accept either an enum or a plain string name, so events outside the enums
        /// can be recorded as well.
        /// </summary>
        void RecordInteractionEvent(System.Enum eventType, IDictionary<string,object> eventPayload = null);

        void RecordInteractionEvent(string name, IDictionary<string, object> eventPayload = null);

        /// <summary>
        /// Takes an exception with an enum name; unlike the other methods, it has no payload
        /// parameter.
        /// </summary>
        void RecordExceptionEvent(System.Enum name, System.Exception exception);

        /// <summary>
        /// The two Disable methods take the same parameters as RecordEvent and StartInteraction.
        /// </summary>
        void DisableLoggerEvent(System.Enum eventType,IDictionary<string, object> eventPayload = null);

        void DisableLoggerWithInteraction(System.Enum interactionType, MethodInfoLog methodInfo, IDictionary<string, object> eventPayload = null);
    }
    
    /// <summary>
    /// Only code that holds this concrete interface can switch logging on or off; the shared
    /// IEventLogger has no such method.
    /// </summary>
    public interface IEventLoggerConcrete : IEventLogger
    {
        void SetLoggingEnabled(bool enabled);
    }
}
