/*
 * Wraps an Intercom in-app messaging client. It covers setup with Initialize and Deinitialize,
 * user identity through RegisterUser, InitSecureMode and Reset, and user attributes and logged
 * events. It also opens the conversation list or the message composer.
 */
namespace SelneTia.CyleBex.Integration.IntercomIO
{
    using System.Collections.Generic;
    using SelneTia.CyleBex.DataContracts;

    public interface IIntercomService
    {
        bool IsEnabled { get; }
        bool DebugLogs { get; set; }
        bool LauncherVisible { get; set; }
        IntercomNotificationPosition Position { get; set; }
        void Initialize(string apiKey, string appId);
        void Deinitialize();
        void InitSecureMode(string secureHash, string secureData);
        void Reset();
        void UpdateUserAttributes(Dictionary<string, string> userData, Dictionary<string, string> customAttributes = null);
        /// <summary>
        /// Every parameter is optional, so a call may pass no id, email or attributes.
        /// </summary>
        void RegisterUser(string userId = null, string email = null, IDictionary<string, string> userAttributes = null);
        void ShowConversationsList();
        void ShowMessageComposer();
        void LogEvent(string eventName, Dictionary<string, string> eventData = null);
    }
}
