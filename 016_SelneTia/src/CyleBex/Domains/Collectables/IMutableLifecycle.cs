/*
 * Internal writable lifecycle. It adds Init, RefreshState with an optional state override, and the
 * scheduling and teardown of state-change events.
 */
using System;
using UnityEngine;

namespace SelneTia.CyleBex.Domains.Collectables
{
    interface IMutableLifecycle : ILifecycle, IDisposable
    {
        void Init();

        void RefreshState(State? overrideState = default(State?));

        void ScheduleStateChangeEvents();

        void TeardownStateEvents();

    }
}
