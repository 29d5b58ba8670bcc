/*
 * Claims log messages that match an ignore table, and sets the asset scheduler's Error flag when
 * it does. Each key is a substring to look for. A null value means any message containing the key
 * matches, while a list names extra substrings that exempt the message from that key.
 */
using System.Collections.Generic;
using SelneTia.JalraTo.Mvp.Models.Assets;
using SelneTia.JalraTo.Mvp.Models.Assets.Bundle;
using UnityEngine;

namespace SelneTia.JalraTo.Mvp.Components.ErrorHandlers
{
    public class IgnoredApplicationErrorsHandler : IErrorHandler
    {
        private readonly IAssetModel _assetModel;

        /// <summary>
        /// A message containing both "AssetLoadGroupException" and "DeviceStorageFull" is exempted
        /// by the sub-rule; matching no other key, it returns false. "AssetLoadGroupException" with
        /// a timeout returns true, and so does any message containing "DownloadRetryException".
        /// </summary>
        private IDictionary<string, IList<string>> _applicationErrorToIgnore =
            new Dictionary<string, IList<string>>
            {
                {
                    "AssetLoadGroupException", new List<string>
                    {
                        "DeviceStorageFull"
                    }
                },
                {
                    "DownloadTileAnalytics", null
                },
                {
                    "DownloadRetryException", null
                }
            };

        public IgnoredApplicationErrorsHandler(IAssetModel assetModel)
        {
            _assetModel = assetModel;
        }

        private bool ErrorInDictionaryAndNotInList(string logMessage, IDictionary<string, IList<string>> dictionary)
        {
            foreach (var applicationErrorToIgnore in dictionary)
            {
                if (logMessage.Contains(applicationErrorToIgnore.Key))
                {
                    // If has subrules
                    if (applicationErrorToIgnore.Value != null)
                    {
                        var isBypass = false;
                        // check subrules
                        foreach (string errorResult in applicationErrorToIgnore.Value)
                        {
                            if (logMessage.Contains(errorResult))
                            {
                                UnityEngine.Debug.LogFormat(
                                    "-----> ApplicationErrorToIgnore > bypass as fulfils contains: \"{0}\" + \"{1}\"",
                                    applicationErrorToIgnore.Key, errorResult);
                                isBypass = true;
                                // This break ends only the sub-rule loop; the outer loop still
                                // tests the remaining keys.
                                break;
                            }
                        }

                        if (!isBypass)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool Evaluate(string error)
        {
            var errorFetched =  ErrorInDictionaryAndNotInList(error, _applicationErrorToIgnore);
            if (errorFetched)
            {
                // Only sets the Error flag; nothing in this class clears it.
                _assetModel.SchedulerSetFlag(AssetBundleScheduleFlags.Error);
            }
            
            return errorFetched;
        }
    }
}
