using SelneTia.Framework.Mvp.Models.LiveOps;
using UnityEngine;

namespace SelneTia.Framework.Mvp.Models.Crms.Data
{
    /// <summary>
    /// ICrmTile is responsible for being a bridge between the visual representation of a <see cref="CrmTileController"/>'s
    /// <see cref="ICrmTile"/> and a one-size-fits-all interface that we can use for any generic use-case (i.e. <see cref="ILiveOpsItem"/>)
    /// </summary>
    public interface ICrmTile : ILiveOpsItem
    {
        /// <summary>
        /// Id is a string, the same key type that ICrmTileModel uses for tiles.
        /// </summary>
        string Id { get; }
        Texture TileImage { get; }

        /// <summary>
        /// These are the tile's own show and click entry points, next to the generic ILiveOpsItem
        /// ones.
        /// </summary>
        void ShowTile();
        void ClickTile();
    }
}
