/*
 * A count tied to an id, with an Updated event that carries an int.
 */
using System;

namespace SelneTia.CyleBex.Domains.Collectables
{
    public interface IBoxTierCount
    {
        event Action<int> Updated;

        int Id { get; }

        int Count { get; }

    }
}
