/*
 * Builds a contact-us form post on top of DefaultHttpRequest. Every property reads and writes one
 * fixed form key through FormData: email, name, subject, message, original message, location, user
 * id and session token. Nothing here checks the values, so whatever a setter is given is what gets
 * added to the form.
 */
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class ContactUsHttpRequest : DefaultHttpRequest
    {
        #region consts

        /// <summary>
        /// These key strings are the form field names the request sends, so renaming one changes
        /// the wire format.
        /// </summary>
        private const string EmailKey = "email_address";
        private const string NameKey = "name";
        private const string SubjectKey = "subject";
        private const string MessageKey = "message";
        private const string OriginalMessageKey = "original_message";
        private const string LocationKey = "location";
        private const string UserIdKey = "user_id";
        private const string SessionTokenKey = "session_token";

        #endregion //consts

        #region .ctor

        /// <summary>
        /// No optional dictionary is passed to the base, so the form starts with only what the base
        /// adds and what the setters write.
        /// </summary>
        public ContactUsHttpRequest(string apiToken, string client, string version)
            : base(apiToken, client, version, null)
        {
        } 

        #endregion //.ctor

        #region Properties

        /// <summary>
        /// The getter reads back the same form entry that the setter wrote, so this property holds
        /// no separate state.
        /// </summary>
        public string UserId
        {
            get { return FormData.Get<string>(UserIdKey);}
            set { FormData.Add(UserIdKey, value); }
        }

        public string SessionToken
        {
            get { return FormData.Get<string>(SessionTokenKey); }
            set { FormData.Add(SessionTokenKey, value); }
        }

        public string Email
        {
            get { return FormData.Get<string>(EmailKey); }
            set { FormData.Add(EmailKey, value); }
        }

        public string Name
        {
            get { return FormData.Get<string>(NameKey); }
            set { FormData.Add(NameKey, value); }
        }

        public string Subject
        {
            get { return FormData.Get<string>(SubjectKey); }
            set { FormData.Add(SubjectKey, value); }
        }

        public string Message
        {
            get { return FormData.Get<string>(MessageKey); }
            set { FormData.Add(MessageKey, value); }
        }

        /// <summary>
        /// Kept separate from Message under its own key, original_message, so both texts can go in
        /// one request.
        /// </summary>
        public string OriginalMessage
        {
            get { return FormData.Get<string>(OriginalMessageKey); }
            set { FormData.Add(OriginalMessageKey, value); }
        }

        public string Location
        {
            get { return FormData.Get<string>(LocationKey); }
            set { FormData.Add(LocationKey, value); }
        }

        #endregion //Properties
    }
}
