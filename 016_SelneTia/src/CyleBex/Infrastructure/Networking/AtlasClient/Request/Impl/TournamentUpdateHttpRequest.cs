/*
 * Builds a form request for tournament updates from a TournamentUpdateRequest. The constructor
 * copies user_id, tier_value and template_ids only when the source value is present, and always
 * sends tournament_wins as "true" or "false". Template ids are joined into one comma-separated
 * string. The sequence itself is also kept in a field so the getter returns it rather than the
 * joined text.
 */
using System.Collections.Generic;
using System.Text;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class TournamentUpdateHttpRequest : DefaultHttpRequest
    {
        #region consts

        private const string UserIdKey = "user_id";
        private const string TemplateIdsKey = "template_ids";
        private const string TierValueKey = "tier_value";
        private const string IncludeWinsKey = "tournament_wins";

        #endregion //consts

        #region data

        /// <summary>
        /// Keeps the sequence exactly as it was given, because the form holds only its joined
        /// string form.
        /// </summary>
        private IEnumerable<int> _templateIds;

        #endregion //data

        #region .ctors

        public TournamentUpdateHttpRequest(
            string apiToken, string client, string version, TournamentUpdateRequest request,
            IDictionary<string, string> optional = null)
            : base(apiToken, client, version, optional)
        {
            // Null optional values are skipped entirely, so their keys are left out of the form
            // instead of being sent empty.
            if (request.UserId != null)
            {
                UserId = request.UserId.Value;
            }
            if (request.TemplateIds != null)
            {
                TemplateIds = request.TemplateIds;
            }
            if (request.TierValue != null)
            {
                TierValue = request.TierValue.Value;
            }
            // IncludeWins is not nullable in the source, so tournament_wins is always added.
            IncludeWins = request.IncludeWins;
        }

        #endregion //.ctors

        #region Properties

        public IEnumerable<int> TemplateIds
        {
            get { return _templateIds; }
            // The value must not be null, because the foreach would throw. The constructor only
            // calls this setter when the ids are non-null.
            set
            {
                _templateIds = value;

                StringBuilder builder = new StringBuilder();
                int i = 0;
                // A comma goes before every id except the first. For example [3, 7, 12] gives
                // "3,7,12", and an empty sequence gives "".
                foreach (int id in value)
                {
                    if (i == 0)
                    {
                        builder.Append(id);
                    }
                    else
                    {
                        builder.Append(",").Append(id);
                    }
                    i++;
                }
                FormData.Add(TemplateIdsKey, builder.ToString());
            }
        }

        public float TierValue
        {
            get { return FormData.Get<float>(TierValueKey); }
            set { FormData.Add(TierValueKey, value); }
        }

        public int UserId
        {
            get { return FormData.Get<int>(UserIdKey); }
            set { FormData.Add(UserIdKey, value); }
        }

        public bool IncludeWins
        {
            get { return FormData.Get<bool>(IncludeWinsKey); }
            // Sent as lowercase "true" or "false".
            set { FormData.Add(IncludeWinsKey, value.ToString().ToLower());}
        }
        #endregion //Properties
    }
}
