/*
 * Declares the collectables calls. Each takes an API token plus any album, tier or item ids, and
 * returns its typed response model as an IPromise.
 */
using System;
using System.Collections.Generic;
using SelneTia.CyleBex.Collectables.Model;
using SelneTia.CyleBex.Core.Promises;

namespace SelneTia.CyleBex.Collectables.Api
{
    public interface ICollectablesApi
    {
        /// <summary>
        /// Host and OverrideBasePath have setters, so they can be changed on an existing instance.
        /// </summary>
        String Host { get; set; }
        String OverrideBasePath { get; set; }

        IPromise<IBoxesResponse> GetBoxes(String apiToken, Int32 albumId);

        IPromise<ICollectablesResponse> GetCollectables(String apiToken);

        IPromise<IUserAlbumStatusesResponse> GetUserAlbumStatus(String apiToken, IEnumerable<Int32> albumIds);

        IPromise<IOpenedBoxResponse> OpenBox(String apiToken, Int32 albumId, Int32 tierId);

        IPromise<ITradeResultResponse> Trade(String apiToken, Int32 albumId);

        IPromise<IItemsStatusResponse> UpdateItems(String apiToken, Int32 albumId, IEnumerable<Int32> itemIds);
    }
}
