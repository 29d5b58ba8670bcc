/*
 * Builds a form request for uncollected rewards, filtered by a list of source types sent under the
 * array-style key source_types[].
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl
{
    internal class GetUncollectedRewardsRequest : DefaultHttpRequest
    {
        #region consts

        /// <summary>
        /// The trailing [] marks the field as a list in the form encoding, which is why a
        /// List&lt;string&gt; is stored under this key.
        /// </summary>
        private const string SourceTypesKey = "source_types[]";

        #endregion //consts

        #region .ctor

        public GetUncollectedRewardsRequest(string apiToken, string client, string version, IEnumerable<string> sourceTypes)
            : base(apiToken, client, version, null)
        {
            // A null list becomes an empty sequence, so the getter and the form always hold a
            // list.
            SourceTypes = sourceTypes ?? Enumerable.Empty<string>();
        }

        #endregion //.ctor

        #region Properties

        public IEnumerable<string> SourceTypes
        {
            get { return FormData.Get<List<string>>(SourceTypesKey);}
            // A value that is already a List<string> is stored as it is. Any other sequence is
            // first turned into a list.
            set { FormData.Add(SourceTypesKey, value as List<string> ?? EnumerableToListExtension.ToList(value)); }
        }

        #endregion //Properties
    }
}
