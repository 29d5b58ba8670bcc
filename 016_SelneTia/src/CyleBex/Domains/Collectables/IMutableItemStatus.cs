/*
 * Internal writable item status whose state is set through Update.
 */
using SelneTia.CyleBex.Collectables.Model;

namespace SelneTia.CyleBex.Domains.Collectables
{

    interface IMutableItemStatus : IItemStatus
    {
        void Update(ItemState state);
    }
}
