/*
 * Drives the reward popup's win animator and its coin count-up. The owner must assign the four
 * delegates before Init, which throws if any is missing. UpdateBonus moves the display between
 * countdown and ready, firing StateChangedAction and the ready trigger. A collect call fetches the
 * reward bands and starts the animator. The animation then calls back through the animation events
 * interface to count coins band by band, fire the coin burst and finish; finishing shows the win
 * and reports collection finished a second later.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SelneTia.Cashman.CashmanRewards.Models;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.CashmanRewards.Presenters;
using SelneTia.JalraTo.Fx;
using SelneTia.Framework.Mvp;
using SelneTia.Framework.Utility.Timer;
using SelneTia.CyleBex.DataContracts;
using UnityEngine;
using UnityEngine.UI;
using SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Control;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Components
{
    public class AnimationManager : BasicViewBehaviour,ICashmanRewardAnimationEvents
    {
        private const string TRIGGER_STANDBY = "ToStandBy";
        private const string TRIGGER_READY_TO_COLLECT = "ToReady";
        private const string TRIGGER_REGULAR_COLLECT = "ToRegularCollect";
        private const string TRIGGER_VAULT_COLLECT = "ToVaultCollect";
        private const string TRIGGER_SKIP_MULTILIER = "SkipMultiplier";

        public Action CollectionFinishedAction;
        public Action StateChangedAction;
        public Action DisplayWinAction;
        public Func<List<CashmanRewardBand>> GetRewardBands;

        /// <summary>
        /// Starts as UNINITIALIZED, the enum's first value, so the first SetState with either real
        /// state always changes it.
        /// </summary>
        private RewardDisplayState _currentState;
        private List<CashmanRewardBand> _rewardBands;
        private int _currentRewardBand;
        private WinAmmountTweener _winAmmountTweener;

        public enum RewardDisplayState
        {
            UNINITIALIZED,
            COUNTDOWN,
            READY_TO_COLLECT
        }

        private Animator _winAnimator;
        private Text _coinValue;
        private Text _multiplierValue;
        private CoinBurst _coinBurst;
        private Transform _coinBurstPosition;

        public void Init(Text coinValue, Text multiplierValue, Animator winAnimator)
        {
            _coinValue = coinValue;
            _multiplierValue = multiplierValue;
            _winAnimator = winAnimator;
            
            EstablishConnections();
            EstablishWinAmmountTweener();
        }

        private void EstablishConnections()
        {
            if (CollectionFinishedAction == null)
            {
                throw new Exception(this + " CollectionFinishedAction has not been set");
            }

            if (StateChangedAction == null)
            {
                throw new Exception(this + " StateChangedAction has not been set");
            }

            if (DisplayWinAction == null)
            {
                throw new Exception(this + " DisplayWinAction has not been set");
            }

            if (GetRewardBands == null)
            {
                throw new Exception(this + " GetRewardBands has not been set");
            }
        }

        /// <summary>
        /// Built once: the same tweener serves every band, and all three of its callbacks refresh
        /// the reward text.
        /// </summary>
        private void EstablishWinAmmountTweener()
        {
            if (_winAmmountTweener == null)
            {
                _winAmmountTweener = new WinAmmountTweener();
                _winAmmountTweener.Start = SetRewardText;
                _winAmmountTweener.Update = SetRewardText;
                _winAmmountTweener.Complete = SetRewardText;   
            }
        }

        public void UpdateBonus(IRewardBonus bonusValue)
        {
            if (bonusValue.IsReadyToCollect())
            {
                SetState(RewardDisplayState.READY_TO_COLLECT);
            }
            else
            {
                SetState(RewardDisplayState.COUNTDOWN);
            }
        }

        /// <summary>
        /// Setting the current state again does nothing, so StateChangedAction and the ready
        /// trigger fire only on real changes.
        /// </summary>
        public void SetState([Optional, DefaultParameterValue(RewardDisplayState.COUNTDOWN)] RewardDisplayState state)
        {
            if (state == RewardDisplayState.UNINITIALIZED)
            {
                throw new Exception("RewardDisplayState.UNINITIALIZED shall not be set manually");
            }

            if (_currentState == state)
            {
                return;
            }

            _currentState = state;
            StateChangedAction();

            if (IsReadyToCollect())
            {
                _winAnimator.SetTrigger(TRIGGER_READY_TO_COLLECT);
            }
        }

        public bool IsReadyToCollect()
        {
            return _currentState == RewardDisplayState.READY_TO_COLLECT;
        }

        public void PlayVaultCollectAnimation()
        {
            _rewardBands = GetRewardBands();

            _winAnimator.SetTrigger(TRIGGER_VAULT_COLLECT);
            // The vault path queues standby right after vault collect, while the regular path
            // waits until UpdateMultiplierText reaches the last band.
            _winAnimator.SetTrigger(TRIGGER_STANDBY);
        }

        public void PlayRegularRewardCollectAnimation()
        {
            _rewardBands = GetRewardBands();

            _winAnimator.SetTrigger(TRIGGER_REGULAR_COLLECT);
        }

        public void OnCollectAnimationComplete()
        {
            DisplayWinAction();
            // CollectionFinishedAction runs one second after the win is shown.
            this.SetTimeout(ReEnableUi, 1f);
        }

        private void ReEnableUi()
        {
            CollectionFinishedAction();
        }

        public void BeginShowingCoinCountText()
        {
            _currentRewardBand = 0;

            // With a single band, the skip flag is set in the animator.
            if (_rewardBands.Count == 1)
            {
				_winAnimator.SetBool(TRIGGER_SKIP_MULTILIER, true );
            }
            else
            {
			    _winAnimator.SetBool(TRIGGER_SKIP_MULTILIER, false );
            }


            RunRewardCoinCountAnimation();
        }

        private void SetRewardText()
        {
            _coinValue.text = "@" + _winAmmountTweener.GetCoinValue();

            // Once UpdateMultiplierText moves past the last band, only the coin text keeps
            // updating.
            if (_currentRewardBand < _rewardBands.Count)
            {
                _multiplierValue.text = _rewardBands[_currentRewardBand].Multiplier;    
            }            
        }

        public void UpdateMultiplierText()
        {
            // Each call advances one band and counts up to it, and standby is triggered when the
            // last band is reached. Example with three bands: the first and second calls count
            // bands 1 and 2, the second call also triggers standby, and a third call does neither.
            _currentRewardBand++;

            if(_currentRewardBand < _rewardBands.Count)
            {
                RunRewardCoinCountAnimation();    
            }            

            if(_currentRewardBand == _rewardBands.Count-1)
            {
                _winAnimator.SetTrigger(TRIGGER_STANDBY);
            }
            
        }

        private void RunRewardCoinCountAnimation()
        {
            // Each band counts from the previous band's coins to its own. With bands of 100 and
            // 300 coins the display goes 0 to 100, then 100 to 300, each over half a second.
            long minValue = 0L;

            if (_currentRewardBand > 0)
            {
                minValue = _rewardBands[_currentRewardBand - 1].Coins;
            }

            long maxValue = _rewardBands[_currentRewardBand].Coins;
            // A band with zero or negative coins is rejected rather than tweened.
            if (maxValue <= 0)
            {
                throw new Exception("RunRewardCoinCountAnimation is trying to count up to zero.");
            }
            _winAmmountTweener.TweenFromTo(minValue, maxValue, 0.5f);
        }

        public void InitCoinBurst(CoinBurst coinBurst, Transform coinBurstPosition)
        {
            _coinBurst = coinBurst;
            _coinBurstPosition = coinBurstPosition;
        }

        public void TriggerCoinBurst()
        {
            // Without a position from InitCoinBurst, the burst fires wherever it already is; the
            // burst itself must have been set.
            if (_coinBurstPosition != null)
            {
                _coinBurst.transform.position = _coinBurstPosition.position;    
            }
            
            _coinBurst.Go();
        }
    }
}
