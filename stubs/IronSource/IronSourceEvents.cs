// Stands in for the IronSource ads SDK: the scene object that raises the SDK's ad events.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The agent's answers are queued and raised from Update, one frame after the call that asked, as
/// the network's answers arrive.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
    private static readonly Queue<Action> _pending = new Queue<Action>();

    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action onInterstitialAdClosedEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;

    internal static void Post(Action<IronSourceError> raise, IronSourceError error)
    {
        _pending.Enqueue(() => raise(error));
    }

    internal static void RaiseRewardedVideoAdShowFailed(IronSourceError error)
    {
        var handler = onRewardedVideoAdShowFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    internal static void RaiseInterstitialAdLoadFailed(IronSourceError error)
    {
        var handler = onInterstitialAdLoadFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    internal static void RaiseInterstitialAdShowFailed(IronSourceError error)
    {
        var handler = onInterstitialAdShowFailedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }

    private void Update()
    {
        var count = _pending.Count;
        while (count-- > 0)
        {
            _pending.Dequeue()();
        }
    }
}
