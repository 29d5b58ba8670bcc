/*
 * Loads the cabinet configurator asset through the asset model. Success, failure and progress are
 * relayed into a new promise that the caller owns.
 */
using SelneTia.CyleBex.Core.Promises;
using SelneTia.JalraTo.Mvp.Models.Assets;
using UnityEngine;

namespace SelneTia.JalraTo.Views
{
    public class CabinetConfiguratorLoader
    {
        private const string _cabinetConfiguratorPath = "gametiles/CabinetConfigurator";

        public IPromise<Object> Load(IAssetModel assetModel)
        {
            // A new promise is returned at once and settled later by the asset model's callbacks.
            var outcome = new Promise<Object>();

            assetModel.
                LoadAsset<Object>(_cabinetConfiguratorPath, true, true).
                Then(asset => outcome.Dispatch(asset)).
                Fail(error => outcome.ReportFail(error)).
                Progress(progress => outcome.ReportProgress(progress));

            return outcome;
        }
    }
}
