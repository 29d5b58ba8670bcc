namespace SelneTia.CyleBex.Infrastructure.Deeplinking
{
    using System.Collections.Generic;
    using UnityEngine;

    public class DeepLinking
    {
        public static IDictionary<string, string> DeepLink { get; private set; }

        private const string LaunchUrl = "launchUrl";

        public static bool HasDeepLink()
        {
            // GetString returns an empty string for a missing key, so absent and already-cleared
            // both mean no deep link.
            var deepLink = PlayerPrefs.GetString(LaunchUrl);

            // Unset launch URL so that if nothing is there, we know it was handled by native code already.
            PlayerPrefs.SetString(LaunchUrl, string.Empty);

            if (string.IsNullOrEmpty(deepLink))
            {
                // Leaves DeepLink as an empty dictionary, never null.
                if (DeepLink == null || DeepLink.Count > 0)
                {
                    DeepLink = new Dictionary<string, string>();
                }
                return false;    
            }
                

            var dictionary = new Dictionary<string, string>();
            // The whole string is unescaped before splitting, so encoded '&' or '=' also split.
            // "a=1&b" gives {a:1}, and "a=1=2" keeps "1". A repeated key keeps its last value.
            var parameters = WWW.UnEscapeURL(deepLink).Split('&');
            foreach (var parameter in parameters)
            {
                var pair = parameter.Split('=');
                if(pair.Length>1)
                    dictionary[pair[0]] = pair[1];
            }

            DeepLink = dictionary;
            return true;
        }
    }
}
