/*
 * Tests the shared Logger singleton through the static Log helpers. A target added with a minimum
 * level receives only lines at or above it, and format arguments are applied only when given. The
 * buffered target keeps the lines it is sent, and a failed core assertion logs an Error and
 * returns instead of throwing.
 */
using System.Collections.Generic;
using SelneTia.CyleBex.Core.Logging;
using SelneTia.CyleBex.Infrastructure.Logging;
using Xunit;

namespace SelneTia.Tests.Core
{
    public class LoggingTests
    {
        /// <summary>
        /// Keeps "level message" pairs only from its own source and only when the timestamp is
        /// positive, so a line the logger did not stamp would be missed.
        /// </summary>
        private class RecordingTarget : ILogTarget
        {
            private readonly object _source;
            public readonly List<string> Lines = new List<string>();

            public RecordingTarget(object source)
            {
                _source = source;
            }

            public void Log(string message, LogLevel logLevel, object source = null, long timestamp = 0)
            {
                // The logger is shared by every test, so only this test's lines are kept.
                if (Equals(source, _source) && timestamp > 0)
                {
                    Lines.Add(logLevel + " " + message);
                }
            }
        }

        [Fact]
        public void LineReachesEveryTargetAtOrAboveItsLevel()
        {
            var source = new object();
            var all = new RecordingTarget(source);
            var warnings = new RecordingTarget(source);
            Logger.Instance.AddLogTarget(all);
            Logger.Instance.AddLogTarget(warnings, LogLevel.Warn);

            Log.Debug(source, "debug {0}", 1);
            Log.Info(source, "info");
            Log.Warn(source, "warn {0} {1}", "a", 2);
            // No arguments are passed, so the braces are expected back literally rather than
            // treated as a format placeholder.
            Log.Error(source, "error {not a placeholder}");
            Log.Fatal(source, "fatal");

            Assert.Equal(new[] { "Debug debug 1", "Info info", "Warn warn a 2", "Error error {not a placeholder}", "Fatal fatal" }, all.Lines);
            Assert.Equal(new[] { "Warn warn a 2", "Error error {not a placeholder}", "Fatal fatal" }, warnings.Lines);
        }

        [Fact]
        public void BufferedTargetKeepsTheLinesTheLoggerSends()
        {
            // As CoreTechLoggerComponent.StartupLogger joins it.
            Logger.Instance.AddLogTarget(BufferedLogTarget.Instance);

            Log.Info(this, "buffered line {0}", 42);

            Assert.Contains("buffered line 42", BufferedLogTarget.Buffer);
        }

        [Fact]
        public void FailedAssertionLogsAnErrorAndGoesOn()
        {
            // The core assertion class logs with its type's Name string as source, so the target
            // is keyed on that string.
            var target = new RecordingTarget(typeof(SelneTia.CyleBex.Core.Assertions.Assert).Name);
            Logger.Instance.AddLogTarget(target, LogLevel.Error);

            // IsNotEqual(0, 0) fails and logs once; IsNotEqual(0, 1) passes and logs nothing,
            // giving exactly one line.
            SelneTia.CyleBex.Core.Assertions.Assert.IsNotEqual(0, 0);
            SelneTia.CyleBex.Core.Assertions.Assert.IsNotEqual(0, 1);

            Assert.Equal(new[] { "Error Assertion failed: Expected anything but 0" }, target.Lines);
        }
    }
}
