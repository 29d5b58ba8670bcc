/*
 * Result of opening a box: its album id, the items received, the new ones, and extra duplicate
 * points.
 */
namespace SelneTia.CyleBex.Domains.Collectables
{
    using System.Collections.Generic;

    public interface IOpenedBox
    {
        int AlbumId { get; }
        IEnumerable<IItem> NewItems { get; }
        IEnumerable<IItem> AllItems { get; }
        long AdditionalDuplicatePoints { get; }
    }
}
