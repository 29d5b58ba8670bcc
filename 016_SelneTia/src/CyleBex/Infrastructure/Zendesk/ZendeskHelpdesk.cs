/*
 * Thin wrapper over the Zendesk Unity SDK. Initialize runs first: it binds the SDK to a GameObject
 * and authenticates an anonymous identity. After that, callers can set custom fields and the
 * contact configuration and open the help center, request and rate-my-app screens. Pause events
 * and callback strings are passed straight to ZDKConfig.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using UnityEngine;
using ZendeskSDK;

namespace SelneTia.CyleBex.Infrastructure.Zendesk
{
    public class ZendeskHelpdesk
    {
        public bool IsInitialized { get; private set; }
    
        public void OnApplicationPause(bool pauseStatus)
        {
            ZDKConfig.OnApplicationPause(pauseStatus);
        }

        private void OnZendeskCallback(string results)
        {
            ZDKConfig.CallbackResponse(results);
        }

        public void Initialize(GameObject gameObject, string username = "", string email = "", string externalId = "")
        {
            // The flag is set before the SDK calls below, and nothing in this class clears it.
            IsInitialized = true;
            ZDKConfig.Initialize(gameObject);
            AuthenticateUser(username, email, externalId);
        }

        public void AuthenticateUser(string username = "", string email = "", string externalId = "")
        {
            ZDKConfig.AuthenticateAnonymousIdentity(username, email, externalId);
        }

        public void SetCustomFields(Hashtable customFields)
        {
            ZDKConfig.SetCustomFields(customFields);
        }
        
        public void SetContactConfiguration(string[] tags, string info, string subject)
        {
            ZDKConfig.ContactConfig newConfig = (new ZDKConfig.ContactConfig())
                .WithTags(tags)
                .WithAdditionalInfo(info)
                .WithRequestSubject(subject);
            ZDKConfig.SetContactConfiguration(newConfig);
        }
        
        public void ShowHelpCenter(int article = 0)
        {
            // Zero selects the category list, and any other value is passed to ListArticles as its
            // argument; both variants show the contact-us button.
            var options = (article == 0 ? ZDKHelpCenter.ShowOptions.ListCategories() : ZDKHelpCenter.ShowOptions.ListArticles(article));
            options.ShowContactUsButton = true;
            ZDKHelpCenter.ShowHelpCenter(options);
        }

        public void ShowHelpCenter(ICollection<string> articleFilter)
        {
            // The collection is copied into an array of the same size, so an empty collection
            // passes an empty label array, and a null one throws on Count.
            string[] articles = new string[articleFilter.Count];
            articleFilter.CopyTo(articles, 0);
            var options = ZDKHelpCenter.ShowOptions.ListArticlesByLabels(articles);
            options.ShowContactUsButton = true;
            ZDKHelpCenter.ShowHelpCenter(options);
        }

        public void ShowRequestCreation()
        {
            ZDKRequests.ShowRequestCreation();
        }
        
        public void ShowRequestsList()
        {
            ZDKRequests.ShowRequestList();
        }

        public void ShowRateMyApp(string[] tags=null, string info=null)
        {
            // The default dialog is shown only when both arguments are null. If either is given,
            // the missing one is filled with an empty array or an empty string, and the dialog
            // offers rate, feedback and don't-ask-again, in that order.
            if(info == null && tags==null)
                ZDKRMA.ShowAlways();
            else
            {
                var config = new ZDKRMAConfigObject();
                config.AdditionalTags = tags ?? new string[0];
                config.AdditionalRequestInfo = info ?? string.Empty;
                config.DialogActions = new[]
                {
                    ZDKRMAAction.ZDKRMARateApp,
                    ZDKRMAAction.ZDKRMASendFeedback,
                    ZDKRMAAction.ZDKRMADontAskAgain
                };

                config.SuccessImageName = null;
                config.ErrorImageName = null;
                ZDKRMA.Show(config);
            }
        }

        // we have to continue serializing Hashtable because of some internal autojson logic
        //
        // hastable and array lists have to be used because I can't just convert into an
        // object type, the children types are incorrect (with the exception of strings,
        // the will stringify eerything, throwing away object types).
        private static string MakeResultString(object obj)
        {
            // Builds a text form recursively, and every entry is followed by ", ": a Hashtable
            // mapping "a" to 1 gives "{a: 1, }", and an ArrayList of 1 and "x" gives "[1, x, ]".
            if (obj == null)
                return "null";

            // Matching is by simple type name, so subclasses of Hashtable or ArrayList fall
            // through to the default formatting.
            switch (obj.GetType().Name)
            {
                case "Hashtable":
                    Hashtable hash = (Hashtable)obj;
                    string hashResult = "{";
                    // Each key is cast to string, so a key of any other type throws
                    // InvalidCastException.
                    foreach (string key in hash.Keys)
                        hashResult += string.Format("{0}: {1}, ", key, MakeResultString(hash[key]));
                    hashResult += "}";
                    return (hashResult);
                case "ArrayList":
                    ArrayList list = (ArrayList)obj;
                    string arrayResult = "[";
                    foreach (object o in list)
                        arrayResult += string.Format("{0}, ", MakeResultString(o));
                    arrayResult += "]";
                    return (arrayResult);
                default:
                    return string.Format("{0}", obj);
            }
        }
    }
}
