/*
 * Checks the transactional file built by FileFactory and the retry and escalation policies. The
 * policies exist in both the Core and the Infrastructure namespaces, and the tests check the two
 * versions side by side for the same results.
 */
using System;
using System.IO;
using SelneTia.CyleBex.Infrastructure.FileSystem;
using Xunit;
using CorePolicies = SelneTia.CyleBex.Core.Policies.Reconnect;
using InfraPolicies = SelneTia.CyleBex.Infrastructure.Reconnect;

namespace SelneTia.Tests.Infrastructure
{
    public class StorageAndReconnectTests
    {
        [Fact]
        public void TransactionalFileKeepsLastGoodContentThroughFailedAndInterruptedWrites()
        {
            // A unique root folder, deleted in the finally block whatever the outcome.
            var root = Path.Combine(Path.GetTempPath(), "selnetia-" + Guid.NewGuid().ToString("N"));
            try
            {
                var factory = new FileFactory();
                var file = factory.CreateTransactionalFile(root, "store/data.json");
                file.Write("v1");
                // The ".bak" file that sits beside the data file during a write.
                var backup = file.FullPath + ".bak";

                // A write that throws is rolled back and leaves no backup behind.
                Assert.Throws<ArgumentNullException>(() => file.Write((byte[]) null));
                Assert.Equal("v1", file.ReadAsString());
                Assert.False(File.Exists(backup));

                // A write cut short (backup taken, file torn) is undone when the file is next opened.
                file.Write("v2");
                // Copying the good content to the backup and then tearing the file reproduces a
                // write that stopped halfway.
                File.Copy(file.FullPath, backup);
                File.WriteAllText(file.FullPath, "{\"tor");
                // Reopening through the factory restores the content from the backup and removes
                // the backup.
                var reopened = factory.CreateTransactionalFile(root, "store/data.json");
                Assert.Equal("v2", reopened.ReadAsString());
                Assert.False(File.Exists(backup));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void EscalationDoublesFromTheBaseUntilTheClamp()
        {
            // With base 1.5 and clamp 4: retry 1 gives 1.5 s, retry 2 gives 3, and retry 4 gives
            // 1.5 × 2³ = 12. Retry 7 is clamped to 4, so it also gives 12. Retries 0 and -1 give
            // 0.
            int[] retries = { -1, 0, 1, 2, 4, 7 };
            double[] seconds = { 0, 0, 1.5, 3, 12, 12 };
            var core = new CorePolicies.ExponentialEscalationStrategy(1.5, 4);
            var infra = new InfraPolicies.ExponentialEscalationStrategy(1.5, 4);
            for (var i = 0; i < retries.Length; i++)
            {
                Assert.Equal(seconds[i], core.TimeForRetry(retries[i]).TotalSeconds);
                Assert.Equal(seconds[i], infra.TimeForRetry(retries[i]).TotalSeconds);
            }
            // The uniform strategy returns the same span for any retry number.
            Assert.Equal(TimeSpan.FromSeconds(2), new CorePolicies.UniformEscalationStrategy(TimeSpan.FromSeconds(2)).TimeForRetry(9));
        }

        [Fact]
        public void RetryStrategiesStopAtTheirLimit()
        {
            // The limit is inclusive: with a limit of 3, retry 3 is allowed and retry 4 is
            // refused.
            CorePolicies.IRetryStrategy coreMax = new CorePolicies.MaxRetriesStrategy(3);
            InfraPolicies.IRetryStrategy infraMax = new InfraPolicies.MaxRetriesStrategy(3);
            Assert.True(coreMax.ShouldRetry(3) && infraMax.ShouldRetry(3));
            Assert.False(coreMax.ShouldRetry(4) || infraMax.ShouldRetry(4));
            // NoRetries refuses even retry 0, and InfiniteRetries still allows int.MaxValue.
            Assert.False(new CorePolicies.NoRetriesStrategy().ShouldRetry(0) || new InfraPolicies.NoRetriesStrategy().ShouldRetry(0));
            Assert.True(new CorePolicies.InfiniteRetriesStrategy().ShouldRetry(int.MaxValue) && new InfraPolicies.InfiniteRetriesStrategy().ShouldRetry(int.MaxValue));
        }
    }
}
