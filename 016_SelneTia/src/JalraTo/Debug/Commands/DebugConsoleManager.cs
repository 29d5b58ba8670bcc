/*
 * Attaches the debug console's command components to the first child of a given console object.
 * Create stores that child in a static field and then adds each command component to it. Calling
 * Create again adds another set of components to whichever child it receives, because AddComponent
 * always adds a new component.
 */
using System;
using SelneTia.JalraTo.Debug.Commands.Rewards;
using SelneTia.Framework.Debug.Commands;
using UnityEngine;

namespace JalraTo.Debug.Commands
{
    public static class DebugConsoleManager
    {
        private static GameObject _consoleScriptTarget;

        /// <summary>
        /// Throws for a null console; otherwise the console's first child becomes the target for
        /// every command component.
        /// </summary>
        public static void Create(GameObject console)
        {
            if (console == null)
            {
                throw new Exception("DebugConsoleManager > debug console game object provided is null.");
            }

            _consoleScriptTarget = console.transform.GetChild(0).gameObject;

            if (_consoleScriptTarget == null)
            {
                throw new Exception("DebugConsoleManager > could not attach debug console scripts.");
            }

            AddComponents();
        }

        private static void AddComponents()
        {
            _consoleScriptTarget.AddComponent<EnableDailyRewardDebugCommand>();
            _consoleScriptTarget.AddComponent<FakeBonusNotificationDebugCommand>();
            _consoleScriptTarget.AddComponent<FakeDailyRewardDebugCommand>();
            _consoleScriptTarget.AddComponent<FakeInstantRewardDebugCommand>();
            _consoleScriptTarget.AddComponent<FakeTurboRewardDebugCommand>();
            _consoleScriptTarget.AddComponent<DeleteAllGameZipsDebugCommand>();
            _consoleScriptTarget.AddComponent<OpenSettingsDebugCommand>();
        }
    }
}
