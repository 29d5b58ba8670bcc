/*
 * Defines the shared shape of requirements. A non-generic base holds the requirement type and
 * comparison operator, and a generic base adds typed first and second targets and parses the
 * operator from JSON. Subclasses pass their type to the constructor and call base.Read before
 * reading their own targets.
 */
using System;
using CodeTitans.JSon;

namespace SelneTia.CyleBex.DataContracts.Impl
{
    internal abstract class Requirement
    {
        public RequirementType Type { get; protected set; }

        public RelationalOperator RelationalOperator { get; protected set; }
    }

    internal abstract class Requirement<T> : Requirement, IRequirement<T>, IJSonReadable where T : IComparable
    {
        public T Target { get; protected set; }

        public T SecondTarget { get; protected set; }

        public Requirement(RequirementType type = RequirementType.Default)
        {
            Type = type;
        }

        public virtual void Read(IJSonObject input)
        {
            const string relationalOperatorKey = "relational_operator";

            if (input.Contains(relationalOperatorKey))
            {
                var relationalOperator = input[relationalOperatorKey].StringValue;
                // Only the listed spellings are recognised, and ">=" and "=>" both mean
                // greater-or-equal. Any other string, or a missing key, leaves RelationalOperator
                // at its default enum value.
                switch (relationalOperator)
                {
                    case "==": RelationalOperator = RelationalOperator.IsEquals; break;
                    case "!=": RelationalOperator = RelationalOperator.IsNotEquals; break;
                    case ">": RelationalOperator = RelationalOperator.GreaterThan; break;
                    case "<": RelationalOperator = RelationalOperator.LessThan; break;
                    case ">=": case "=>": RelationalOperator = RelationalOperator.GreaterThanOrEquals; break;
                    case "<=": RelationalOperator = RelationalOperator.LessThanOrEquals; break;
                    case "BETWEEN": RelationalOperator = RelationalOperator.Between; break;
                }
            }
        }
    }
}
