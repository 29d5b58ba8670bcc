/*
 * Base for debug commands: on Awake its CommandHandler methods are registered and on OnDestroy
 * they are unregistered, and subclasses get a state-machine dispatcher, a model locator and a data
 * router. The dispatcher and locator are static and found by scene search on first use, so all
 * debug commands share them; the router is looked up per instance. Dispatch and Back simply
 * forward to the dispatcher.
 */
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Integration.Routing;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.VisualStateMachine;
// The scene's state machine is JalraTo's (the Framework copy is not in any scene).
using Dispatcher = SelneTia.JalraTo.VisualStateMachine.Dispatcher;

using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.Framework.Debug
{
    public abstract class DebugBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Shared by every subclass; filled by the first property read that finds one.
        /// </summary>
        private static Dispatcher _dispatcher;
        private static IModelLocator _locator;
        /// <summary>
        /// Per instance, since it is searched on this object and its children.
        /// </summary>
        private DataRouterComponent _routerCache;

        protected Dispatcher Dispatcher
        {
            get
            {
                if (_dispatcher == null)
                {
                    _dispatcher = FindObjectOfType<Dispatcher>();
                }
                return _dispatcher;
            }
        }

        protected IModelLocator Locator
        {
            get
            {
                if (_locator == null)
                {
                    _locator = FindObjectOfType<SelneTia.JalraTo.Mvp.Models.ApplicationModelLocator>();
                }
                return _locator;
            }
        }

        protected DataRouterComponent Router
        {
            get
            {
                if (_routerCache == null)
                {
                    _routerCache = GetComponentInChildren<DataRouterComponent>();
                }
                return _routerCache;
            }
        }

        protected virtual void Dispatch<TTrigger>(TTrigger trigger, object payload = null)
             where TTrigger : struct, IConvertible
        {
            Dispatcher.Dispatch(trigger, payload);
        }

        protected void Back<TTrigger>() where TTrigger : struct, IConvertible
        {
            Dispatcher.Back<TTrigger>();
        }

        private void Awake()
        {
            // Awake runs once the GameObject is active even when this component is disabled, so
            // the commands register either way.
            CommandHandlers.RegisterCommandHandlers(this);
        }

        private void OnDestroy()
        {
            CommandHandlers.UnregisterCommandHandlers(this);
        }

        /// <summary>
        /// Builds and returns a new two-element array of the strings "true" and "false" on each
        /// call.
        /// </summary>
        protected static IEnumerable<string> BooleanAutocomplete()
        {
            return new[] { "true", "false" };
        }
    }
}
