namespace SelneTia.CyleBex.Integration.Zendesk.Impl
{
    using System.Collections;
    using System.Collections.Generic;
    using Facebook;
    using Infrastructure;
    using Infrastructure.Zendesk;
    using Infrastructure.Zendesk.Impl;
    using SelneTia.CyleBex.Core.Logging;
    using SelneTia.CyleBex.DataContracts;
    using SelneTia.CyleBex.Integration.Routing;

    internal class ZendeskService : IZendeskService
    {
        #region ZendeskField enum

        /// <summary>
        /// Values are the custom field ids sent through SetCustomFields. They are cast to long
        /// whenever used as keys, because a boxed enum and a boxed long are different Hashtable
        /// keys.
        /// </summary>
        private enum ZendeskField : long
        {
            PlatformAccountIdKey = 24206226,
            GameAccountIdKey = 24161353,
            CustomerNameKey = 24206236,
            DeviceOsKey = 24206246,
            DeviceTypeKey = 24161383,
            AppVersionKey = 24161393,
            CountryCodeKey = 24161403
        }

        #endregion

        private const string GuestUser = "Guest";
        private readonly IFacebookService _facebook;
        private ICollection<string> _helpCollection;
        private Hashtable _zendeskFields;
        private readonly string _platformName;
        private readonly string _version;
        private bool _isInitialized;

        /// <summary>
        /// The context's form: the device type and app version reported are the ones given. The
        /// help center is set by the caller.
        /// </summary>
        public ZendeskService(IDataRouterService router, IFacebookService facebook, Platform platform, string version)
            : this(router, facebook)
        {
            _platformName = platform.AsString();
            _version = version;
        }

        public ZendeskService(IDataRouterService router, IFacebookService facebook)
        {
            _facebook = facebook;
            // The help center object is a shared singleton, so every service instance drives the
            // same one.
            Zendesk = CoreTechSingleton.GetMonoBehaviourSingletonObject<HelpCenter>(true);
            router.Subscribe<IInitData>(
                data =>
                {
                    // Start-up data may arrive more than once. Only the first arrival registers
                    // the guest, for example as "Guest 12345", and that needs the help center
                    // settings of the init data. Later arrivals just refresh the fields.
                    if (!_isInitialized && data.ZendeskMobileApi != null)
                    {
                        _isInitialized = true;
                        _zendeskFields = new Hashtable();
                        Log.Debug(this, "Initializing with Zendesk user {0}", data.User.GameAccountId);
                        Zendesk.Initialize(data.ZendeskMobileApi.Url, data.ZendeskMobileApi.ApplicationId, data.ZendeskMobileApi.ClientId);
                        Zendesk.UpdateUserDetails(string.Format("{0} {1}", GuestUser, data.User.GameAccountId), string.Empty);
                    }
                    if (!_isInitialized)
                    {
                        return;
                    }

                    // This callback may run after the fields below are set. It resends the whole
                    // table, so the name and locale join the account and device values.
                    _facebook.Client.Me.Then(me =>
                    {
                        _zendeskFields[(long) ZendeskField.CustomerNameKey] = me.FirstName + " " + me.LastName;
                        _zendeskFields[(long) ZendeskField.CountryCodeKey] = me.Locale;
                        Zendesk.CustomFields = _zendeskFields;
                        Log.Debug(this, "Update Zendesk User {0}", _zendeskFields[(long) ZendeskField.CustomerNameKey]);
                        // The user name is the same "first last" string stored above. A missing
                        // e-mail is sent as an empty string.
                        Zendesk.UpdateUserDetails(
                            _zendeskFields[(long) ZendeskField.CustomerNameKey] as string,
                            me.EMail ?? string.Empty);
                    });

                    _zendeskFields[(long) ZendeskField.PlatformAccountIdKey] = data.User.PlatformAccountId;
                    _zendeskFields[(long) ZendeskField.GameAccountIdKey] = data.User.GameAccountId;
                    _zendeskFields[(long) ZendeskField.DeviceOsKey] = UnityEngine.SystemInfo.operatingSystem;
                    _zendeskFields[(long) ZendeskField.DeviceTypeKey] = _platformName ?? PlatformAssistant.PlatformName;
                    _zendeskFields[(long) ZendeskField.AppVersionKey] =
                        _version ?? SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Atlas.Version;
                    Zendesk.CustomFields = _zendeskFields;

                    // Without this section, the filters and tags from an earlier arrival stay in
                    // effect.
                    if (data.ZendeskMobileApi != null)
                    {
                        _helpCollection = data.ZendeskMobileApi.ArticleFilters;
                        // The contact configuration takes an array, so the tags are copied out. No
                        // tags gives an empty array.
                        var filterCollection = new string[data.ZendeskMobileApi.TicketTags.Count];
                        data.ZendeskMobileApi.TicketTags.CopyTo(filterCollection, 0);
                        Zendesk.SetContactConfig(filterCollection, string.Empty, string.Empty);
                    }
                });
        }


        public IHelpCenter Zendesk { get; set; }

        /// <summary>
        /// The help center keeps no state across a pause, so there is nothing to pass on.
        /// </summary>
        public void OnApplicationPause(bool pauseStatus)
        {
        }

        public void ShowHelpCenter()
        {
            // With no article filters received, every article is listed.
            if (_helpCollection == null)
            {
                Zendesk.Show();
            }
            else
            {
                var filters = new string[_helpCollection.Count];
                _helpCollection.CopyTo(filters, 0);
                Zendesk.Show(filters);
            }
        }
    }
}
