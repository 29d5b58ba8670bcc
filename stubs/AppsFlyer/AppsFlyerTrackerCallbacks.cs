// Stands in for the AppsFlyer Unity SDK: the scene object that receives the SDK's callbacks.
using System;
using UnityEngine;

/// <summary>
/// With no attribution service no callback ever arrives, so its events are never raised.
/// </summary>
public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public static AppsFlyerTrackerCallbacks Instance { get; private set; }

    public event Action<string> DidReceiveConversionData;
    public event Action<string> DidReceiveConversionDataWithError;
    public event Action<string> DidFinishValidateReceipt;
    public event Action<string> DidFinishValidateReceiptWithError;
    public event Action<string> OnAppOpenAttribution;
    public event Action<string> OnAppOpenAttributionFailure;
    public event Action OnInAppBillingSuccess;
    public event Action<string> OnInAppBillingFailure;

    private void Awake()
    {
        Instance = this;
    }
}
