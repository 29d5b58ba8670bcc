// Stands in for the Zendesk Unity plugin (ZendeskSDK): the SDK set-up, keeping what it is given.
using System.Collections;
using UnityEngine;

namespace ZendeskSDK
{
    /// <summary>
    /// Help desk is not rebuilt: the set-up, identity and fields are kept, and no Zendesk service
    /// is reached, so no callback ever comes back.
    /// </summary>
    public static class ZDKConfig
    {
        private static GameObject _callbackObject;
        private static string _zendeskUrl;
        private static string _applicationId;
        private static string _oauthClientId;
        private static string _name;
        private static string _email;
        private static string _externalId;
        private static Hashtable _customFields;
        private static ContactConfig _contactConfig;
        private static bool _isPaused;

        public class ContactConfig
        {
            public string[] Tags { get; private set; }
            public string AdditionalInfo { get; private set; }
            public string RequestSubject { get; private set; }

            public ContactConfig WithTags(string[] tags)
            {
                Tags = tags;
                return this;
            }

            public ContactConfig WithAdditionalInfo(string additionalInfo)
            {
                AdditionalInfo = additionalInfo;
                return this;
            }

            public ContactConfig WithRequestSubject(string requestSubject)
            {
                RequestSubject = requestSubject;
                return this;
            }
        }

        public static void Initialize(GameObject callbackObject)
        {
            _callbackObject = callbackObject;
        }

        public static void Initialize(GameObject callbackObject, string zendeskUrl, string applicationId, string oauthClientId)
        {
            _callbackObject = callbackObject;
            _zendeskUrl = zendeskUrl;
            _applicationId = applicationId;
            _oauthClientId = oauthClientId;
        }

        public static void AuthenticateAnonymousIdentity(string name, string email)
        {
            AuthenticateAnonymousIdentity(name, email, null);
        }

        public static void AuthenticateAnonymousIdentity(string name, string email, string externalId)
        {
            _name = name;
            _email = email;
            _externalId = externalId;
        }

        public static void SetCustomFields(Hashtable customFields)
        {
            _customFields = customFields;
        }

        public static void SetContactConfiguration(ContactConfig contactConfig)
        {
            _contactConfig = contactConfig;
        }

        public static void OnApplicationPause(bool pauseStatus)
        {
            _isPaused = pauseStatus;
        }

        /// <summary>
        /// The plugin's answers to its own calls come back here; none are ever waiting.
        /// </summary>
        public static void CallbackResponse(string results)
        {
        }
    }
}
