/*
 * Lazily creates one shared FacebookClient and hands it out as IFacebookClient. ResetDriver
 * forwards to that client and does nothing if Instance has never been read.
 */
namespace SelneTia.CyleBex.Infrastructure.Facebook
{
    using Impl;

    public class FacebookFactory
    {
        private static IFacebookClient _instance;
        private static FacebookClient _realInstance = null;

        public static IFacebookClient Instance
        {
            get
            {
                if (_instance == null)
                {
                    _realInstance = new FacebookClient();
                    _instance = _realInstance;
                }
                return _instance;
            }
        }

        public static void ResetDriver()
        {
            if (_realInstance == null) return;

            _realInstance.ResetDriver();
        }
    }
}
