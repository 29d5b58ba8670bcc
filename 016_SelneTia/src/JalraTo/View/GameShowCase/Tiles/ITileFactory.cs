/*
 * Tile creation contract. Creates tells whether this factory handles a tile, and HasToBeShowed
 * whether the tile is shown. Create builds the tile's GameObject asynchronously for a given
 * showcase type.
 */
using SelneTia.JalraTo.Mvp.Presenters;
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;


namespace SelneTia.JalraTo.View.GameShowCase.Tiles
{
    public interface ITileFactory
    {
        IPromise<UnityEngine.GameObject> Create(IAssetModel assetModel, ITileConfiguration tile, ShowCaseType showCaseType);

        bool Creates(ITileConfiguration tile);

        bool HasToBeShowed(ITileConfiguration tile);
    }
}
