namespace SelneTia.CyleBex.Integration.Zendesk.Impl
{
    using System.Collections;
    using System.Collections.Generic;
    using Facebook;
    using Infrastructure;
    using Infrastructure.Zendesk;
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

        public ZendeskService(IDataRouterService router, IFacebookService facebook)
        {
            _facebook = facebook;
            // The help desk object is a shared singleton, so every service instance drives the
            // same one.
            Zendesk = CoreTechSingleton.GetOrAddSingletonObject(() => new ZendeskHelpdesk());
            router.Subscribe<IInitData>(
                data =>
                {
                    // Start-up data may arrive more than once. Only the first arrival registers
                    // the guest, for example as "Guest 12345". Later arrivals just refresh the
                    // fields.
                    if (!Zendesk.IsInitialized)
                    {
                        _zendeskFields = new Hashtable();
                        Log.Debug(this, "Initializing with Zendesk user {0}", data.User.GameAccountId);
                        Zendesk.Initialize(
                            CoreTechSingleton.SingletonGameObject,
                            string.Format("{0} {1}", GuestUser, data.User.GameAccountId),
                            string.Empty,
                            string.Empty);
                    }

                    // This callback may run after the fields below are set. It resends the whole
                    // table, so the name and locale join the account and device values.
                    _facebook.Client.Me.Then(me =>
                    {
                        _zendeskFields[(long) ZendeskField.CustomerNameKey] = me.FirstName + " " + me.LastName;
                        _zendeskFields[(long) ZendeskField.CountryCodeKey] = me.Locale;
                        Zendesk.SetCustomFields(_zendeskFields);
                        Log.Debug(this, "Update Zendesk User {0}", _zendeskFields[(long) ZendeskField.CustomerNameKey]);
                        // The user name is the same "first last" string stored above. A missing
                        // e-mail is sent as an empty string.
                        Zendesk.AuthenticateUser(
                            _zendeskFields[(long) ZendeskField.CustomerNameKey] as string,
                            me.EMail ?? string.Empty,
                            string.Empty);
                    });

                    _zendeskFields[(long) ZendeskField.PlatformAccountIdKey] = data.User.PlatformAccountId;
                    _zendeskFields[(long) ZendeskField.GameAccountIdKey] = data.User.GameAccountId;
                    _zendeskFields[(long) ZendeskField.DeviceOsKey] = UnityEngine.SystemInfo.operatingSystem;
                    _zendeskFields[(long) ZendeskField.DeviceTypeKey] = PlatformAssistant.PlatformName;
                    _zendeskFields[(long) ZendeskField.AppVersionKey] =
                        SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Atlas.Version;
                    Zendesk.SetCustomFields(_zendeskFields);

                    // Without this section, the filters and tags from an earlier arrival stay in
                    // effect.
                    if (data.ZendeskMobileApi != null)
                    {
                        _helpCollection = data.ZendeskMobileApi.ArticleFilters;
                        // The contact configuration takes an array, so the tags are copied out. No
                        // tags gives an empty array.
                        var filterCollection = new string[data.ZendeskMobileApi.TicketTags.Count];
                        data.ZendeskMobileApi.TicketTags.CopyTo(filterCollection, 0);
                        Zendesk.SetContactConfiguration(filterCollection, string.Empty, string.Empty);
                    }
                });
        }


        public ZendeskHelpdesk Zendesk { get; set; }

        public void OnApplicationPause(bool pauseStatus)
        {
            if (Zendesk.IsInitialized)
            {
                Zendesk.OnApplicationPause(pauseStatus);
            }
        }

        public void ShowHelpCenter()
        {
            // With no article filters received, the numeric overload is used instead.
            if (_helpCollection == null)
            {
                Zendesk.ShowHelpCenter(0);
            }
            else
            {
                Zendesk.ShowHelpCenter(_helpCollection);
            }
        }
    }
}
