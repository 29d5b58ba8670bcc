using UnityEngine;
using UnityEngine.Networking;
using System;

namespace SelneTia.JalraTo.Mvp.Models.Assets.Downloader
{
    /// <summary>
    ///  Some static methods for the network
    /// </summary>
    public class NetworkUtility
    {
        #region Constructor

        public NetworkUtility()
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the No Cache Option to UnityWebRequest
        /// </summary>
        /// <param name="webrequest"></param>
        public static void SetNoCachedOption(UnityWebRequest webrequest)
        {
            webrequest.SetRequestHeader("Cache-Control", "max-age=0, no-cache, no-store");
            webrequest.SetRequestHeader("Pragma", "no-cache");
        }

        /// <summary>
        /// Gets the URL to be used by WWW class, to prevent the cache, we add random number as query string, 
        /// more or less like invisible query string.
        /// </summary>
        public static string GetNoCachedURLForWWW( string url )
        {
            // WWW cannot set request headers here, so cache busting relies on a changing query
            // string instead.
            bool bIsNoCached = true;
            if( url.Contains("file://") == true )
            {
                bIsNoCached = false; // don't added random ... in case file is in sd card.
            }

            if( bIsNoCached == true)
            {
                // The UTC file time changes on every call, so each url is unique to caches. This
                // assumes the url has no query string yet.
                url = url + "?random=" + DateTime.UtcNow.ToFileTimeUtc();
            }

            return url;
        }
        #endregion
    }

}
