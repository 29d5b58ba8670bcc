/*
 * Internal writable box tier, refreshed from an IBoxTierConfiguration object.
 */
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables
{

    interface IMutableBoxTier : IBoxTier
    {
        void Update(IBoxTierConfiguration data);
    }
}
