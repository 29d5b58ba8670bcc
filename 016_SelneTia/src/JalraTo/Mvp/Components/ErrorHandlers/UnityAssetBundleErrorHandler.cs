/*
 * Claims messages containing any of the listed Unity error texts. It keeps the asset scheduler's
 * Error flag in step with the latest message evaluated.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;

namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public class UnityAssetBundleErrorHandler : AbstractErrorHandler
    {
        private readonly IAssetModel _assetModel;

        private readonly IList<string> _unityErrorMessages = new List<string>
        {
            "Unable to open archive file for writing",
            "Failed to decompress data for the AssetBundle",
            "Unable to move cache folder",
            "Couldn't move cache data",
            "You are trying to load data from a www stream which had the following error when downloading.",
            "Stale touch detected!",
            "coroutine->IsInList()",
            "UnityEditor.AsyncHTTPClient:Done(State, Int32)",
            "Assertion failed on expression"
        };

        /// <summary>
        /// base() leaves ThrowErrorAction null, and this handler never calls it.
        /// </summary>
        public UnityAssetBundleErrorHandler(IAssetModel assetModel) : base()
        {
        _assetModel = assetModel;
        }

        /// <summary>
        /// The base Evaluate calls this before matching, so every evaluated message first clears
        /// Error. A match sets it again in HandleError; a miss leaves it cleared.
        /// </summary>
        protected override void Reset()
        {
            _assetModel.SchedulerClearFlag(AssetBundleScheduleFlags.Error);
        }

        protected override IList<string> ValidErrorMessages
        {
            get { return _unityErrorMessages; }
        }

        protected override void HandleError(string error)
        {
            _assetModel.SchedulerSetFlag(AssetBundleScheduleFlags.Error);
        }
    }
}
