/*
 * Finds the first A/B test whose ExperimentName equals the given name, or null when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.ABTesting
{
    public static class ABTestExtensions
    {
        public static IAbTest Get(this IEnumerable<IAbTest> tests, string name)
        {
            return tests.FirstOrDefault(test => test.ExperimentName == name);
        }
    }
}
