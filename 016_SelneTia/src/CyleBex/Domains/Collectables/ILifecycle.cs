/*
 * Read-only timed lifecycle exposing start and end times, elapsed and remaining spans, and a
 * running percentage. It also exposes its State, with events for state changes and for completion.
 */
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public interface ILifecycle : IDisposable
    {
        TimeSpan CurrentRunningTime { get; }

        DateTime StartTime { get; }

        DateTime EndTime { get; }

        TimeSpan UntilStart { get; }

        TimeSpan UntilEnd { get; }

        float PercentRunningTime { get; }

        TimeSpan TotalRunningTime { get; }

        State State { get; }

        event Action<State> StateChanged;

        event Action Completed;

        bool IsCompleted { get; }

    }
}
