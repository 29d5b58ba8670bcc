/*
 * Adds a typed Value to IRecurringReward, its type chosen by the implementer.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface IRecurringReward<T> : IRecurringReward
    {
        T Value { get; }
    }
}
