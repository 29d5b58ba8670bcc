/*
 * Claims messages with known AssetBundle failure text and raises the framework's GenericError. The
 * error's callback restarts the application through IApplicationModel.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public class UnityInternalAssetBundleErrorHandler : AbstractErrorHandler
    {
        private readonly IApplicationModel _applicationModel;

        /// <summary>
        /// Matching is by substring, so any message that merely contains one of these phrases
        /// counts, whatever text surrounds it.
        /// </summary>
        private readonly IList<string> _commonAssetBundleErrorMessages = new List<string>
        {
            "DownloadHandlerAssetBundle is null",
            "Unable to open archive file for writing",
            "Failed to decompress data for the AssetBundle",
            "Unable to move cache folder",
            "Couldn't move cache data",
            "AssetBundle with the same files is already loaded."
        };

        public UnityInternalAssetBundleErrorHandler(IApplicationModel applicationModel, Action<Error, bool> throwErrorAction) : base(throwErrorAction)
        {
            _applicationModel = applicationModel;
        }


        protected override IList<string> ValidErrorMessages
        {
            get { return _commonAssetBundleErrorMessages; }
        }

        protected override void HandleError(string error)
        {
            ThrowErrorAction(Error.GenericError.WithCallBack(_applicationModel.RestartApplication, false), true);
        }
    }
}
