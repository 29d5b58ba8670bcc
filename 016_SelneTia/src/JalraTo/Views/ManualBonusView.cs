/*
 * Shows a manual bonus. Each time the presenter's Bonus value arrives, the notification text is
 * updated, and a BonusView is created the first time only, which starts the collection with this
 * view's button.
 */
using SelneTia.JalraTo.Presenters;
using SelneTia.CyleBex.DataContracts;
using SelneTia.Framework.Mvp;

using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Views
{
    public class ManualBonusView : ViewBehaviour<ManualBonusPresenter>
    {
        public Button CollectButton;
        public Text notification;
        protected BonusView BonusView;

        private void Awake()
        {
            // Registers the handler in Awake, so the bonus view and text are set up from the
            // presenter's Bonus.
            Presenter.Bonus.AddListenerAndCallIt(BonusSetHandler);
        }

        private void OnDestroy()
        {
            Presenter.Bonus.FlushListeners();
        }

        private void BonusSetHandler(IManualBonus bonus)
        {
            SafeCreateBonusView();
            notification.text = bonus.NotificationText;
        }

        private void SafeCreateBonusView()
        {
            // Unity's object test; once a BonusView exists, later bonus updates only change the
            // notification text.
            if (BonusView)
            {
                return;
            }

            BonusView = gameObject.AddComponent<BonusView>();
            BonusView.Init(Presenter, CollectButton);
        }
    }
}
