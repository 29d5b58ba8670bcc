/*
 * Builds a form request for player-profile data. Three bool switches choose whether the profile
 * name, badges and stats are requested, and SetName sends a new name under the separate key name.
 * Each bool is written as lowercase text, so true goes into the form as "true". An optional
 * dictionary is passed through to the base request.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class PlayerProfileDataHttpRequest : DefaultHttpRequest
    {
        #region consts

        /// <summary>
        /// profile_name is the bool switch for fetching the name, while name (SetNameKey) carries a
        /// new name to set. The two keys must stay distinct.
        /// </summary>
        private const string NameKey = "profile_name";
        private const string BadgesKey = "badges";
        private const string StatsKey = "stats";
        private const string SetNameKey = "name";

        #endregion //consts

        #region .ctor

        public PlayerProfileDataHttpRequest(
            string apiToken, string client, string version, IDictionary<string, string> optional = null)
            : base(apiToken, client, version, optional)
        {
        }

        #endregion //.ctor

        #region Properties

        public string SetName 
        {
            get
            {
                return FormData.Get<string>(SetNameKey);
            }
            set
            {
                FormData.Add(SetNameKey, value);
            }
        }

        public bool Name 
        {
            get
            {
                return FormData.Get<bool>(NameKey);
            }
            set
            {
                // bool.ToString() gives "True" or "False", and ToLower turns these into "true" or
                // "false" in the form.
                FormData.Add(NameKey, value.ToString().ToLower());
            }
        }

        public bool Badges
        {
            get { return FormData.Get<bool>(BadgesKey); }
            set { FormData.Add(BadgesKey, value.ToString().ToLower()); }
        }

        public bool Stats
        {
            get { return FormData.Get<bool>(StatsKey); }
            set { FormData.Add(StatsKey, value.ToString().ToLower()); }
        }

        #endregion //Properties
    }
}
