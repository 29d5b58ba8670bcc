/*
 * Holds application-wide state and control: restart scheduling, server time, legal links, A/B
 * tests, version checks, input and UI switches, and location tracking, mostly as bindable
 * properties. Startup returns a promise. Orientation changes run as an IEnumerator that takes a
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Application
{
    public interface IApplicationModel : IModel
    {
        event Action<string, string> LocationChanged;
        event Action Restart;
        BindableProperty<bool> ShouldRestartApplication { get; }

        void RestartApplication();
        bool IsAwaitingRestart { get; }
        void EnableRestart(bool forceRestart = false);
        void DisableRestart();
        void ScheduleRestart();
        void ResetScheduleRestart();

        long ServerTime { get; }
        string TermsAndConditionsUrl { get; }
        string PrivatePolicyUrl { get; }
        BindableProperty<int> ReinitInterval { get; }
        IEnumerable<IAbTest> AbTesting { get; }
        BindableProperty<IVersionControl> NewVersionRequired { get; }
        bool HasNewVersion { get; }
        BindableProperty<bool> InputEnabled { get; }
        BindableProperty<bool> UIEnabled { get; }
        BindableProperty<string> PreviousLocation { get; }
        BindableProperty<string> CurrentLocation { get; }
        void EnableInput();
        void DisableInput();
        void EnableUI();
        void DisableUI();
        IPromise Startup();
        /// <summary>
        /// This overload lets the caller state whether this is the first run.
        /// </summary>
        IPromise Startup(bool firstRun);
        /// <summary>
        /// Looks up an A/B test by key and returns a string.
        /// </summary>
        string GetAbTestByKey(string key);

        void ApplicationQuit();
        void ChangeLocation(string value);
        IEnumerator ChangeOrientation(ScreenOrientation value, Action callback);
    }
}
