/*
 * Exposes the application's required-version data and opens its upgrade URL; GoToUpgradeUrlLink
 * needs that property to hold a value.
 */
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;
using UnityEngine.Scripting;

namespace SelneTia.JalraTo.View.ForcedUpdate
{
    public class ForcedUpdatePresenter : PresenterBehaviour
    {
        public BindableProperty<IVersionControl> VersionControl
        {
            get { return ApplicationModel.NewVersionRequired; }
        }

        public void GoToUpgradeUrlLink()
        {
            UnityEngine.Application.OpenURL(VersionControl.Value.UpgradeUrl);
        }
    }
}
