/*
 * Starts a bonus collection as soon as this view wakes up. It adds a BonusView and initialises it
 * with this view's presenter and collect button.
 */
using SelneTia.JalraTo.Presenters;
using SelneTia.Framework.Mvp;

using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class FacebookConnectBonusView : ViewBehaviour<FacebookConnectBonusPresenter>
    {
        /*
        References
        */
        public Button CollectButton;

        /*
        State
        */
        private BonusView BonusView;

        private void Awake()
        {
            // BonusView.Init calls the presenter's CollectBonus at once, so collection begins in
            // Awake.
            BonusView = gameObject.AddComponent<BonusView>();
            BonusView.Init(Presenter, CollectButton);
        }
    }
}
