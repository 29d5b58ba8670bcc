/*
 * Runs the reward's collect button. A scheduler coroutine polls the bonus every
 * _updateViewInterval seconds. Each poll refreshes the countdown text and switches between the
 * countdown and the ready notice. The button is interactable only when the bonus is ready and the
 * button has not been disabled from outside. A click sets a collecting flag that pauses polling
 * until UpdateBonus supplies a bonus again.
 */
using System;
using System.Collections;
using SelneTia.JalraTo.Audio;
using SelneTia.JalraTo.Core.Util.Timer;
using SelneTia.JalraTo.Mvp.Models.Rewards;
using SelneTia.JalraTo.Mvp.Views;
using SelneTia.JalraTo.Utilities.CoroutineScheduler;
using SelneTia.Framework.Utilities;
using SelneTia.CyleBex.DataContracts;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SelneTia.JalraTo.CashmanRewards.Views.RewardsPopup.Rewards.Components
{
    [RequireComponent(typeof(Button))]
    public class CollectRewardButton : BasicViewBehaviour
    {
        public Action OnClick;

        [SerializeField]
        private GameObject _collectAvailableNotice;
        [SerializeField]
        private TextMeshProUGUI _countdownText;
        /// <summary>
        /// The default of 0.5 refreshes the countdown twice a second.
        /// </summary>
        [SerializeField]
        private float _updateViewInterval = 0.5f;

        private IRewardBonus _bonus;
        private Button _collectButton;
        private IEnumerator _updateCoroutine;
        private bool _isCollecting;
        /// <summary>
        /// An outside gate set by Disable and Enable. Polling respects it, so a disabled button
        /// stays off even when the bonus becomes ready.
        /// </summary>
        private bool _isEnabled = true;

        /// <summary>
        /// On first access this fetches the Button and attaches the click handler, so the handler
        /// is attached once and only after the first access. UpdateView, Disable and OnCollectClick
        /// all go through it.
        /// </summary>
        private Button CollectButton
        {
            get
            {
                if (_collectButton == null)
                {
                    _collectButton = GetComponent<Button>();
                    _collectButton.onClick.AddListener(OnCollectClick);
                }

                return _collectButton;
            }
        }

        private bool IsReadyToCollect
        {
            get { return _bonus != null && _bonus.IsReadyToCollect(); }
        }

        private TimerDisplayFormat _cashmanTimeUtils;

        private void Awake()
        {
            _cashmanTimeUtils = new TimerDisplayFormat();
            // The coroutine handle is kept so OnDestroy can stop the loop in the same scheduler
            // group.
            _updateCoroutine = SingletonBehaviour<CoroutineScheduler>.Instance.RunCoroutine(UpdateButton(), CoroutineScheduler.CoroutineGroupType.LobbyGroup);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SingletonBehaviour<CoroutineScheduler>.Instance.StopCoroutine(_updateCoroutine, CoroutineScheduler.CoroutineGroupType.LobbyGroup);
            if (_collectButton != null)
            {
                _collectButton.onClick.RemoveListener(OnCollectClick);
            }
        }

        private void OnCollectClick()
        {
            // Setting _isCollecting pauses the polling loop, which would otherwise make the button
            // interactable again while collection is in progress.
            _isCollecting = true;
            CollectButton.interactable = false;
            PlayClip("audio/Button Click", 0f);
            OnClick.Invoke();
        }

        private IEnumerator UpdateButton()
        {
            while (true)
            {
                if (_bonus != null && !_isCollecting)
                {
                    UpdateView();
                }

                // The interval is re-read on every pass, so changes to _updateViewInterval take
                // effect on the next wait.
                yield return new WaitForSeconds(_updateViewInterval);
            }
        }

        public void UpdateBonus(IRewardBonus bonus)
        {
            _bonus = bonus;
            // A new bonus ends any collection in progress, so polling resumes and the view
            // refreshes at once.
            _isCollecting = false;
            UpdateView();
        }

        public void UpdateView()
        {
            if (_bonus != null) 
            {
                // SecondsToCollect is formatted by TimerDisplayFormat into countdown text.
                _countdownText.text = _cashmanTimeUtils.FormatTimeAsCountdown(_bonus.SecondsToCollect());
            }

            // With no bonus nothing is ready, so the button is off, the notice is hidden and the
            // countdown keeps its previous text.
            var isReady = IsReadyToCollect;
            CollectButton.interactable = isReady && _isEnabled;
            _collectAvailableNotice.SetActive(isReady);
            _countdownText.gameObject.SetActive(!isReady);
        }

        public void Disable()
        {
            _isEnabled = false;
            CollectButton.interactable = false;
        }

        public void Enable()
        {
            _isEnabled = true;
            // Refreshes at once so the button becomes interactable without waiting for the next
            // poll.
            UpdateView();
        }
    }
}
