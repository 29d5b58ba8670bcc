// Stands in for the AppsFlyer Unity SDK: the static tracker, keeping what it is given and sending nothing.
using System;
using System.Collections.Generic;

/// <summary>
/// Attribution is not rebuilt: the settings and events are kept here, nothing leaves the device,
/// and no conversion data ever comes back.
/// </summary>
public static class AppsFlyer
{
    private static readonly List<KeyValuePair<string, Dictionary<string, string>>> _trackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    private static bool _isDebug;
    private static string _appId;
    private static string _devKey;
    private static bool _collectAndroidId;
    private static bool _collectImei;
    private static string _gcmProjectNumber;
    private static string _customerUserId;
    private static string _currencyCode;

    /// <summary>
    /// Raised with the SDK method name when a call fails inside the SDK; never raised here.
    /// </summary>
    public static event Action<string, Exception> AppsFlyerInternalError;

    public static void setIsDebug(bool isDebug)
    {
        _isDebug = isDebug;
    }

    public static void setAppID(string appId)
    {
        _appId = appId;
    }

    public static void init(string devKey)
    {
        _devKey = devKey;
    }

    public static void setAppsFlyerKey(string devKey)
    {
        _devKey = devKey;
    }

    public static void setCollectAndroidID(bool collect)
    {
        _collectAndroidId = collect;
    }

    public static void setCollectIMEI(bool collect)
    {
        _collectImei = collect;
    }

    public static void setGCMProjectNumber(string projectNumber)
    {
        _gcmProjectNumber = projectNumber;
    }

    public static void setCustomerUserID(string customerUserId)
    {
        _customerUserId = customerUserId;
    }

    public static void setCurrencyCode(string currencyCode)
    {
        _currencyCode = currencyCode;
    }

    /// <summary>
    /// The callbacks would arrive by name on the given object; with no attribution service they
    /// never do.
    /// </summary>
    public static void loadConversionData(string callbackObject, string callbackMethod, string callbackFailedMethod)
    {
    }

    public static void getConversionData()
    {
    }

    public static void trackAppLaunch()
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        _trackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
    }
}
