/*
 * Builds a form request for missions. It sends a game_id integer on top of the base fields and
 * passes an optional dictionary to the base request.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Infrastructure.Networking.AtlasClient.Request.Impl;

namespace SelneTia
{
    internal class GetMissionsHttpRequest : DefaultHttpRequest
    {
        #region consts

        private const string GameIdKey = "game_id";

        #endregion //consts

        #region .ctors

        public GetMissionsHttpRequest(
            string apiToken, string client, string version, IDictionary<string, string> optional = null)
            : base(apiToken, client, version, optional)
        {
        }

        #endregion //.ctors

        #region Properties

        /// <summary>
        /// The getter reads back the same form entry the setter wrote, so game_id is only present
        /// once it has been set.
        /// </summary>
        public int GameId 
        {
            get
            {
                return FormData.Get<int>(GameIdKey);
            }
            set
            {
                FormData.Add(GameIdKey, value);
            }
        }

        #endregion //Properties
    }
}
