/*
 * Base for tile factories. It loads a set of asset paths as one request and lets the subclass turn
 * the loaded objects into a tile. The outcome goes into a new promise that callers wait on.
 */
using System.Collections.Generic;
using System.Linq;
using SelneTia.JalraTo.Mvp.Views.Carousel;
using SelneTia.CyleBex.Core.Promises;
using SelneTia.CyleBex.DataContracts;
using SelneTia.JalraTo.Mvp.Models.Assets;
using UnityEngine;

namespace SelneTia.JalraTo.View.GameShowCase.Tiles
{
    public abstract class TileFactoryBase
    {
        protected IPromise<GameObject> Create(IAssetModel assetModel, ITileConfiguration tile, ShowCaseType showCaseType, IEnumerable<string> assetUrls)
        {
            var promise = new Promise<GameObject>();
            // The promise is returned before loading ends; load failures and progress are
            // forwarded to it unchanged.
            assetModel.LoadAsset<Object>(assetUrls, true, false)
                .Then(
                    loadedPrefabs =>
                    {
                        var createdTile = SetupCreatedTile(tile, showCaseType, loadedPrefabs);
                        // A null tile from SetupCreatedTile becomes a failure carrying a
                        // UnityException, so callers never receive a null tile.
                        if (createdTile != null)
                        {
                            promise.Dispatch(createdTile);
                        }
                        else
                        {
                            promise.ReportFail(new UnityException("TileFactoryBase Failed to create the tile asset from prefabs"));
                        }
                    })
                .Fail(exception => promise.ReportFail(exception))
                .Progress(progress => promise.ReportProgress(progress));
            return promise;
        }

        protected abstract GameObject SetupCreatedTile(ITileConfiguration tile, ShowCaseType showCaseType, List<UnityEngine.Object> resourcesLoaded);
        
        protected T GetFromList<T>(string name, List<UnityEngine.Object> objectsList) where T : UnityEngine.Object
        {
            // Matches exact object names and returns the first match that casts to T, or null.
            // With T as Object, as the tile factories use it, the first object of that name is
            // returned whatever its type.
            var objectsWithName = from s in objectsList where s.name == name select s;
            foreach (var s in objectsWithName)
            {
                T result = s as T;
                if (result != null)
                    return result;
            }

            return null;
        }

        
    }
}
