using System;
using System.Collections;
using System.Reflection;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Context;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using SelneTia.CyleBex.Infrastructure.Networking.WebClient;
using SelneTia.CyleBex.Infrastructure.Routing;
using SelneTia.CyleBex.Integration.Logging;
using SelneTia.Framework.Mvp.Models.Application.Impl;

namespace SelneTia.Tests
{
    /// <summary>
    /// The program keeps one locator (presenters', views', scene commands'), dispatcher,
    /// configuration, console command list, engine game, network state
    /// (the initial loader marks it down and pings on its own scene's scheduler), count of requests
    /// in flight (a request stopped by Engine.Reset keeps its slot) and data router table a process,
    /// in statics that outlive Engine.Reset (the presenters hold the locator as an interface, so a
    /// destroyed one still reads as set). Every test that builds the main scene, a locator or a
    /// backend context calls Forget in its constructor and Dispose, as a new process would start.
    /// </summary>
    internal static class ProcessStatics
    {
        public static void Forget()
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            typeof(SelneTia.Framework.Mvp.PresenterBehaviour).GetField("_locator", flags).SetValue(null, null);
            typeof(SelneTia.Framework.Mvp.PresenterBehaviour).GetField("_dispatcherCache", flags).SetValue(null, null);
            typeof(SelneTia.JalraTo.Mvp.Presenters.PresenterBehaviour).GetField("_locator", flags).SetValue(null, null);
            typeof(SelneTia.JalraTo.Mvp.Presenters.PresenterBehaviour).GetField("dispatcherCache", flags).SetValue(null, null);
            typeof(SelneTia.JalraTo.Mvp.Views.BasicViewBehaviour).GetField("_locator", flags).SetValue(null, null);
            typeof(SelneTia.Framework.Mvp.BasicViewBehaviour).GetField("_locator", flags).SetValue(null, null);
            typeof(SelneTia.JalraTo.VisualStateMachine.Connections.StateConnectionBehaviour).GetField("_locator", flags).SetValue(null, null);
            typeof(SelneTia.Framework.Debug.DebugBehaviour).GetField("_locator", flags).SetValue(null, null);
            typeof(SelneTia.Framework.Debug.DebugBehaviour).GetField("_dispatcher", flags).SetValue(null, null);
            // The payments keep one app store a process.
            typeof(SelneTia.CyleBex.Infrastructure.Payments.Factory).GetProperty("AppStore").SetValue(null, null);
            typeof(ApplicationConfigurationStorage).GetField("_instance", flags).SetValue(null, null);
            typeof(PingConnectivity).GetField("_instance", flags).SetValue(null, null);
            // The collectables service is made once a process, on the first backend context.
            typeof(SelneTia.CyleBex.Integration.Collectables.CollectablesServiceFactory).GetField("_instance", flags).SetValue(null, null);
            typeof(UnityWebRequestExtension).GetField("_current", flags).SetValue(null, 0);
            // The bundle scheduler's inventory is made once a process, from the build's bundle settings.
            typeof(SelneTia.JalraTo.DataStrutures.AssetBundleInventory).GetField("_instance", flags).SetValue(null, null);
            ((IList)typeof(CommandHandlers).GetField("_commands", flags).GetValue(null)).Clear();
            // The engine's one game and its input switch: a game a test left running is made anew
            // (after the component's own, as the newest game is the one the engine calls back).
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrorex.Gdk.GdkComponent).TypeHandle);
            typeof(Elrorex.Gdk.GdkComponent).GetField("Game", flags).SetValue(null, new Elrorex.Gdk.GdkGame());
            typeof(Elrorex.Gdk.GdkComponent).GetField("_isInputEnabled", flags).SetValue(null, false);
            // Errors logged for the server wait in statics too, for an initialized Atlas client (a
            // flag never cleared), one request at a time.
            typeof(ErrorLoggingService).GetField("_currentLogRequest", flags).SetValue(null, null);
            var errors = typeof(ErrorLoggingService).GetField("_logQueue", flags).GetValue(null);
            errors.GetType().GetMethod("Clear").Invoke(errors, null);
            typeof(CoreTechContext).Assembly.GetType("SelneTia.CyleBex.Integration.Atlas.Impl.AtlasService").GetProperty("IsClientInitialized").SetValue(null, false);

            // The data router's table is static too: handlers of scene objects Engine.Reset
            // destroyed, of the models of a destroyed locator, and of the services of the destroyed
            // backend context (its jackpots would tick a destroyed lobby's tickers) would throw when
            // the next test's context publishes (and its init would never settle). Those go; the
            // others (the process-wide ones) stay.
            const BindingFlags fields = BindingFlags.Instance | BindingFlags.NonPublic;
            var routers = typeof(CoreTechContext).Assembly.GetType("SelneTia.CyleBex.Integration.Routing.Impl.DataRouterService").GetField("Routers", flags).GetValue(null);
            foreach (var router in new ArrayList(((IDictionary)typeof(RouterCollection).GetField("_collection", fields).GetValue(routers)).Values))
            {
                DropDestroyed(router.GetType().GetField("Actions", fields), router);
            }
            // So is the log's: the error watcher of a destroyed scene would take the next test's
            // logged errors for its own.
            DropDestroyed(typeof(UnityEngine.Application).GetField("logMessageReceived", flags), null);
        }

        // Takes the handlers of destroyed owners off a delegate field.
        private static void DropDestroyed(FieldInfo field, object owner)
        {
            var handlers = (Delegate)field.GetValue(owner);
            foreach (var handler in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
            {
                if (Destroyed(handler.Target))
                {
                    field.SetValue(owner, Delegate.Remove((Delegate)field.GetValue(owner), handler));
                }
            }
        }

        private static bool Destroyed(object owner)
        {
            if (owner != null && ("" + owner.GetType().Namespace).StartsWith("SelneTia.CyleBex.Integration.", StringComparison.Ordinal) && owner.GetType().Name.EndsWith("Service", StringComparison.Ordinal))
            {
                return true;
            }
            var model = owner as SelneTia.Framework.Mvp.Model;
            if (model != null)
            {
                owner = typeof(SelneTia.Framework.Mvp.Model).GetProperty("ModelLocator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(model)
                    ?? typeof(SelneTia.Framework.Mvp.Model).GetField("Locator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(model);
            }
            var unityObject = owner as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }
    }
}
