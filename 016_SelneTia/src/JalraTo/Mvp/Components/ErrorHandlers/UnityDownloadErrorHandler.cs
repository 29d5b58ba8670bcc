/*
 * Claims messages about a full database or disk, or about a failed AssetBundle decompression. It
 * then raises the DeviceStorageFull asset error with RestartApplication as its callback.
 */
using System;
using System.Collections.Generic;
using SelneTia.Framework.Mvp.Models.Application;
using SelneTia.Framework.Mvp.Models.Errors;

namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public class UnityDownloadErrorHandler : AbstractErrorHandler
    {
        private readonly IApplicationModel _applicationModel;

        /// <summary>
        /// The decompression text is also in the lists of both AssetBundle handlers, so such a
        /// message matches all three.
        /// </summary>
        private readonly IList<string> _unityDownloadErrorMessage = new List<string>
        {
            "database or disk is full",
            "Failed to decompress data for the AssetBundle"
        };

        public UnityDownloadErrorHandler(IApplicationModel applicationModel, Action<Error, bool> throwErrorAction) : base(throwErrorAction)
        {
            _applicationModel = applicationModel;
        }

        protected override IList<string> ValidErrorMessages
        {
            get { return _unityDownloadErrorMessage; }
        }

        protected override void HandleError(string error)
        {
            ThrowErrorAction(
                Framework.Mvp.Models.Errors.AssetError.DeviceStorageFull.WithCallBack(_applicationModel.RestartApplication, false), true);
        }
    }
}
