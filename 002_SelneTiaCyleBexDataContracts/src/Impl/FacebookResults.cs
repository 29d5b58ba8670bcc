/*
 * Two results built on ErrorableData: each lets the base read any error first, then reads an
 * optional "user" object into a Player.
 */
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal class FacebookConnectedData : ErrorableData, IFacebookConnectedData
    {
        private const string AccountsMergedKey = "accounts_merged";
        private const string UserKey = "user";

        /// <summary>
        /// False when accounts_merged is absent.
        /// </summary>
        public bool AccountsMerged { get; private set; }

        public IPlayer User { get; private set; }

        public override void Read(IJSonObject input)
        {
            base.Read(input);

            if (input != null)
            {
                if (input.Contains(AccountsMergedKey))
                {
                    AccountsMerged = input[AccountsMergedKey].BooleanValue;
                }

                // User stays null when the key is missing; Player.Read does the parsing, the same
                // way Json.ToObject does for the logout result.
                if (input.Contains(UserKey))
                {
                    var user = new Player();
                    user.Read(input[UserKey]);
                    User = user;
                }
            }
        }
    }

    /// <summary>
    /// Logout result; like the connect result, "user" is read only when present.
    /// </summary>
    internal class FacebookLogout : ErrorableData, IFacebookLogout
    {
        private const string UserKey = "user";

        /// <summary>
        /// Null unless the JSON contains a user object.
        /// </summary>
        public IPlayer User { get; private set; }
            
        public override void Read(IJSonObject input)
        { 
            base.Read(input);

            if (input.Contains(UserKey))
            {
                User = Json.ToObject<Player>(input[UserKey]);
            }
        }
    }
}
