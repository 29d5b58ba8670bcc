using System.Collections;
using System.Reflection;
using Selderen.CommandHandlerSystem;
using SelneTia.CyleBex.Infrastructure.Networking.Reachability.Impl;
using SelneTia.Framework.Mvp.Models.Application.Impl;

namespace SelneTia.Tests
{
    /// <summary>
    /// The program keeps one locator, dispatcher, configuration, console command list and network
    /// state (the initial loader marks it down and pings on its own scene's scheduler) a process, in
    /// statics that outlive Engine.Reset (the presenters hold the locator as an interface, so a
    /// destroyed one still reads as set). Every test that builds the main scene or a locator calls
    /// Forget in its constructor and Dispose, so its scene starts them anew, as a new process would.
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
            typeof(ApplicationConfigurationStorage).GetField("_instance", flags).SetValue(null, null);
            typeof(PingConnectivity).GetField("_instance", flags).SetValue(null, null);
            ((IList)typeof(CommandHandlers).GetField("_commands", flags).GetValue(null)).Clear();
        }
    }
}
