/*
 * Composite tile factory: other factories are registered in order. Create hands a tile to the
 * first one whose Creates accepts it and returns null when none does. HasToBeShowed is true as
 * soon as any registered factory says so.
 */
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;
using System.Collections.Generic;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase.Tiles
{
    public class TileFactory : ITileFactory
    {
        List<ITileFactory> _factories = new List<ITileFactory>();

        public IPromise<GameObject> Create(IAssetModel assetModel, ITileConfiguration tile, ShowCaseType showCaseType)
        {
            IPromise<GameObject> promise = null;
            // Registration order matters: when several factories accept a tile, the earliest one
            // registered builds it.
            foreach (var factory in _factories)
            {
                if (factory.Creates(tile))
                {
                    promise = factory.Create(assetModel, tile, showCaseType);
                    break;
                }
            }
            return promise;
        }

        public bool HasToBeShowed(ITileConfiguration tile)
        {
            foreach (var factory in _factories)
            {
                if (factory.HasToBeShowed(tile))
                    return true;
            }
            return false;
        }

        public bool Creates(ITileConfiguration tile)
        {
            // Accepts any non-null tile without asking the registered factories, so Create can
            // still return null.
            return (tile != null);
        }

        public void Register(ITileFactory factory)
        {
            _factories.Add(factory);
        }
    }
}
