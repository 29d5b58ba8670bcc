/*
 * Parses JSON read from a TextReader into notification data. One method reads a registration reply
 * into a two-item list of provider and registration id. Another builds a ReceivedNotification from
 * an object, filling defaults for any missing member and copying user_data as string pairs.
 */
using CodeTitans.JSon;
using SelneTia.CyleBex.Plugins.Notifications;
using SelneTia.CyleBex.Plugins.Notifications.Impl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

internal static class JsonHelpers
{
    /// <summary>
    /// Returns an ArrayList whose first item is the Provider and whose second is the registration
    /// id string. Callers rely on that order.
    /// </summary>
    public static ArrayList CreateRegistrationInfoFromJson(TextReader jsonTextReader)
    {

        var jsonReader = new JSonReader(jsonTextReader);
        // Parsing happens outside the try, so malformed JSON throws. Only errors while reading the
        // two members fall back to defaults.
        var root = jsonReader.ReadAsJSonObject();
        Provider provider;
        string registrationId;

        try
        {
            // The provider is sent as an integer and cast straight to the enum. For example, 2
            // becomes the Provider value 2.
            provider = (Provider)root["provider"].Int32Value;
            registrationId = root["registration_id"].StringValue;
        }
        catch
        {
            // Any failure here, such as a missing member or a wrong type, resets both values, so a
            // partial result is never returned.
            provider = Provider.Unknown;
            registrationId = string.Empty;
        }


        ArrayList data = new ArrayList()
        {
            provider,
            registrationId
        };

        return data;
    }

    public static INotificationData CreateNotificationFromJson(TextReader jsonTextReader)
    {

        // Missing title, text or notification_profile stay as empty strings, and userData stays
        // null when user_data is absent.
        var title = string.Empty;
        var text = string.Empty;
        var notificationProfile = string.Empty;
        var id = 0;
        IDictionary<string, string> userData = null;

        /* 
         * Expected JSON will be in the next format:
         *  {
         *      "id": 321,
         *      "title": "Big surprise!",
         *      "text": "You have 50% bonus on your next deposit!",
         *      "notification_profile": "default",
         *      "user_data": {
         *          "action": "show_page",
         *          "page": "deposit/50_percent_bonus",
         *          "page_title": "Claim your bonus"
         *      }
         *  }
         */

        var jsonReader = new JSonReader(jsonTextReader);
        var root = jsonReader.ReadAsJSonObject();

        if (root.Contains("id"))
        {
            id = root["id"].Int32Value;
        }
        else
        {
            // A missing id gives -1, which is kept apart from any real id that the payload sends.
            id = -1; // Mark as an invalid id if no id exists in data
        }

        if (root.Contains("title"))
        {
            title = root["title"].StringValue;
        }

        if (root.Contains("text"))
        {
            text = root["text"].StringValue;
        }

        if (root.Contains("notification_profile"))
        {
            notificationProfile = root["notification_profile"].StringValue;
        }

        //user_data object can be optional in notification without any specific json data, for example isle_of_tenerife_promotion notification
        if (root.Contains("user_data") && root["user_data"].Names != null)
        {
            var userDataJSonObject = root["user_data"];
            userData = new Dictionary<string, string>();
            foreach (var name in userDataJSonObject.Names)
            {
                // Each value is read as a string. If a name repeats, the later value replaces the
                // earlier one in the dictionary.
                userData[name] = userDataJSonObject[name].StringValue;
            }
        }

        return new ReceivedNotification(title, text, id, userData, notificationProfile);
    }

    public static List<INotificationData> CreateNotificationListFromJson(TextReader jsonTextReader)
    {
        var notificationList = new List<INotificationData>();

        var jsonReader = new JSonReader(jsonTextReader);
        var root = jsonReader.ReadAsJSonObject();
        return notificationList;
    }
}
