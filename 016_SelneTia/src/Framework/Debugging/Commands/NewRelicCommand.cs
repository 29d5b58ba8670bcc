using System;
using SelneTia.Framework.Mvp.Models.Application.Impl;
using Selderen.CommandHandlerSystem;

namespace SelneTia.Framework.Debugging.Commands
{
    /// <summary>
    /// Console commands that raise a test crash, an exception and a network failure for crash
    /// reporting.
    /// </summary>
    public class NewRelicCommand : DebugCommand
    {
        [CommandHandler(Group = "NewRelic", Description = "Causes an application crash")]
        public void TestNewRelicApplicationCrash()
        {
            // Adds the UTC time to the message so each test crash can be told apart from the
            // others.
            NewRelicAgent.CrashNow("Test crash " + DateTime.UtcNow.ToString());
        }

        [CommandHandler(Group = "NewRelic", Description = "Causes an unknown exception")]
        public void TestNewRelicException()
        {
            // Returns without doing anything when there is no core context, because no reporter
            // can be reached.
            if (ApplicationConfigurationStorage.Instance.CoreTechContext == null)
            {
                return;
            }

            var e = new Exception("Test new relic exception");
            // Records the exception event before throwing, so it is reported even if the thrown
            // exception is never caught and logged. The exception has no stack trace before it is
            // thrown, so the event takes the stack of this call.
            ApplicationConfigurationStorage.Instance.CoreTechContext.NewRelic.RecordExceptionEvent(e.Message, Environment.StackTrace);
            throw e;
        }

        [CommandHandler(Group = "NewRelic", Description = "Logs a network failure in New Relic")]
        public void TestNewRelicNetworkError()
        {
            if (ApplicationConfigurationStorage.Instance.CoreTechContext == null)
            {
                return;
            }

            // Sends a made-up 404 failure on a POST to a test URL, with a fresh Timer for the
            // timing.
            ApplicationConfigurationStorage.Instance.CoreTechContext.NewRelic.NoticeNetworkFailure("http://test-url.com", "POST", new Timer(), 404L, "Testing network failure");
        }
    }
}
