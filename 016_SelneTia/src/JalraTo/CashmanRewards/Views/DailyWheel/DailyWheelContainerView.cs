/*
 * Waits until two things have happened, in either order: the wheel prefab has loaded and this
 * view's state is current. Whichever happens second initialises the daily wheel reward view. The
 * popup flag arrives through state initialisation and is passed on at each initialisation.
 */
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.CashmanRewards.Views;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.UI;
using UnityEngine;

namespace JalraTo.CashmanRewards.Views.DailyWheel
{
    public class DailyWheelContainerView : BasicViewBehaviour, IInitializeStateHandler<bool>, IEnterStateHandler, IExitStateHandler
    {
        private bool _needToClosePopup;
        private DailyWheelRewardView _dailyWheelRewardView;
        private bool _isCurrentState;

        public void OnInitializeState( bool needToClosePopup )
        {
            _needToClosePopup = needToClosePopup;
        }

        public void OnDailyWheelLoaded(GameObject dailyWheelGameObject)
        {
            _dailyWheelRewardView = dailyWheelGameObject.GetComponent<DailyWheelRewardView>();
            // If the wheel loads while the state is active, it is initialised now; otherwise
            // OnEnterState does it later.
            if ( _isCurrentState )
            {
                _dailyWheelRewardView.Initialize(_needToClosePopup);
            }
        }

        public void OnEnterState()
        {
            _isCurrentState = true;
            // If the state is entered before the wheel has loaded, initialisation is left to
            // OnDailyWheelLoaded. Re-entering the state initialises the loaded view again.
            if (_dailyWheelRewardView != null)
            { 
                _dailyWheelRewardView.Initialize(_needToClosePopup);
            
            }
        }
        public void OnExitState()
        {
            _isCurrentState = false;
        }
    }
}
