using UnityEngine;
using System.Collections;

namespace Elrorex.Gdk
{

/// <summary>
/// Lazily created singleton host that owns the coroutines for every scheduled callback. Destroying
/// its GameObject cancels any pending callbacks, and the next call creates a fresh instance.
/// </summary>
public class GdkScheduler : MonoBehaviour
{
    private static GdkScheduler _instance;
    private static GdkScheduler Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a
            // destroyed scheduler is replaced on the next access.
            if (_instance == null) {
                GameObject schedGO = new GameObject("GdkScheduler");
                _instance = schedGO.AddComponent<GdkScheduler>();
            }
            return _instance;
        }
    }

    /// Schedule a callback for the next frame which will be called after any late updates are called
    public static void AfterFrame(System.Action callBack)
    {
        Instance.StartCoroutine(Instance.ScheduleAfterFrame(callBack));
    }

    /// Schedule a callback after a delay by using seconds
    public static void AfterSeconds(float delay, System.Action callBack)
    {
        Instance.StartCoroutine(Instance.ScheduleAfterSeconds(delay, callBack));
    }

    /// Schedule a callback for the next frame. Most likely before any late updates are called
    public static void NextFrame(System.Action callBack)
    {
        Instance.StartCoroutine(Instance.ScheduleNextFrame(callBack));
    }

    private IEnumerator ScheduleAfterFrame(System.Action callBack)
    {
        // Resumes after every camera and the GUI have rendered this frame, which is later than
        // LateUpdate.
        yield return new WaitForEndOfFrame();
        callBack();
    }

    private IEnumerator ScheduleAfterSeconds(float delay, System.Action callBack)
    {
        // Scaled time, so a timeScale of zero keeps the callback from ever running.
        yield return new WaitForSeconds(delay);
        callBack();
    }

    private IEnumerator ScheduleNextFrame(System.Action callBack)
    {
        // Yielding null resumes after the next frame's Update calls, before LateUpdate.
        yield return null;
        callBack();
    }
}

}
