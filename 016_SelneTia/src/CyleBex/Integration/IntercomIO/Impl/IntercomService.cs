/*
 * Satisfies IIntercomService without doing any work: the properties only hold what callers set,
 * and every method body is empty, so each call returns at once with no effect.
 */
#pragma warning disable 0649

using System.Collections.Generic;
using SelneTia.CyleBex.DataContracts;
using SelneTia.CyleBex.Integration.Notifications;
using SelneTia.CyleBex.Integration.Routing;

namespace SelneTia.CyleBex.Integration.IntercomIO.Impl
{
    public class IntercomService : IIntercomService
    {
        public bool IsEnabled { get; set; }

        public bool DebugLogs { get; set; }

        public bool LauncherVisible { get; set; }

        public IntercomNotificationPosition Position { get; set; }

        /// <summary>
        /// The notifications service and data router passed in are not stored, so building the
        /// service has no side effects.
        /// </summary>
        public IntercomService(INotificationsService notificationsComponent, IDataRouterService router) { }
		public void Initialize(string apiKey, string appId) { }
        public void Deinitialize() { }
        public void InitSecureMode(string secureHash, string secureData) { }
        public void Reset() { }
        public void UpdateUserAttributes(Dictionary<string, string> userData, Dictionary<string, string> customAttributes = null) { }
        public void RegisterUser(string userId = null, string email = null, IDictionary<string, string> userAttributes = null) { }
        public void ShowConversationsList() { }
        public void ShowMessageComposer() { }
        public void LogEvent(string eventName, Dictionary<string, string> eventData = null) { }
    }
}
