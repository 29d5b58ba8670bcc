using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SelneTia.JalraTo.StateMachine;
using SelneTia.JalraTo.Mvp.Presenters;
using UnityEngine;
using UnityEngine.UI;

namespace SelneTia.JalraTo.Mvp.Views
{
    /// <summary>
    /// Handles the state of the view, making sure the buttons that are on the view are interactable only when the view is active
    /// </summary>
    [UsedImplicitly]
    public class BasicCashmanViewBehaviour : BasicViewBehaviour, IEnterStateHandler, IExitStateHandler
    {
        [SerializeField]
        [Tooltip("All those buttons will have interactable set to true when entering the state and to false when leaving it")]
        private List<Selectable> _buttonsInteractableInState = new List<Selectable>();

        /// <summary>
        /// Starts true so a view that is never driven by the state machine still gets buttons
        /// enabled whenever the UI is enabled.
        /// </summary>
        private bool _isInState = true;
        /// <summary>
        /// Cached AND of being in the state and UIEnabled; it starts false, so buttons stay off
        /// until Awake pushes the first real value.
        /// </summary>
        private readonly MutableBindableProperty<bool> _uiEnabledAndStateActive = new MutableBindableProperty<bool>(false);

        protected bool IsInState => _isInState;
        protected BindableProperty<bool> UiEnabledAndStateActive
        {
            get
            {
                // Refreshes the cached value before handing it out, so a caller never reads a
                // value older than the current state and UIEnabled.
                UpdateUiEnabledAndStateActive();
                return _uiEnabledAndStateActive;
            }
        }

        private bool IsUIEnabledAndStateActive => IsInState && UIEnabled.Value;

        protected virtual void Awake()
        {
            // AddListenerAndCallIt also runs the handler once at once, so the buttons match the
            // current UI state from the first frame.
            UIEnabled.AddListenerAndCallIt(OnUiEnabledChanged);
            _uiEnabledAndStateActive.AddListenerAndCallIt(PublishUpdateButtonsState);
        }

        private void PublishUpdateButtonsState(bool uiEnabledAndStateActive)
        {
            UpdateButtonsState();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only the UIEnabled listener is removed; UIEnabled lives on the shared application
            // model and would otherwise keep calling this destroyed view.
            UIEnabled.OnChange -= OnUiEnabledChanged;
        }

        /// <summary>
        /// Buttons interactable attribute will be true if UI is enabled and we are in this state
        /// </summary>
        public virtual void OnEnterState()
        {
            OnStateChangeUpdate(true);
        }

        /// <summary>
        /// Buttons interactable attribute will be false since we are leaving this state
        /// </summary>
        public virtual void OnExitState()
        {
            OnStateChangeUpdate(false);
        }

        private void OnStateChangeUpdate(bool isEnterState)
        {
            // The flag has to be set before recomputing, because the combined value reads
            // IsInState.
            _isInState = isEnterState;
            UpdateUiEnabledAndStateActive();
            UpdateButtonsState();
        }

        private void UpdateUiEnabledAndStateActive()
        {
            _uiEnabledAndStateActive.Value = IsUIEnabledAndStateActive;
        }

        private void OnUiEnabledChanged(bool uiEnabled)
        {
            UpdateUiEnabledAndStateActive();
            UpdateButtonsState();
        }

        /// <summary>
        /// When entering the state, the buttons containing the view will be interactable going to the value of UiEnabledAndStateActive. 
        /// Exiting the state, the buttons will be not interactable.
        /// </summary>
        protected void AddViewStateButton(Button button)
        {
            // Null and duplicate buttons are ignored, so adding the same button twice leaves one
            // entry.
            if (button != null && !_buttonsInteractableInState.Contains(button))
            {
                _buttonsInteractableInState.Add(button);
                // A newly added button takes the current combined value at once instead of waiting
                // for the next state or UI change.
                button.interactable = _uiEnabledAndStateActive.Value;
            }
        }

        protected void RemoveViewStateButton(Button button)
        {
            if (button != null)
            {
                _buttonsInteractableInState.Remove(button);
            }
        }

        protected virtual void UpdateButtonsState()
        {
            UpdateUiEnabledAndStateActive();
            // The list is serialized, so entries may be destroyed buttons; those are skipped
            // rather than touched.
            foreach (Button button in _buttonsInteractableInState)
            {
                if (button != null)
                {
                    button.interactable = _uiEnabledAndStateActive.Value;
                }
            }
        }


    }
}
