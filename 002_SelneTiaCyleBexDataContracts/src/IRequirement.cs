/*
 * A requirement names its type and a relational operator; the generic form adds Target and
 * SecondTarget, whose IComparable constraint lets values be ordered against them.
 */
using SelneTia.CyleBex.DataContracts.Impl;

namespace SelneTia.CyleBex.DataContracts
{
    public interface IRequirement
    {
        RequirementType Type { get; }

        RelationalOperator RelationalOperator { get; }
    }

    public interface IRequirement<T> : IRequirement
        where T : System.IComparable
    {
        T Target { get; }
        T SecondTarget { get; }
    }
}
