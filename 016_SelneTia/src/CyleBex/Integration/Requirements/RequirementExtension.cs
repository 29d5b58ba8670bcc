/*
 * Tests a value against a requirement's target with the requirement's relational operator, after
 * checking that the requirement is non-null and, for Between, that its range is ordered.
 */
using System;
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.CyleBex.Integration.Requirements
{
    public static class RequirementExtension
    {
        public static bool MeetsRequirement<T>(this IRequirement<T> requirement, T value) where T : IComparable
        {
            ValidateRequirement(requirement);
            
            // The sign is that of Target compared with value, so each case reads with Target on
            // the left: GreaterThan is true when Target is above value, e.g. Target 10 and value 7
            // give true.
            int comparisonResult = requirement.Target.CompareTo(value);
            switch (requirement.RelationalOperator)
            {
                case RelationalOperator.GreaterThanOrEquals:
                    return comparisonResult > 0 || comparisonResult == 0;
                case RelationalOperator.LessThanOrEquals:
                    return comparisonResult < 0 || comparisonResult == 0;
                case RelationalOperator.GreaterThan:
                    return comparisonResult > 0;
                case RelationalOperator.LessThan:
                    return comparisonResult < 0;
                case RelationalOperator.IsEquals:
                    return comparisonResult == 0;
                case RelationalOperator.IsNotEquals:
                    return comparisonResult != 0;
                // Inclusive range: Target 5 and SecondTarget 10 accept 5 through 10; value 7 gives
                // 5 vs 7 ≤ 0 and 10 vs 7 ≥ 0.
                case RelationalOperator.Between:
                    return comparisonResult <= 0 && requirement.SecondTarget.CompareTo(value) >= 0;
                // Operators not listed never match.
                default:
                    return false;
            }
        }

        private static void ValidateRequirement<T>(IRequirement<T> requirement) where T : IComparable
        {
            if (requirement is null)
            {
                throw new ArgumentNullException(nameof(requirement));
            }
            
            switch (requirement.RelationalOperator)
            {
                case RelationalOperator.Between:
                    // Equal targets are allowed, giving a one-value range; a SecondTarget below
                    // Target throws.
                    if (requirement.SecondTarget.CompareTo(requirement.Target) < 0)
                    {
                        throw new ArgumentException($"requirement.SecondTarget is invalid: {requirement.SecondTarget}; First target: {requirement.Target}");
                    }
                    break;
            }
        }
    }
}
