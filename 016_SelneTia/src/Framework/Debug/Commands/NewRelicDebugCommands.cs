/*
 * Debug commands that cause failures for the NewRelic integration to observe: running out of
 * memory, an unhandled exception, and a reported network failure.
 */
namespace SelneTia.Framework.Debug.Commands
{
    using System;
    using System.Collections.Generic;
    using SelneTia.CyleBex.Integration.NewRelic;
    using Selderen.CommandHandlerSystem;

    public class NewRelicDebugCommands : DebugBehaviour
    {
        [CommandHandler(Description = "Test application crash")]
        public void TestApplicationCrash()
        {
            FillMemory();
        }

        /// <summary>
        /// Allocates 1 MiB arrays (1048576 bytes) without end and keeps each one in the list, so
        /// none can be collected. The loop has no exit, so the method ends only when an allocation
        /// fails.
        /// </summary>
        private void FillMemory()
        {
            var lst = new List<byte[]>();

            while (true)
            {
                var b = new byte[1048576];
                lst.Add(b);
            }
            // ReSharper disable once FunctionNeverReturns
        }

        [CommandHandler(Description = "Test unhandled exception")]
        public void TestException()
        {
            throw new Exception("Test new relic exception");
        }

        [CommandHandler(Description = "Test network error")]
        public void TestNetworkError()
        {
            // Reports a made-up 404 POST failure against a test URL to the NewRelic component,
            // passing a newly created Timer.
            Locator.GetCoreTechComponent<NewRelicComponent>().NoticeNetworkFailure(
                "http://test-url.com", "POST", new Timer(), 404, "Testing network failure");
        }
    }
}
