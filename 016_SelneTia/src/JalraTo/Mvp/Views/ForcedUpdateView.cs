/*
 * Shows the presenter's version message when enabled and, on the update button, plays a click and
 * asks the presenter to open the upgrade link.
 */
using SelneTia.JalraTo.View.ForcedUpdate;
using SelneTia.Framework.Audio;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Mvp.Views;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    public class ForcedUpdateView : Framework.Mvp.ViewBehaviour<ForcedUpdatePresenter>
    {
        public Text message;

        public Button ButtonUpdate;

        private string _upgradeUrl;

        void OnEnable()
        {
            ButtonUpdate.onClick.AddListener(GoToUpgradeUrlLink);
            // The message is read once per enable, so later changes to VersionControl are not
            // shown until the view is enabled again.
            message.text = Presenter.VersionControl.Value.Message;
        }

        public void GoToUpgradeUrlLink()
        {
            PlayClip("Button Click", 0, false, AudioGroups.Sounds);
            Presenter.GoToUpgradeUrlLink();
        }

    }
}
