// Stands in for the Facebook Unity SDK (Facebook.Unity): the session token of a logged-in person.
namespace Facebook.Unity
{
    public class AccessToken
    {
        /// <summary>
        /// Sign-in is not rebuilt, so there is never a current session.
        /// </summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }
}
