/*
 * Decides separately, for each tile configuration, whether it is shown and whether it is
 * preloaded.
 */
using SelneTia.CyleBex.DataContracts;

namespace SelneTia.JalraTo.Mvp.Views.Carousel.Tiles.Filters
{
    public interface ITileFilter
    {
        bool HasToBeShowed(ITileConfiguration tile);
        bool HasToBePreloaded(ITileConfiguration tile);
    }
}
