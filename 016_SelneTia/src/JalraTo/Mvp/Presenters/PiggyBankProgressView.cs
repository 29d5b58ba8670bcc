/*
 * Drives the piggy bank button and its progress animation from presenter events. Entering the
 * state subscribes to button clicks, interaction enabling, XP changes and the progress state.
 * Exiting removes the click, interaction and XP subscriptions. A progress-state change shows or
 * hides the button, sets its interactability from the lock flag, and triggers the matching
 * animation. An XP change replays the Progress animation, and a click disables the button until
 * the presenter raises EnableInteraction.
 */
using System;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Mvp.Views;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class PiggyBankProgressView : CashmanViewBehaviour<PiggyBankProgressPresenter>,
                                         IEnterStateHandler,
                                         IExitStateHandler
    {
        #region Serialized Vars

        [UnityEngine.SerializeField]private UI.CashmanButton _buttonPiggyBank;

        #endregion

        private IAnimationEventSystem<PiggyBankProgressState> _animatorSystem;

        /// <summary>
        /// Looked up lazily among the children and may stay null, which is why every caller checks
        /// it first.
        /// </summary>
        private IAnimationEventSystem<PiggyBankProgressState> AnimatorSystem
        {
            get
            {
                if (_animatorSystem == null)
                {
                    _animatorSystem = GetComponentInChildren<IAnimationEventSystem<PiggyBankProgressState>>();
                }

                return _animatorSystem;
            }
        }

        private bool _interactable;

        /// <summary>
        /// The button is interactable only when both this flag and the base class's
        /// UiEnabledAndStateActive are true. Setting the flag refreshes the button immediately.
        /// </summary>
        private bool Interactable
        {
            get {
                return _interactable && UiEnabledAndStateActive.Value;
            }

            set
            {
                _interactable = value;
                UpdateButtonsState();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _buttonPiggyBank.SetAudioModel(CashmanAudioModel);
        }

        public override void OnEnterState()
        {
            base.OnEnterState();
            _buttonPiggyBank.onClick.AddListener(OnButtonPiggyBankClicked);
            Presenter.EnableInteraction += OnEnableInteraction;
            Presenter.UserXpChanged += OnUserXpChanged;
            Presenter.PiggyBankProgressState.AddListenerAndCallIt(OnPiggyBankProgressState);
        }

        public override void OnExitState()
        {
            base.OnExitState();
            // RemoveAllListeners clears every click listener on the button, including any added
            // elsewhere.
            _buttonPiggyBank.onClick.RemoveAllListeners();
            Presenter.EnableInteraction -= OnEnableInteraction;
            Presenter.UserXpChanged -= OnUserXpChanged;
        }

        protected override void UpdateButtonsState()
        {
            base.UpdateButtonsState();
            if(_buttonPiggyBank != null){
                _buttonPiggyBank.interactable = Interactable;
            }
        }

        private void OnPiggyBankProgressState(PiggyBankProgressState piggyBankProgressState)
        {
            _buttonPiggyBank.gameObject.SetActive(Presenter.HasPiggyBank);
            // A locked piggy bank keeps the button disabled. An unlocked one enables it, still
            // subject to UiEnabledAndStateActive.
            if (Presenter.IsPiggyBankLocked)
            {
                Interactable = false;
            }
            else
            {
                Interactable = true;
            }

            // Reads the presenter's current state rather than the handler's argument.
            SetPiggyBankStatus(Presenter.PiggyBankProgressState.Value);
        }


        private void SetPiggyBankStatus(PiggyBankProgressState piggyBankProgressState)
        {
            
            if (AnimatorSystem != null)
            {
                AnimatorSystem.SetAnimationTriggerAndEventCallback(piggyBankProgressState, null, true);
            }
        }

        private void OnUserXpChanged()
        {
            if ( AnimatorSystem != null )
            {
                AnimatorSystem.SetAnimationTriggerAndEventCallback(PiggyBankProgressState.Progress, null, true);
            }
        }

        private void OnEnableInteraction()
        {
            Interactable = true;
        }

        private void OnButtonPiggyBankClicked()
        {
            // Disabled before the presenter is called, so a double tap can't trigger twice. It is
            // re-enabled by EnableInteraction or by a new unlocked progress state.
            Interactable = false;
            Presenter.OnButtonPiggyBankClicked();
        }
    }
}
