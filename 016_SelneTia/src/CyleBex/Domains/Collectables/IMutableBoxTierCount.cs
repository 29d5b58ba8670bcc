/*
 * Internal writable count with set, increment and a bool-returning decrement attempt.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    interface IMutableBoxTierCount : IBoxTierCount
    {
        void Update(int count);

        bool TryDecrement();
        void Increment();
    }
}
